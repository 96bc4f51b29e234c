/*
 * Converts between the database entities (Item, Move) and the Web* objects exchanged as JSON with
 * the remote service. Going outward, foreign keys are resolved through the DAO fields into full
 * nested objects, so one item costs several queries and a parent chain recurses. Going inward,
 * only ids and codes are kept from the nested objects, and date strings are read back through
 * ParseTime.
 */
using System;
using System.Collections.Generic;

namespace BoomService
{
    class Parsers
    {
        /// <summary>
        /// One DAO of each kind per Parsers instance, shared by all conversions it performs.
        /// </summary>
        WarehousDao wdao = new WarehousDao();
        RoleDao roleDao = new RoleDao();
        ExplosiveDao explosiveDao = new ExplosiveDao();
        ManufacturesDao manufacturesDao = new ManufacturesDao();
        ItemDao _itemDao = new ItemDao();
        UserDao userDao = new UserDao();
        ActionDao actionDao = new ActionDao();

        public List<WebItem> parseWebItems(List<Item> items)
        {
            List<WebItem> webItems = new List<WebItem>();

            foreach(Item item in items)
            {
                webItems.Add(parseWebItem(item));
            }

            return webItems;
        }

        public List<WebMoves> parseWebMoves(List<Move> items)
        {
            List<WebMoves> webMoves = new List<WebMoves>();

            foreach (Move item in items)
            {
                webMoves.Add(parseWebMove(item));
            }

            return webMoves;
        }

        /// <summary>
        /// Builds a WebItem with its warehouse, explosive and manufacturer filled in from the
        /// database. When ParentCode is set, the parent item is loaded by code and converted by
        /// this same method, so a chain of parents becomes nested WebItems ending at one with no
        /// parent.
        /// </summary>
        private WebItem parseWebItem(Item item)
        {
            WebItem webItem = new WebItem();

            webItem.Code = item.Code;
            // Date only and unpadded, so month 3 day 7 gives Year-3-7 rather than Year-03-07; the
            // time of day is dropped.
            webItem.Inserted = string.Format("{0}-{1}-{2}", item.Inserted_date.Year, item.Inserted_date.Month, item.Inserted_date.Day);
            webItem.Quantity = (int)item.Quantity;
            webItem.WebWarehouse = parseWarehouse(item.Warehouse_ID);
            webItem.WebExpExlosive = new WebExpExlosive();
            Explosive expl = explosiveDao.getByID(item.ExplosiveID);
            webItem.WebExpExlosive.Id = expl.ID;
            webItem.WebExpExlosive.Name = expl.Name;
            webItem.WebExpExlosive.Demountable = expl.Demountable;
            webItem.WebExpExlosive.Description = expl.Description;
            webItem.WebExpExlosive.WebManufacture = new WebManufacture();
            Manufacture manufacture = manufacturesDao.getManufactureById(expl.ManufactureID);
            webItem.WebExpExlosive.WebManufacture.Id = manufacture.ID;
            webItem.WebExpExlosive.WebManufacture.Name = manufacture.Name;
            webItem.WebExpExlosive.WebManufacture.Psn = manufacture.PSN;
            if (item.ParentCode != null)
            {
                webItem.ParentCode = parseWebItem(_itemDao.GetItemByCode(item.ParentCode));
            }
            else
            {
                webItem.ParentCode = null;
            }

            return webItem;
        }

        /// <summary>
        /// Loads the warehouse by id and attaches its role, loaded by the warehouse's Role_ID.
        /// </summary>
        private WebWarehouse parseWarehouse(int warehouseID)
        {
            WebWarehouse warehouse = new WebWarehouse();
            Warehouse wh = wdao.getByID(warehouseID);
            warehouse.Id = wh.ID;
            warehouse.Name = wh.Name;
            warehouse.WebRole = new WebRole();
            Role role = roleDao.getByID(wh.Role_ID);
            warehouse.WebRole.Id = role.ID;
            warehouse.WebRole.Name = role.Name;
            warehouse.WebRole.Description = role.Description;

            return warehouse;
        }

        /// <summary>
        /// Expands a move into its full item (with parents, via parseWebItem), its user, and its
        /// action, whose source and destination warehouses are each loaded with their roles.
        /// </summary>
        private WebMoves parseWebMove(Move move)
        {
            WebMoves webMove = new WebMoves();

            webMove.Id = move.ID;
            // Uses the default DateTime.ToString format of the current culture.
            webMove.Date = move.Date.ToString();
            webMove.ItemCode = parseWebItem(_itemDao.GetItemByCode(move.ItemCode));
            webMove.UserID = new WebUser();
            User user = userDao.getByID(move.User_ID);
            webMove.UserID.Id = user.Id;
            webMove.UserID.Email = user.Email;
            webMove.UserID.Name = user.Name;
            webMove.UserID.Password = user.Password;
            webMove.UserID.Telephone = user.Telephone;
            webMove.UserID.Username = user.Username;
            webMove.ActionID = new WebAction();
            Action action = actionDao.GetActionById(move.Action_ID);
            webMove.ActionID.Id = action.ID;
            webMove.ActionID.Name = action.Name;
            webMove.ActionID.DestinationID = parseWarehouse(action.Destination_ID);
            webMove.ActionID.SourceID = parseWarehouse(action.Source_ID);

            return webMove;
        }

        /// <summary>
        /// Reads a string of the form year-month-dayThh:mm:ss, splitting at the first two dashes
        /// and the T; anything after the seconds, such as fractions or an offset, is ignored.
        /// </summary>
        public static DateTime ParseTime(string time)
        {
            string str = time;
            // int.Parse throws FormatException if a part is not a number, and a missing separator
            // makes IndexOf return -1 so Substring throws.
            int year = int.Parse(str.Substring(0, str.IndexOf("-")));
            str = str.Substring(str.IndexOf("-") + 1);
            int month = int.Parse(str.Substring(0, str.IndexOf("-")));
            str = str.Substring(str.IndexOf("-") + 1);
            int day = int.Parse(str.Substring(0, str.IndexOf("T")));
            // After this step str holds the time part; for 04:05:06.789 the first eight characters
            // give 04:05:06. Fewer than eight characters make Substring throw.
            str = str.Substring(str.IndexOf("T") + 1);

            // The time of day is kept to the second.
            DateTime result = new DateTime(year, month, day).Add(TimeSpan.Parse(str.Substring(0, 8)));

            return result;
        }

        /// <summary>
        /// Keeps only the ids and the item code from each nested web object; the rest of the nested
        /// data is not written back.
        /// </summary>
        public List<Move> parseMoves(List<WebMoves> webMoves)
        {
            List<Move> list = new List<Move>();

            foreach (WebMoves move in webMoves)
            {
                Move newMove = new Move();
                newMove.ID = move.Id;
                newMove.Action_ID = move.ActionID.Id;
                newMove.Date = Parsers.ParseTime(move.Date);
                newMove.ItemCode = move.ItemCode.Code;
                newMove.User_ID = move.UserID.Id;

                list.Add(newMove);
            }

            return list;
        }

        /// <summary>
        /// Reverse of parseWebItem for storage: nested objects are reduced to their ids or codes,
        /// and ParentCode stays unset when the web item has no parent.
        /// </summary>
        public List<Item> parseItems(List<WebItem> webItems)
        {
            List<Item> itemList = new List<Item>();

            foreach(WebItem item in webItems)
            {
                Item parItem = new Item();
                parItem.Code = item.Code;
                parItem.ExplosiveID = item.WebExpExlosive.Id;
                if (item.ParentCode != null)
                {
                    parItem.ParentCode = item.ParentCode.Code;
                }
                parItem.Quantity = item.Quantity;
                parItem.Inserted_date = Parsers.ParseTime(item.Inserted);
                parItem.Warehouse_ID = item.WebWarehouse.Id;
                itemList.Add(parItem);
            }

            return itemList;
        }
    }
}
