/*
 * Holds one unit or item of a shipment as a node in a tree. Each Item keeps its list of children,
 * a link to its parent and that parent's code, and the stock fields that are saved with it.
 * Equality goes by code and parent code, and ToString prints the whole subtree by recursing into
 * the children.
 */
using System;
using System.Collections.Generic;

namespace BoomReaderWPF
{
    class Item
    {
        private String _code;
        private String _state;
        private int _explosiveID;
        private List<Item> _items;
        private int _Warehouse_ID;
        private String _parentCode;
        private Item _parent;



        /// <summary>
        /// The child list starts empty rather than null, so ToString and any caller that adds to or
        /// walks Items needs no null check.
        /// </summary>
        public Item()
        {
            _items = new List<Item>();
        }

        public String Code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
            }
        }
        public String State
        {
            get { return _state; }
            set { _state = value; }
        }
        public int ExplosiveID { get { return _explosiveID; } set { _explosiveID = value; } }

        public DateTime Expiration_date { get; set; }
        public DateTime Inserted_date { get; set; }
        public decimal Quantity {get;  set;}
        public List<Item> Items {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }
        public int Warehouse_ID { get { return _Warehouse_ID; } set { _Warehouse_ID = value; } }
        public String ParentCode { get { return _parentCode; } set { _parentCode = value; } }
        public Item Parent { get { return _parent; } set { _parent = value; } }

        /// <summary>
        /// Two items are equal when their codes match and their parent codes are either both null
        /// or equal; all other fields are ignored. For example, code "A" under parent "P" equals
        /// another "A" under "P", but not an "A" at top level with no parent.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null)
            {
                Item it = obj as Item;
                if (it == null || !it.Code.Equals(_code))
                {
                    return false;
                }
                else if( _parentCode == null && it.ParentCode != null)
                {
                    return false;
                }
                else if (_parentCode != null && it.ParentCode == null)
                {
                    return false;
                }
                else
                {
                    if (it.ParentCode != null && _parentCode != null)
                    {
                        if (!it.ParentCode.Equals(_parentCode))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            else
                return false;

        }

        /// <summary>
        /// Each child's text gets one tab in front of it, so only the first line of a nested item
        /// is indented by one level, and its later lines start at the margin.
        /// </summary>
        public override string ToString()
        {
            String text = "Item: " + _code + " " + _state + " " + _explosiveID + " parent: " + _parentCode + "\n";
            if (_items.Count > 0)
            {
                text += "childs:\n";
                foreach (Item it in _items)
                {
                    text += "\t" + it;
                }
            }
            text += "\n";

            return text;
        }
    }
}
