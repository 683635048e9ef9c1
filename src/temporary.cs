namespace WELMETIA
{
    /// <summary>
    /// 操作内容的临时存储 状态码
    /// </summary>
    public static class temporary
    {
        /// <summary>
        /// 操作内容的临时存储
        /// </summary>
        public static int Controlflag { get; set; }
        /// <summary>
        /// 鉴伪时点击的id存储
        /// </summary>
        public static string ControlId { get; set; }
    }
}
