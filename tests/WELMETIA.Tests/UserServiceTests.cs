/*
 * Checks the forgotten-password path of UserServiceImpl. getUserByTelOrEmail finds the same
 * account by its phone number or its e-mail, and Update stores a changed password. A value
 * matching no account yields a User whose UserId is 0 rather than null.
 */
using WELMETIA.Service;
using WELMETIA.Service.UserServiceImpl;
using Xunit;

namespace WELMETIA.Tests
{
    /// <summary>The forgotten-password job: find the account by phone or e-mail, then store the new password.</summary>
    [Collection("database")]
    public class UserServiceTests
    {
        public UserServiceTests()
        {
            Db.Clear();
        }

        [Fact]
        public void PasswordResetFindsTheUserByPhoneOrEmailAndSavesTheNewPassword()
        {
            Db.Insert("WELMETIA_User", "UserName", "张三", "TelePhone", "13800000000", "Email", "zs@x.example", "PassWord", "old", "Role", 1);
            UserService service = new UserServiceImpl();

            User byPhone = service.getUserByTelOrEmail("13800000000");
            User byEmail = service.getUserByTelOrEmail("zs@x.example");
            // Only PassWord is changed on the fetched user before Update; the later lookup by
            // e-mail confirms that the new value was stored.
            byPhone.PassWord = "new";
            int updated = service.Update(byPhone);

            Assert.True(byPhone.UserId > 0);
            Assert.Equal(byPhone.UserId, byEmail.UserId);
            Assert.Equal("张三", byEmail.UserName);
            Assert.Equal(1, byEmail.Role);
            Assert.Equal(1, updated);
            Assert.Equal("new", service.getUserByTelOrEmail("zs@x.example").PassWord);
            // An unknown phone number still returns a User object here, and its UserId of 0 marks
            // the miss.
            Assert.Equal(0, service.getUserByTelOrEmail("13900000000").UserId);
        }
    }
}
