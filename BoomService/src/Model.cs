/*
 * Plain data holders for the service's tables, filled by the DAO classes. Most types only carry
 * column values. Item also forms a tree, with Items holding its children and Parent pointing back,
 * and it defines equality on Code and ParentCode, which ItemDao.UpdateBonds uses to detect parent
 * changes. Item and Manufacture override ToString for readable dumps.
 */
using System;
using System.Collections.Generic;

namespace BoomService {
    /// <summary>
    /// Source_ID and Destination_ID hold warehouse IDs; MoveDao's table query joins both of them to
    /// Warehouses.
    /// </summary>
    class Action {
        public int ID {
            set;
            get;
        }
        public string Name {
            set;
            get;
        }
        public int Source_ID {
            set;
            get;
        }
        public int Destination_ID {
            set;
            get;
        }
    }

    /// <summary>
    /// ManufactureID links to a Manufacture. ExplosiveDao fills it from column index 5, skipping
    /// index 4.
    /// </summary>
    class Explosive {
        private int _id;

        public int ID { get => _id; set => _id = value; }

        private string _name;

        public string Name { get => _name; set => _name = value; }

        private string _description;

        public string Description { get => _description; set => _description = value; }

        private bool _demountable;

        public bool Demountable { get => _demountable; set => _demountable = value; }

        private int _manufactureID;

        public int ManufactureID { get => _manufactureID; set => _manufactureID = value; }
    }

    /// <summary>
    /// One stored item. Warehouse_ID is -1 and ParentCode is null when the row has no value; Items
    /// and Parent are filled only by ItemDao's tree-building reads.
    /// </summary>
    class Item {
        private string _code;
        private string _state;
        private int _explosiveID;
        private List<Item> _items;
        private int _Warehouse_ID;
        private string _parentCode;
        private Item _parent;

        public Item() {
            // Items starts as an empty list so the DAO can AddRange children without a null check.
            _items = new List<Item>();
        }

        public string Code { get => _code; set => _code = value; }

        public string State { get => _state; set => _state = value; }

        public int ExplosiveID { get => _explosiveID; set => _explosiveID = value; }
        public DateTime Expiration_date {
            set;
            get;
        }
        public DateTime Inserted_date {
            set;
            get;
        }
        public decimal Quantity {
            set;
            get;
        }

        public List<Item> Items { get => _items; set => _items = value; }

        public int Warehouse_ID {
            get {
                return _Warehouse_ID;
            }
            set {
                _Warehouse_ID = value;
            }
        }

        public string ParentCode { get => _parentCode; set => _parentCode = value; }

        public Item Parent { get => _parent; set => _parent = value; }

        /// <summary>
        /// Two items are equal when their codes match and their parent codes are either both null
        /// or equal strings. State, quantity, warehouse and children are ignored. Example: A with
        /// ParentCode P and A with null are unequal, while A with P and A with P are equal. Null
        /// and non-Item objects give false.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj != null) {
                Item temp = obj as Item;

                if (temp == null || !temp.Code.Equals(_code)) {
                    return false;
                } else {
                    if (_parentCode == null && temp.ParentCode != null) {
                        return false;
                    } else if (_parentCode != null && temp.ParentCode == null) {
                        return false;
                    } else {
                        if (temp.ParentCode != null && _parentCode != null) {
                            if (!temp.ParentCode.Equals(_parentCode)) {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// Children are appended recursively, each prefixed by one tab. Only a child's first line
        /// gets that tab, so grandchildren end up with the same single tab as children rather than
        /// a deeper indent.
        /// </summary>
        public override string ToString() {
            string s = "Item: " + _code + " " + _state + " " + _explosiveID+" parent: "+_parentCode+"\n";
            if (_items.Count > 0) {
                s += "childs:\n";
                foreach (Item i in _items) {
                    s += "\t" + i;
                }
            }
            s += "\n";
            return s;
        }
    }
    class Manufacture {
        private int _id;
        private string _psn;
        private string _name;

        public int ID {
            get { return _id; }
            set { _id = value; }
        }

        public string PSN {
            get { return _psn; }
            set { _psn = value; }
        }

        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString() {
            return "Manufacture: "+_name+" PSN: "+_psn+" Id: "+_id;
        }
    }

    /// <summary>
    /// Action_ID ties a move to an Action, whose Source_ID and Destination_ID name the warehouses
    /// the item left and reached.
    /// </summary>
    class Move {
        public int ID {
            set;
            get;
        }
        public DateTime Date {
            set;
            get;
        }
        public string ItemCode {
            set;
            get;
        }
        public int Action_ID {
            set;
            get;
        }
        public int User_ID {
            set;
            get;
        }
    }

    class Role {
        private int _id;
        private string _name;
        public int ID { get => _id; set => _id = value; }
        public string Name { get => _name; set => _name = value; }
        public string Description {
            get;
            set;
        }
    }

    class User {
        public string Username {
            get;
            set;
        }
        public string Password {
            get;
            set;
        }
        public string Email {
            get;
            set;
        }
        public string Name {
            get;
            set;
        }
        public int Id {
            get;
            set;
        }
        public int Telephone {
            get;
            set;
        }
    }

    class Warehouse {
        private int _id;
        private decimal _lat;
        private decimal _lng;
        private string _name;
        private int _role_ID;
        private int _address_ID;
        private Role _role;
        public int ID { get => _id; set => _id = value; }
        public decimal Lat { get => _lat; set => _lat = value; }
        public decimal Lng { get => _lng; set => _lng = value; }
        public string Name { get => _name; set => _name = value; }
        public int Role_ID { get => _role_ID; set => _role_ID = value; }
        public int Address_ID { get => _address_ID; set => _address_ID = value; }
        public Role RoleOfWarehouse { get => _role; set => _role = value; }
    }
}
