/*
 * Reads and writes the Moves table through the shared DatabaseMaster connection. Rows become Move
 * objects by position in parseMove. Reads return all moves of a code, the newest move of a code,
 * or every move sharing the latest date. insertBatch appends moves with a binary COPY, which is
 * committed only when all rows are written.
 */
using System;
using System.Collections.Generic;
using Npgsql;

namespace BoomService {
    class MoveDao {
        private DatabaseMaster _dtbMaster;

        readonly string selectAll = @"SELECT * FROM ""Moves""";
        /// <summary>
        /// LIKE makes % and _ in the code act as wildcards. A code without them matches only
        /// itself, case-sensitively.
        /// </summary>
        readonly string selectByCode = @"SELECT * FROM ""Moves"" WHERE ""Item_Code"" LIKE @param";
        /// <summary>
        /// insertBatch writes the four columns in this order; ID is not in the list and is never
        /// written.
        /// </summary>
        readonly string writeBatch = @"COPY ""Moves"" (""Date"", ""Item_Code"", ""Action_ID"", ""User_ID"") FROM STDIN (FORMAT BINARY)";
        /// <summary>
        /// Newest first, one row. When several moves share the latest Date, PostgreSQL leaves
        /// unspecified which of them is returned.
        /// </summary>
        readonly string getLatestMoveByCode = @"SELECT ""ID"", ""Date"", ""Item_Code"", ""Action_ID"", ""User_ID"" FROM ""Moves"" WHERE ""Item_Code"" = @param Order by ""Date"" Desc Limit 1";
        readonly string selectTable = "SELECT \"Date\",\"Actions\".\"Name\",\"sor\".\"Name\",\"des\".\"Name\",\"Users\".\"Name\" FROM \"Moves\"" +
                                      " INNER JOIN \"Actions\" ON (\"Actions\".\"ID\"=\"Moves\".\"Action_ID\")" +
                                      " INNER JOIN \"Warehouses\" as \"sor\" ON (\"sor\".\"ID\"=\"Actions\".\"Source_ID\")" +
                                      " INNER JOIN \"Warehouses\" as \"des\" ON (\"des\".\"ID\"=\"Actions\".\"Destination_ID\")" +
                                      " INNER JOIN \"Users\" ON (\"Users\".\"ID\"=\"Moves\".\"User_ID\")" +
                                      " WHERE \"Moves\".\"Item_Code\" LIKE @param";
        /// <summary>
        /// Returns every move whose Date equals the maximum Date. An empty table yields no rows,
        /// because max is then NULL.
        /// </summary>
        readonly string selectNews = "SELECT * FROM \"Moves\" where ( select max(\"Date\") from \"Moves\") =\"Date\"";
        public MoveDao() {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        /// <summary>
        /// Metoda zwraca ostatni ruch dla podanego przedmiotu
        /// </summary>
        /// <param name="code">Code przedmiotuz ruchem</param>
        /// <returns>Ostatni ruch dla podanego przedmiotu</returns>
        public Move GetLatestMoveByCode(string code) {
            List<System.Tuple<string, object>> param = new List<System.Tuple<string, object>>();
            param.Add(new System.Tuple<string, object>("@param", code));
            var dr = _dtbMaster.getDataReader(getLatestMoveByCode, param);
            // Null is returned for an item with no moves.
            Move mToReturn = null;
            if (dr.Read()) {
                mToReturn = parseMove(dr);
            }
            dr.Close();
            return mToReturn;
        }

        /// <summary>
        /// Mtoda zwraca przeniesienia o podanym kodzie
        /// </summary>
        /// <param name="code">Kod</param>
        /// <returns>Lista przeniesień dla przedmiotu o podanym kodzie</returns>
        public List<Move> GetMovesByCode(string code) {
            // Matching goes through LIKE, so a code containing wildcards can gather moves of
            // several items into one list.
            List<Move> temp = new List<Move>();
            List<System.Tuple<string, object>> param = new List<System.Tuple<string, object>>();
            param.Add(new System.Tuple<string, object>("@param", code));
            var dr = _dtbMaster.getDataReader(selectByCode, param);
            while (dr.Read()) {
                temp.Add(parseMove(dr));
            }
            dr.Close();
            return temp;
        }

        /// <summary>
        /// Metoda wpisująca ruchy do bazy batchem
        /// </summary>
        /// <param name="items">Lista ruchów do wpisania</param>
        public void insertBatch(List<Move> items) {
            NpgsqlBinaryImporter writer = null;
            try {
                // Any exception, including a null writer, is logged and rethrown after the COPY is
                // closed, so the COPY is not committed.
                writer = _dtbMaster.BatchWrite(writeBatch);
                foreach (Move item in items) {
                    writer.StartRow();
                    // Date is sent as a timestamp and keeps the time of day, unlike
                    // Items.Inserted, which ItemDao.InsertBatch writes as a date.
                    writer.Write(item.Date, NpgsqlTypes.NpgsqlDbType.Timestamp);
                    writer.Write(item.ItemCode);
                    writer.Write(item.Action_ID);
                    writer.Write(item.User_ID);
                }
                writer.Complete();
                writer.Close();
            } catch (Exception e) { Console.WriteLine(e.GetBaseException()); writer?.Close(); throw; }
        }



        /// <summary>
        /// Columns are read as ID, Date, Item_Code, Action_ID, User_ID, matching the explicit list
        /// in getLatestMoveByCode, so the SELECT * queries must return the same order. NULLs become
        /// the default DateTime, an empty string or 0, and a NULL ID throws on its cast.
        /// </summary>
        private Move parseMove(NpgsqlDataReader dr) {
            Move moveToReturn = new Move();
            moveToReturn.ID = (int)dr[0];
            moveToReturn.Date = dr[1] is System.DBNull ? default(System.DateTime) : ((System.DateTime)dr[1]);
            moveToReturn.ItemCode = dr[2] is System.DBNull ? "" : (string)dr[2];
            moveToReturn.Action_ID = dr[3] is System.DBNull ? 0 : (int)dr[3];
            moveToReturn.User_ID = dr[4] is System.DBNull ? 0 : (int)dr[4];
            return moveToReturn;
        }

        /// <summary>
        /// Metoda zwraca najnowsze ruchy
        /// </summary>
        /// <returns>Lista ruchów</returns>
        public List<Move> getNewsMoves() {
            List<Move> foundItems = new List<Move>();
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectNews);

            // Several moves can share the maximum Date, so this loop can return more than one row.
            while (dr.Read()) {
                foundItems.Add(parseMove(dr));
            }
            dr.Close();
            return foundItems;
        }
    }
}
