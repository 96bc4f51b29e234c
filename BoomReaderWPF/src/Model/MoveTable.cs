using System;

namespace BoomReaderWPF.Model
{
    /// <summary>
    /// Flat row for the moves table of the warehouse viewer, filled by MoveDao.parseMoveTable.
    /// </summary>
    class MoveTable
    {
        public DateTime Date { get; set; }
        public string Action_Name { get; set; }
        public string Source { get; set; }
        public string Destination { get; set; }
        public string User { get; set; }
    }
}
