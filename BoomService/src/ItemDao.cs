/*
 * Reads and writes rows of the Items table through the shared DatabaseMaster connection, turning
 * each row into an Item by column position in parseItem. Reads either return flat lists or build
 * trees: top-level rows (null Parent_Code) are loaded first, then GetChildrenList recursively
 * attaches children by Parent_Code. UpdatePosition moves items to a warehouse and then compares
 * each item's new ParentCode with the stored one, detaching parent links when an item was taken
 * out of its parent. InsertBatch appends new rows with a binary COPY.
 */
using Npgsql;
using System;
using System.Collections.Generic;

namespace BoomService {
    class ItemDao {
        private DatabaseMaster _dtbMaster;
        readonly string selectAll = @"SELECT * FROM ""Items""";
        readonly string selectAllParents = @"SELECT * FROM ""Items"" WHERE ""Parent_Code"" IS NULL";
        readonly string selectByParentCode = @"SELECT * FROM ""Items"" WHERE ""Parent_Code"" = @param";
        /// <summary>
        /// Binary COPY matches values by position, not by name, so the order of the Write calls in
        /// InsertBatch must follow this column list exactly.
        /// </summary>
        readonly string writeBatch = @"COPY ""Items"" (""Code"", ""Expiration_date"", ""Status"", ""Quantity"", ""Exlosive_ID"", ""Parent_Code"", ""Warehouse_ID"", ""Inserted"") FROM STDIN (FORMAT BINARY)";
        readonly string selectByCode = @"SELECT * FROM ""Items"" WHERE ""Code"" = @param";
        readonly string selectByPositon = @"SELECT * FROM ""Items"" WHERE ""Warehouse_ID"" = @param AND ""Parent_Code"" IS NULL";
        readonly string updateParent = @"UPDATE ""Items"" SET ""Warehouse_ID""=NULL WHERE ""Code"" = @param";
        readonly string updatePositionSQL = @"UPDATE ""Items"" SET ""Warehouse_ID""=@param1 WHERE ""Code"" = @param2";
        readonly string updateDestroyParet = @"UPDATE ""Items"" SET ""Parent_Code""=NULL WHERE ""Parent_Code"" = @param";
        readonly string selectForTable = "SELECT \"Code\", \"Expiration_date\", \"Status\", \"Explosives\".\"Name\", \"Parent_Code\", \"Warehouses\".\"Name\" FROM \"Items\"" +
                                          " INNER JOIN \"Warehouses\" ON(\"Items\".\"Warehouse_ID\"=\"Warehouses\".\"ID\")" +
                                          " INNER JOIN \"Explosives\" ON(\"Items\".\"Exlosive_ID\"=\"Explosives\".\"ID\")" +
                                          " WHERE \"Items\".\"Warehouse_ID\"=@param";
        /// <summary>
        /// Returns every row whose Inserted equals the latest Inserted in the table, so several
        /// items added on that same latest date all come back. On an empty table max is NULL, the
        /// comparison is never true and no rows are returned.
        /// </summary>
        readonly string selectNews = "SELECT * FROM \"Items\" where ( select max(\"Inserted\") from \"Items\") =\"Inserted\"";
        public ItemDao() {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        /// <summary>
        /// Metoda zwraca listę wszystkich skłądników
        /// </summary>
        /// <returns>Lista wszystkich składników</returns>
        public List<Item> getAllItems() {
            List<Item> foundItems = new List<Item>();
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectAll);
            while (dr.Read()) {
                foundItems.Add(parseItem(dr));
            }
            dr.Close();
            return foundItems;
        }

        /// <summary>
        /// Metoda zwraca najnowsze składniki
        /// </summary>
        /// <returns>Lista składników</returns>
        public List<Item> getNewsItems() {
            List<Item> foundItems = new List<Item>();
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectNews);

            while (dr.Read()) {
                foundItems.Add(parseItem(dr));
            }
            dr.Close();
            return foundItems;
        }

        /// <summary>
        /// Metoda zwraca listę song Itemów, które mają załączone elementy podrzędne. W efekcie zwraca hierarchiczną tablicę połączonych składników
        /// </summary>
        /// <returns>Lista Itemów posiadających zagnieżdżone połączenia</returns>
        public List<Item> GetAllItemsWithBonds() {
            List<Item> foundItems = new List<Item>();
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectAllParents);

            while (dr.Read()) {
                foundItems.Add(parseItem(dr));
            }
            // The reader is closed before any child query because GetChildrenList opens its own
            // readers on the same shared connection.
            dr.Close();
            // Children are attached only after all roots are read, and each root gets its whole
            // subtree, so the result holds every item reachable from a row with null Parent_Code.
            foreach (Item item in foundItems) {
                item.Items.AddRange(GetChildrenList(item));
            }

            return foundItems;
        }

        /// <summary>
        /// Metoda zwraca składniki, które znajdują się w konkretnym magazynie
        /// </summary>
        /// <param name="warehouse_id">Id magazynu</param>
        /// <returns>Lista składników</returns>
        public List<Item> GetItemsByWarehouse(int warehouse_id) {
            List<Item> foundItems = new List<Item>();
            List<System.Tuple<string, object>> param = new List<System.Tuple<string, object>>();
            param.Add(new System.Tuple<string, object>("@param", warehouse_id));
            // Only top-level items of the warehouse are selected. Their children are then loaded
            // by Parent_Code alone, so a child comes back under its parent whatever its own
            // Warehouse_ID holds.
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectByPositon, param);

            while (dr.Read()) {
                foundItems.Add(parseItem(dr));
            }
            dr.Close();
            foreach (Item item in foundItems) {
                item.Items.AddRange(GetChildrenList(item));
            }
            return foundItems;
        }

        /// <summary>
        /// Funkcja aktualizuje pozycję włożonego składnika
        /// </summary>
        /// <param name="newItems">Lista składników, które zostały przeniesione</param>
        /// <param name="newPosition">Nowe położenie</param>
        public void UpdatePosition(List<Item> newItems, int newPosition) {
            // Each item gets its own UPDATE. The parameterised getDataReader logs a failed command
            // and returns null, so a failure skips that item and the loop goes on.
            for (int i = 0; i < newItems.Count; i++) {

                List<System.Tuple<string, object>> param = new List<System.Tuple<string, object>>();
                param.Add(new System.Tuple<string, object>("@param1", newPosition));
                param.Add(new System.Tuple<string, object>("@param2", newItems[i].Code));
                NpgsqlDataReader dr = _dtbMaster.getDataReader(updatePositionSQL, param);
                if (dr != null) {
                    // The UPDATE yields no rows; the reader is drained and closed so the
                    // connection is free for the next command.
                    while (dr.Read()) { }
                    dr.Close();
                }
            }
            // UpdateBonds runs after the warehouse updates. Those updates leave Parent_Code
            // untouched, so the rows it reads still hold the stored parent to compare against.
            UpdateBonds(newItems);
        }

        /// <summary>
        /// Funkcja rozwiązuje dowiązania usuniętych składników
        /// </summary>
        /// <param name="newItems">Lista nowych składników</param>
        private void UpdateBonds(List<Item> newItems) {
            // Maps each code to its row as currently stored. Every code must appear only once in
            // newItems, because a repeated code makes Add throw. A code with no row maps to null.
            Dictionary<string, Item> oldItems = new Dictionary<string, Item>();


            for (int i = 0; i < newItems.Count; i++) {
                oldItems.Add(newItems[i].Code, GetItemByCode(newItems[i].Code));
            }
            foreach (Item new_item in newItems) {
                Item old_item = oldItems[new_item.Code];
                // Equals compares only Code and ParentCode. The first difference hands the whole
                // list to RemoveBonds once.
                if (!old_item.Equals(new_item)) {
                    RemoveBonds(newItems, oldItems);
                    return;
                }
            }
        }

        /// <summary>
        /// Funkcja usuwająca wiązania składników
        /// </summary>
        /// <param name="newItems">Lista nowych Itemów</param>
        /// <param name="oldItems">Słownik starych Itemów</param>
        private void RemoveBonds(List<Item> newItems, Dictionary<string, Item> oldItems) {

            // Only an item that now has no parent but had one stored is acted on; a changed
            // non-null parent is left as stored. Example: stored A and B have Parent_Code P and
            // the new A has ParentCode null. P's Warehouse_ID is set to NULL, then Parent_Code is
            // cleared on both A and B, since the second update matches every child of P.
            foreach (Item new_item in newItems) {

                if (new_item.ParentCode == null && oldItems[new_item.Code].ParentCode != null) {
                    string parent_code = oldItems[new_item.Code].ParentCode;
                    List<System.Tuple<string, object>> param = new List<System.Tuple<string, object>>();
                    // The same parameter list feeds both commands, binding @param to the old
                    // parent's code.
                    param.Add(new System.Tuple<string, object>("@param", parent_code));
                    NpgsqlDataReader dr = _dtbMaster.getDataReader(updateParent, param);
                    if (dr != null) {
                        while (dr.Read()) { }
                        dr.Close();
                    }
                    NpgsqlDataReader dr2 = _dtbMaster.getDataReader(updateDestroyParet, param);
                    if (dr2 != null) {
                        while (dr2.Read()) { }
                        dr2.Close();
                    }
                }

            }
        }

        /// <summary>
        /// Funkcja zwraca Item po jego kodzie
        /// </summary>
        /// <param name="code">Kod szukanego Itemu</param>
        /// <returns>Item o danym kodzie</returns>
        public Item GetItemByCode(string code) {
            List<System.Tuple<string, object>> param = new List<System.Tuple<string, object>>();
            param.Add(new System.Tuple<string, object>("@param", code));
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectByCode, param);
            // A null reader (failed query) or one with no rows yields null. Otherwise only the
            // first row is parsed, and the reader is closed before returning.
            if (dr != null) {
                while (dr.Read()) {
                    Item item = parseItem(dr);
                    dr.Close();
                    return item;
                }
                dr.Close();
            }
            return null;
        }

        /// <summary>
        /// Metoda zwraca Itemy, które mają zadany parent
        /// </summary>
        /// <param name="parent">Parent Code</param>
        /// <returns>Lista Itemów, które mają za parenta podanego w argumencie</returns>
        private List<Item> GetChildrenList(Item parent) {
            List<Item> temp = new List<Item>();
            List<System.Tuple<string, object>> param = new List<System.Tuple<string, object>>();
            param.Add(new System.Tuple<string, object>("@param", parent.Code));
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectByParentCode, param);
            if (dr != null) {
                while (dr.Read()) {
                    Item child = parseItem(dr);
                    // Parent is set only here, so the roots returned by the public read methods
                    // keep Parent null.
                    child.Parent = parent;
                    temp.Add(child);
                }
                dr.Close();
            }
            // All children of one parent are read and the reader is closed before recursing,
            // because each call opens a new reader on the same connection. The recursion ends only
            // at codes with no children, so Parent_Code links must not form a cycle.
            foreach (Item child in temp) {
                child.Items.AddRange(GetChildrenList(child));
            }
            return temp;
        }

        /// <summary>
        /// Metoda badzowo wpisuje Itemy do bazy danych
        /// </summary>
        /// <param name="items">Lista Itemów do wpisania</param>
        public void InsertBatch(List<Item> items) {
            var writer = _dtbMaster.BatchWrite(writeBatch);
            foreach (Item item in items) {
                writer.StartRow();
                writer.Write(item.Code);
                // Expiration_date and Status are always written as NULL, whatever the item holds.
                writer.WriteNull();
                writer.WriteNull();
                // Quantity is sent as numeric, which parseItem reads back as decimal.
                writer.Write(item.Quantity, NpgsqlTypes.NpgsqlDbType.Numeric);

                writer.Write(item.ExplosiveID);

                if (item.ParentCode == null) {
                    writer.WriteNull();
                } else writer.Write(item.ParentCode);

                // An item read without a warehouse carries -1 from parseItem, and that -1 is
                // written as a value, not as NULL.
                writer.Write(item.Warehouse_ID);

                // An unset Inserted_date (the DateTime default) is replaced by the current time.
                // Written as a Date, only the day is kept, and selectNews compares on that day.
                if (DateTime.Equals(default, item.Inserted_date)) {
                    writer.Write(DateTime.Now, NpgsqlTypes.NpgsqlDbType.Date);
                } else writer.Write(item.Inserted_date, NpgsqlTypes.NpgsqlDbType.Date);
            }
            try {
                // Complete commits the COPY; Close without it rolls the rows back. A failure here
                // is logged and rethrown to the caller.
                writer.Complete();
                writer.Close();
            } catch (Exception e) { Console.WriteLine(e.GetBaseException()); throw; }
        }

        /// <summary>
        /// Columns are read by position, so SELECT * must return them as Code, Expiration_date,
        /// Status, Quantity, Exlosive_ID, Parent_Code, Warehouse_ID, Inserted. Nullable columns get
        /// defaults (default DateTime, empty string, 0, null, -1). Code and Exlosive_ID are cast
        /// directly, so a NULL in either throws InvalidCastException.
        /// </summary>
        private Item parseItem(NpgsqlDataReader dr) {
            Item itemToReturn = new Item();
            itemToReturn.Code = (string)dr[0];
            itemToReturn.Expiration_date = dr[1] is System.DBNull ? default(System.DateTime) : ((System.DateTime)dr[1]);
            itemToReturn.State = dr[2] is System.DBNull ? "" : (string)dr[2];
            itemToReturn.Quantity = dr[3] is System.DBNull ? 0 : (decimal)dr[3];
            itemToReturn.ExplosiveID = (int)dr[4];
            itemToReturn.ParentCode = dr[5] is System.DBNull ? null : (string)dr[5];
            itemToReturn.Warehouse_ID = dr[6] is System.DBNull ? -1 : (int)dr[6];
            itemToReturn.Inserted_date = dr[7] is System.DBNull ? default(System.DateTime) : ((System.DateTime)dr[7]);
            return itemToReturn;
        }
    }
}
