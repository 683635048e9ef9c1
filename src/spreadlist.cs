/*
 * Data row for the ISC user list: nine string properties filled in parameter order by the
 * constructor, which stores each argument as given, null included, with no conversion or checks.
 */
namespace WELMETIA
{
    /// <summary>
    /// One row of the ISC user list.
    /// </summary>
    public class spreadlist
    {
        public string UserName { get; set; }
        /// <summary>
        /// 活跃度
        /// </summary>
        public string active { get; set; }
        /// <summary>
        /// 关注度
        /// </summary>
        public string notice { get; set; }
        /// <summary>
        /// 风险等级：低、中、高
        /// </summary>
        public string level { get; set; }
        /// <summary>
        /// 是否扩散：是、否
        /// </summary>
        public string isCross { get; set; }
        /// <summary>
        /// levelImage is set apart from level, so nothing here keeps the icon and the 低/中/高 value
        /// in step.
        /// </summary>
        public string levelImage { get; set; }
        public string Email { get; set; }
        public string RegPhone { get; set; }
        public string registerTime { get; set; }

        /// <summary>
        /// Callers must keep the argument order, since neighbouring parameters are all strings and
        /// a swap still compiles.
        /// </summary>
        public spreadlist(string userName, string active, string notice, string level, string isCross, string levelImage, string email, string regPhone, string registerTime)
        {
            UserName = userName;
            this.active = active;
            this.notice = notice;
            this.level = level;
            this.isCross = isCross;
            this.levelImage = levelImage;
            Email = email;
            RegPhone = regPhone;
            this.registerTime = registerTime;
        }
    }
}
