using System;

namespace BoomReaderWPF.Model
{
    /// <summary>
    /// One item passing through an Action by a user at a given time.
    /// </summary>
    class Move
    {
        public int ID { get; set; }
        public DateTime Date { get; set; }
        public string ItemCode { get; set; }
        public int Action_ID { get; set; }
        public int User_ID { get; set; }
    }
}
