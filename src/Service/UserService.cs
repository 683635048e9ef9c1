namespace WELMETIA.Service
{
    //用户业务类的接口
    public interface UserService
    {
        /// <summary>
        /// 根据手机号码或邮箱号码查询用户信息
        /// </summary>
        /// <param name="content">手机号码或邮箱</param>
        /// <returns></returns>
        User getUserByTelOrEmail(string content);

        /// <summary>
        /// 修改用户信息
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        int Update(User user);
    }
}
