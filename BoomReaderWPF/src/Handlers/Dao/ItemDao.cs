/*
 * Reads and writes rows of the "Items" table through the shared DatabaseMaster instance, mapping
 * each row to an Item or to a display-only TableItem. Each query builds a list of named
 * parameters, takes a data reader from DatabaseMaster, maps rows by column position and closes the
 * reader. Tree queries load the root rows first and then fill in each subtree recursively through
 * GetChildrenList, with one extra query per item. UpdatePosition runs one UPDATE per item and then
 * compares the stored rows with the passed objects to decide whether parent links are cleared. New
 * items are bulk-loaded with a binary COPY.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using BoomReaderWPF.Annotations;
using NpgsqlTypes;
using Npgsql;

namespace BoomReaderWPF.Handlers.Dao
{
    internal class ItemDao
    {
        /// <summary>
        /// Set once in the constructor from DatabaseMaster.getInstance; every statement in this
        /// class runs through it.
        /// </summary>
        private DatabaseMaster _dtbMaster;
        /// <summary>
        /// parseItem reads these columns by position, so the table's columns must come in the order
        /// listed in writeBatch.
        /// </summary>
        private readonly string selectAll = "SELECT * FROM \"Items\"";
        /// <summary>
        /// Rows with no parent are the roots of the item trees.
        /// </summary>
        private readonly string selectAllParents = "SELECT * FROM \"Items\" WHERE \"Parent_Code\" IS NULL";
        private readonly string selectByParentCode = "SELECT * FROM \"Items\" WHERE \"Parent_Code\" = @param";
        /// <summary>
        /// The column order here must match the order of the writer.Write calls in InsertBatch, row
        /// for row.
        /// </summary>
        private readonly string writeBatch = "COPY \"Items\" (\"Code\", \"Expiration_date\", \"Status\", \"Quantity\", \"Exlosive_ID\", \"Parent_Code\", \"Warehouse_ID\", \"Inserted\") FROM STDIN (FORMAT BINARY)";
        private readonly string selectByCode = "SELECT * FROM \"Items\" WHERE \"Code\" = @param";
        /// <summary>
        /// Only root items are selected; their children are attached afterwards by GetChildrenList,
        /// wherever those children are stored.
        /// </summary>
        private readonly string selectByPositon = "SELECT * FROM \"Items\" WHERE \"Warehouse_ID\" = @param AND \"Parent_Code\" IS NULL";
        private readonly string updateParent = "UPDATE \"Items\" SET \"Warehouse_ID\"=NULL WHERE \"Code\" = @param";
        private readonly string updatePositionSQL = "UPDATE \"Items\" SET \"Warehouse_ID\"=@param1 WHERE \"Code\" = @param2";
        /// <summary>
        /// Detaches every child of the given parent code, including children that were not passed
        /// to UpdatePosition.
        /// </summary>
        private readonly string updateDestroyParet = "UPDATE \"Items\" SET \"Parent_Code\"=NULL WHERE \"Parent_Code\" = @param";

        /// <summary>
        /// It has no Parent_Code filter, so child items are included. The INNER JOINs drop items
        /// whose warehouse or explosive has no matching row, including items with a NULL
        /// Warehouse_ID. The result columns come in the order parseTableItem reads them.
        /// </summary>
        private readonly string selectForTable = "SELECT \"Code\", \"Expiration_date\", \"Status\", \"Explosives\".\"Name\", \"Parent_Code\", \"Warehouses\".\"Name\" FROM \"Items\" INNER JOIN \"Warehouses\" ON(\"Items\".\"Warehouse_ID\"=\"Warehouses\".\"ID\") INNER JOIN \"Explosives\" ON(\"Items\".\"Exlosive_ID\"=\"Explosives\".\"ID\") WHERE \"Items\".\"Warehouse_ID\"=@param";

        public ItemDao()
        {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        /// <summary>
        /// Returns a flat list, with no children attached and Parent left unset.
        /// </summary>
        public List<Item> getAllItems()
        {
            List<Item> items = new List<Item>();
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectAll);
            while (reader.Read())
            {
                items.Add(parseItem(reader));
            }
            reader.Close();
            return items;
        }

        /// <summary>
        /// Returns each root item with its whole subtree in Items. Children are queried only after
        /// the root reader is closed.
        /// </summary>
        public List<Item> GetAllItemsWithBonds()
        {
            List<Item> items = new List<Item>();
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectAllParents);
            while (reader.Read())
            {
                items.Add(parseItem(reader));
            }
            reader.Close();
            foreach (var item in items)
            {
                item.Items.AddRange(GetChildrenList(item));
            }
            return items;
        }

        /// <summary>
        /// Returns one flat row per item in the warehouse, with names already joined in for
        /// display.
        /// </summary>
        public List<TableItem> GetTableItemsByWarehouse(int warehouse_id)
        {
            List<TableItem> items = new List<TableItem>();
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", warehouse_id));
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectForTable, parameters);
            while (reader.Read())
            {
                items.Add(parseTableItem(reader));
            }
            reader.Close();
            return items;
        }

        /// <summary>
        /// Code, explosive name and warehouse name are cast directly, so a NULL in any of them
        /// throws InvalidCastException. A NULL date becomes DateTime.MinValue, a NULL status
        /// becomes "", and a NULL parent becomes null.
        /// </summary>
        private TableItem parseTableItem(NpgsqlDataReader dr)
        {
            TableItem tableItem = new TableItem();
            tableItem.Code = (string)dr[0];
            tableItem.Expiration_date = (dr[1] is DBNull) ? default(DateTime) : (DateTime)dr[1];
            tableItem.State = (dr[2] is DBNull) ? "" : (string)dr[2];
            tableItem.ExplosiveName = (string)dr[3];
            tableItem.Parent = (dr[4] is DBNull) ? null : (string)dr[4];
            tableItem.WarehouseName = (string)dr[5];
            return tableItem;
        }

        /// <summary>
        /// This works like GetAllItemsWithBonds but starts only from the roots stored in the given
        /// warehouse.
        /// </summary>
        public List<Item> GetItemsByWarehouse(int warehouse_id)
        {
            List<Item> items = new List<Item>();
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", warehouse_id));
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectByPositon, parameters);
            while (reader.Read())
            {
                items.Add(parseItem(reader));
            }
            reader.Close();
            foreach (var item in items)
            {
                item.Items.AddRange(GetChildrenList(item));
            }
            return items;
        }

        /// <summary>
        /// Only the listed items are moved; their descendants keep their stored Warehouse_ID unless
        /// they are in the list as well.
        /// </summary>
        public void UpdatePosition(List<Item> newItems, int newPosition)
        {
            foreach (var item in newItems)
            {
                List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
                parameters.Add(new Tuple<string, object>("@param1", newPosition));
                parameters.Add(new Tuple<string, object>("@param2", item.Code));
                // The statement returns no rows. The reader is still drained and closed before the
                // next statement runs.
                NpgsqlDataReader reader = _dtbMaster.getDataReader(updatePositionSQL, parameters);
                if (reader != null)
                {
                    while (reader.Read())
                    {
                    }
                    reader.Close();
                }
            }

            UpdateBonds(newItems);
        }

        /// <summary>
        /// This runs after the position updates, so the re-read rows already carry the new
        /// Warehouse_ID. As soon as one stored row differs from its passed object by Item.Equals,
        /// RemoveBonds runs once for the whole list, and break stops further comparisons.
        /// </summary>
        private void UpdateBonds(List<Item> newItems)
        {
            // Codes must be unique in newItems, or Add throws ArgumentException. Each code must
            // also exist in the database: GetItemByCode returns null otherwise, and Equals below
            // throws.
            Dictionary<string, Item> oldItems = new Dictionary<string, Item>();
            for (int i = 0; i < newItems.Count; i++)
            {
                oldItems.Add(newItems[i].Code, GetItemByCode(newItems[i].Code));
            }

            foreach (var item in newItems)
            {
                Item oldItem = oldItems[item.Code];
                if (!oldItem.Equals(item))
                {
                    RemoveBonds(newItems, oldItems);
                    break;
                }      
            }
        }

        /// <summary>
        /// Example: item A is passed with ParentCode null, but its stored row has parent P. P's
        /// Warehouse_ID is then set to NULL, and every row whose Parent_Code is P is detached, A
        /// and its siblings among them.
        /// </summary>
        private void RemoveBonds(List<Item> newItems, Dictionary<string, Item> oldItems)
        {
            foreach (var item in newItems)
            {
                if(item.ParentCode == null && (oldItems[item.Code].ParentCode != null))
                {
                    string code = oldItems[item.Code].ParentCode;
                    List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
                    // The same list serves both statements, because each takes the old parent code
                    // as @param.
                    parameters.Add(new Tuple<string, object>("@param", code));
                    NpgsqlDataReader reader = _dtbMaster.getDataReader(updateParent, parameters);
                    if (reader != null)
                    {
                        while (reader.Read())
                        {
                        }
                        reader.Close();
                    }

                    NpgsqlDataReader reader2 = _dtbMaster.getDataReader(updateDestroyParet, parameters);
                    if (reader2 != null)
                    {
                        while (reader2.Read())
                        {
                        }
                        reader2.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first matching row, or null when there is no row or the reader is null. The
        /// reader is closed before the early return.
        /// </summary>
        public Item GetItemByCode(string code)
        {
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", code));
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectByCode, parameters);
            if (reader != null)
            {
                while (reader.Read())
                {
                    Item newItem = parseItem(reader);
                    reader.Close();
                    return newItem;
                }

                reader.Close();
            }
            return null;
        }

        /// <summary>
        /// Each returned child has Parent set to the given item and Items holding its own
        /// descendants. A cycle in Parent_Code would make this recursion never end.
        /// </summary>
        private List<Item> GetChildrenList(Item parent)
        {
            List<Item> childrenList = new List<Item>();
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", parent.Code));
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectByParentCode, parameters);
            if (reader != null)
            {
                while (reader.Read())
                {
                    Item newItem = parseItem(reader);
                    newItem.Parent = parent;
                    childrenList.Add(newItem);
                }

                reader.Close();
            }

            // Recursion waits until the reader above is closed, so only one reader from this
            // method is open at a time.
            foreach (var item in childrenList)
            {
                item.Items.AddRange(GetChildrenList(item));
            }

            return childrenList;
        }

        /// <summary>
        /// Writes one COPY row per item. Expiration_date and Status are always NULL, and Inserted
        /// is the current date stored as a Date, so the time of day is dropped.
        /// </summary>
        public void InsertBatch(List<Item> items)
        {
            NpgsqlBinaryImporter writer = _dtbMaster.BatchWrite(writeBatch);
            foreach (var item in items)
            {
                writer.StartRow();
                writer.Write(item.Code);
                writer.WriteNull();
                writer.WriteNull();
                // Quantity is sent explicitly as Numeric, matching the decimal read back in
                // parseItem.
                writer.Write(item.Quantity, NpgsqlDbType.Numeric);
                writer.Write(item.ExplosiveID);
                if (item.ParentCode == null)
                {
                    writer.WriteNull();
                }
                else
                {
                    writer.Write(item.ParentCode);
                }
                // The value is written as given; no NULL is produced here, while parseItem turns a
                // stored NULL into -1.
                writer.Write(item.Warehouse_ID);
                writer.Write(DateTime.Now, NpgsqlDbType.Date);
            }
            try
            {
                // Complete commits the COPY; Close without it rolls the rows back. An error raised
                // here is written to the console and rethrown. Errors raised while writing rows
                // propagate to the caller too.
                writer.Complete();
                writer.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetBaseException());
                throw;
            }
        }

        /// <summary>
        /// Reads the Items columns by position: a NULL date becomes DateTime.MinValue, a NULL
        /// status becomes "", a NULL quantity becomes 0, a NULL parent becomes null and a NULL
        /// warehouse becomes -1. Code and ExplosiveID must not be NULL.
        /// </summary>
        private Item parseItem(NpgsqlDataReader dr)
        {
            Item newItem = new Item();
            newItem.Code = (string)dr[0];
            newItem.Expiration_date = (dr[1] is DBNull) ? default(DateTime) : (DateTime)dr[1];
            newItem.State = (dr[2] is DBNull) ? "" : (string)dr[2];
            newItem.Quantity = (dr[3] is DBNull) ? 0 : (decimal)dr[3];
            newItem.ExplosiveID = (int)dr[4];
            newItem.ParentCode = (dr[5] is DBNull) ? null : (string)dr[5];
            newItem.Warehouse_ID = (dr[6] is DBNull) ? -1 : (int)dr[6];
            newItem.Inserted_date = (dr[7] is DBNull) ? default(DateTime) : (DateTime)dr[7];
            return newItem;
        }
    }
}
