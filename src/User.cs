namespace WELMETIA
{
    /// <summary>
    /// Holds one user record. The fields map onto user rows and a role code, with no checks on any
    /// value.
    /// </summary>
    public class User
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string TelePhone { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string PassWord { get; set; }
        /// <summary>
        /// 角色
        /// </summary>
        public int Role { get; set; }
        /// <summary>
        /// 对象初始化函数
        /// </summary>
        public User(int userId, string userName, string telePhone, string email, string passWord, int role)
        {
            // Values are stored exactly as given, with no validation or trimming. Null strings and
            // any role number are accepted.
            UserId = userId;
            UserName = userName;
            TelePhone = telePhone;
            Email = email;
            PassWord = passWord;
            Role = role;
        }

        /// <summary>
        /// Leaves UserId and Role at 0 and the strings null, so that properties can be set one at a
        /// time.
        /// </summary>
        public User()
        {
        }

    }
}
