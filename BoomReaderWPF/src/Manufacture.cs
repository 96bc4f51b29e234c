/*
 * Plain record of a manufacturer with a numeric ID, a PSN and a name. ToString joins all three
 * into one line, and null strings show up as empty text.
 */
using System;

namespace BoomReaderWPF
{
    class Manufacture
    {
        private int _id;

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

        private String _psn;

        public String PSN
        {
            get
            {
                return _psn;
            }
            set
            {
                _psn = value;
            }
        }

        private String _name;

        public String Name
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

        public override string ToString()
        {
            return "Manufacture: " + _name + " PSN: " + _psn + " Id: " + _id;
        }
    }
}
