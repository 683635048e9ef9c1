namespace WELMETIA
{
    /// <summary>
    /// One music item of the AlsatiaControl list; Id is its MusId.
    /// </summary>
    public class AlsatiaControlList
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Time { get; set; }

        public AlsatiaControlList(string id, string name, string time)
        {
            Id = id;
            Name = name;
            Time = time;
        }
    }
}
