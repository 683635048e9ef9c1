namespace WELMETIA
{
    /// <summary>
    /// One row of the WUC user list.
    /// </summary>
    public class warninglist
    {
        public string UserName { get; set; }
        /// <summary>
        /// 预测分数, "---" when there is none
        /// </summary>
        public string Score { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// 预测结果图标
        /// </summary>
        public string Image { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string RegisterTime { get; set; }

        public warninglist(string userName, string score, string userId, string image, string email, string phone, string registerTime)
        {
            UserName = userName;
            Score = score;
            UserId = userId;
            Image = image;
            Email = email;
            Phone = phone;
            RegisterTime = registerTime;
        }
    }
}
