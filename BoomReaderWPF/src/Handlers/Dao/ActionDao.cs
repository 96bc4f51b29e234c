/*
 * Looks up rows of the "Actions" table through the shared DatabaseMaster connection, either every
 * route leaving one source warehouse or the route between a given source and destination. Each
 * lookup builds its named parameters, reads the rows, and closes the reader before returning,
 * because a reader left open on the shared connection blocks the next command. Rows are turned
 * into Action objects by parseAction.
 */
using System;
using System.Collections.Generic;
using Npgsql;

namespace BoomReaderWPF.Handlers.Dao
{
    /// <summary>
    /// Reads the "Actions" table: the routes allowed from one warehouse to another.
    /// </summary>
    internal class ActionDao
    {
        private DatabaseMaster _dtbMaster;
        private readonly string selectBySource = "SELECT * FROM \"Actions\" WHERE \"Source_ID\" = @param";
        private readonly string selectBySourceAndDestination = "SELECT * FROM \"Actions\" WHERE \"Source_ID\" = @param AND \"Destination_ID\" = @param2";

        public ActionDao()
        {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        public List<Action> getActionsBySource(int id)
        {
            List<Action> actions = new List<Action>();
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", id));
            // The query failing inside getDataReader reaches this method only as a null reader.
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectBySource, parameters);
            while (reader.Read())
            {
                actions.Add(parseAction(reader));
            }
            reader.Close();
            return actions;
        }

        /// <summary>
        /// Returns the first action with this source and destination, or null when there is none.
        /// </summary>
        public Action getActionsBySourceAndDestinatio(int source, int destination)
        {
            Action action = null;
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", source));
            parameters.Add(new Tuple<string, object>("@param2", destination));
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectBySourceAndDestination, parameters);
            // Only the first matching row is used; any further matches are discarded when the
            // reader closes.
            if (reader.Read())
            {
                action = parseAction(reader);
            }
            reader.Close();
            return action;
        }

        private Action parseAction(NpgsqlDataReader dr)
        {
            Action action = new Action();
            // Columns are read by position from SELECT *, so the table's column order must be ID,
            // Name, Source_ID, Destination_ID; a NULL in any of them fails its cast.
            action.ID = (int)dr[0];
            action.Name = (string)dr[1];
            action.Source_ID = (int)dr[2];
            action.Destination_ID = (int)dr[3];
            return action;
        }
    }
}
