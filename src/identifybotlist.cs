namespace WELMETIA
{
    /// <summary>
    /// One row of the IdentifyBots user list; IdentifyBotService.Update_Sky_rgjc reads UserId and rgjc.
    /// </summary>
    public class identifybotlist
    {
        public string UserName { get; set; }
        public string UserId { get; set; }
        public string Email { get; set; }
        public string RegPhone { get; set; }
        public string registerTime { get; set; }
        /// <summary>
        /// 人工标注："0" 正常, "1" 异常 (bound to the label combo's SelectedIndex)
        /// </summary>
        public string rgjc { get; set; }
        public string img1 { get; set; }
        public string img2 { get; set; }
        public string iconFlag { get; set; }

        public identifybotlist()
        {
        }

        public identifybotlist(string userName, string userId, string email, string regPhone, string registerTime, string rgjc, string img1, string img2, string iconFlag)
        {
            UserName = userName;
            UserId = userId;
            Email = email;
            RegPhone = regPhone;
            this.registerTime = registerTime;
            this.rgjc = rgjc;
            this.img1 = img1;
            this.img2 = img2;
            this.iconFlag = iconFlag;
        }
    }
}
