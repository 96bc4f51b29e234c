/*
 * Display row for one item, filled by ItemDao.GetTableItemsByWarehouse with the item's code,
 * expiration date, status, parent code and the joined explosive and warehouse names.
 */
using System;

namespace BoomReaderWPF.Handlers
{
    internal class TableItem
    {
        public string Code { get; set; }
        public DateTime Expiration_date { get; set; }
        private string _state;

        public string State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }
        private int _explosiveID;

        public string ExplosiveName { get; set; }
        public string Parent { get; set; }
        public string WarehouseName { get; set; }
    }
}
