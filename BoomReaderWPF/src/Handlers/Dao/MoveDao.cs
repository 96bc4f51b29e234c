/*
 * Reads "Moves" rows through the shared DatabaseMaster and bulk-inserts new ones with a binary
 * COPY. Each read builds a parameter list, takes a reader, maps rows by column position with
 * parseMove or parseMoveTable and closes the reader. The table query joins actions, source and
 * destination warehouses and users, so that the rows carry names for display.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using BoomReaderWPF.Annotations;
using BoomReaderWPF.Model;
using Npgsql;

namespace BoomReaderWPF.Handlers.Dao
{
    internal class MoveDao
    {
        private DatabaseMaster _dtbMaster;
        private readonly string selectAll = "SELECT * FROM \"Moves\"";
        /// <summary>
        /// With LIKE, a code containing % or _ matches as a pattern; without them it matches
        /// exactly.
        /// </summary>
        private readonly string selectByCode = "SELECT * FROM \"Moves\" WHERE \"Item_Code\" LIKE @param";
        private readonly string writeBatch = "COPY \"Moves\" (\"Date\", \"Item_Code\", \"Action_ID\", \"User_ID\") FROM STDIN (FORMAT BINARY)";

        /// <summary>
        /// Limit 1 after the descending Date order keeps only the newest move for the code.
        /// </summary>
        private readonly string getLatestMoveByCode = "SELECT \"ID\", \"Date\", \"Item_Code\", \"Action_ID\", \"User_ID\" " +
                                                        "FROM \"Moves\" WHERE \"Item_Code\" = @param Order by \"Date\" Desc Limit 1";
        /// <summary>
        /// Warehouses is joined twice, as sor and des, for the action's source and destination. A
        /// move missing any joined row is dropped by the INNER JOINs.
        /// </summary>
        private readonly string selectTable = "SELECT \"Date\",\"Actions\".\"Name\",\"sor\".\"Name\",\"des\".\"Name\",\"Users\".\"Name\" " +
                                                "FROM \"Moves\"" +
                                                    " INNER JOIN \"Actions\" ON (\"Actions\".\"ID\"=\"Moves\".\"Action_ID\")" +
                                                    " INNER JOIN \"Warehouses\" as \"sor\" ON (\"sor\".\"ID\"=\"Actions\".\"Source_ID\")" +
                                                    " INNER JOIN \"Warehouses\" as \"des\" ON (\"des\".\"ID\"=\"Actions\".\"Destination_ID\")" +
                                                    " INNER JOIN \"Users\" ON (\"Users\".\"ID\"=\"Moves\".\"User_ID\")" +
                                                        " WHERE \"Moves\".\"Item_Code\" LIKE @param";


        public MoveDao()
        {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        public Move GetLatestMoveByCode(string code)
        {
            Move item = null;
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", code));
            NpgsqlDataReader reader = _dtbMaster.getDataReader(getLatestMoveByCode, parameters);
            // Null is returned when the code has no move.
            if (reader.Read())
            {
                item = parseMove(reader);
            }
            reader.Close();
            return item;
        }

        /// <summary>
        /// parseMove reads SELECT * by position, so the table's columns must come in the order
        /// listed in getLatestMoveByCode.
        /// </summary>
        public List<Move> GetMovesByCode(string code)
        {
            List<Move> items = new List<Move>();
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", code));
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectByCode, parameters);
            while (reader.Read())
            {
                items.Add(parseMove(reader));
            }
            reader.Close();
            return items;
        }

        public List<MoveTable> GetTableMovesByCode(string code)
        {
            List<MoveTable> items = new List<MoveTable>();
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", code));
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectTable, parameters);
            while (reader.Read())
            {
                items.Add(parseMoveTable(reader));
            }
            reader.Close();
            return items;
        }

        /// <summary>
        /// A NULL date becomes DateTime.MinValue. The four names are cast directly, so a NULL name
        /// throws InvalidCastException.
        /// </summary>
        private MoveTable parseMoveTable(NpgsqlDataReader dr)
        {
            MoveTable moveTable = new MoveTable();
            moveTable.Date = (dr[0] is DBNull) ? default(DateTime) : (DateTime)dr[0];
            moveTable.Action_Name = (string)dr[1];
            moveTable.Source = (string)dr[2];
            moveTable.Destination = (string)dr[3];
            moveTable.User = (string)dr[4];
            return moveTable;
        }

        /// <summary>
        /// Any exception from starting, writing or closing the COPY is written to the console, the
        /// COPY is closed, and the exception is rethrown to the caller.
        /// </summary>
        public void insertBatch(List<Move> items)
        {
            // Declared outside the try so the catch can close it. It is still null if BatchWrite
            // itself threw.
            NpgsqlBinaryImporter writer = null;
            try
            {
                writer = _dtbMaster.BatchWrite(writeBatch);
                foreach (var item in items)
                {
                    writer.StartRow();
                    // Sent as Timestamp, so the time of day is kept.
                    writer.Write(item.Date, NpgsqlTypes.NpgsqlDbType.Timestamp);
                    writer.Write(item.ItemCode);
                    writer.Write(item.Action_ID);
                    writer.Write(item.User_ID);
                }

                // Rows are kept only once Complete succeeds. When the catch path calls Close
                // without Complete, the COPY ends without keeping them.
                writer.Complete();
                writer.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetBaseException());
                writer?.Close();
                throw;
            }
        }
        /// <summary>
        /// A NULL date becomes DateTime.MinValue, a NULL item code becomes "", and NULL ids become
        /// 0. ID must not be NULL.
        /// </summary>
        private Move parseMove(NpgsqlDataReader dr)
        {
            Move move = new Move();
            move.ID = (int)dr[0];
            move.Date = (dr[1] is DBNull) ? default(DateTime) : (DateTime)dr[1];
            move.ItemCode = (dr[2] is DBNull) ? "" : (string)dr[2];
            move.Action_ID = (dr[3] is DBNull) ? 0 : (int)dr[3];
            move.User_ID = (dr[4] is DBNull) ? 0 : (int)dr[4];
            return move;
        }

    }
}
