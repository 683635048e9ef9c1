namespace WELMETIA
{
    /// <summary>
    /// One user of the AlsatiaControl ban list; Type is "已禁止" or "未禁止".
    /// </summary>
    public class ControlUserlist
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string RegPhone { get; set; }
        public string Type { get; set; }

        public ControlUserlist(string userId, string userName, string email, string regPhone, string type)
        {
            UserId = userId;
            UserName = userName;
            Email = email;
            RegPhone = regPhone;
            Type = type;
        }
    }
}
