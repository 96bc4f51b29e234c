/*
 * Stores a warehouse's ID, coordinates, name, role and address as plain properties. The loader and
 * the stock viewer list these records and pick among them by ID.
 */
using System;

namespace BoomReaderWPF
{
    class Warehouse
    {
        private int _id;
        private decimal _lat;
        private decimal _lng;
        private String _name;
        private int _role_ID;
        private int _address_ID;
        /// <summary>
        /// The role is held twice, as Role_ID and as this object. Nothing here keeps the two in
        /// step, so changing one leaves the other as it was.
        /// </summary>
        private Role _role;

        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        public decimal Lat
        {
            get
            {
                return _lat;
            }
            set
            {
                _lat = value;
            }
        }
        public decimal Lng
        {
            get
            {
                return _lng;
            }
            set
            {
                _lng = value;
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public int Role_ID
        {
            get
            {
                return _role_ID;
            }
            set
            {
                _role_ID = value;
            }
        }
        public int Address_ID
        {
            get
            {
                return _address_ID;
            }
            set
            {
                _address_ID = value;
            }
        }
       
        public Role RoleOfWarehouse { get { return _role; } set {_role = value; } }

    }
}
