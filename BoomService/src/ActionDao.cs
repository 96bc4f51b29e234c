using Npgsql;
using System.Collections.Generic;

namespace BoomService {
    /// <summary>
    /// Reads the "Actions" table. Every query runs on the one connection held by DatabaseMaster, so
    /// each reader is closed before the method returns.
    /// </summary>
    class ActionDao {
        private DatabaseMaster _dtbMaster;
        readonly string selectAll = @"SELECT * FROM ""Actions""";
        readonly string selectByID = @"SELECT * FROM ""Actions"" WHERE ""ID"" = @param";
        readonly string selectBySource = @"SELECT * FROM ""Actions"" WHERE ""Source_ID"" = @param";
        readonly string selectBySourceAndDestination = @"SELECT * FROM ""Actions"" WHERE ""Source_ID"" = @param AND ""Destination_ID"" = @param2";
        public ActionDao() {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        /// <summary>
        /// Funkcja zwraca akcję o podanym id
        /// </summary>
        /// <param name="id">Id akcji, która ma zostać zwrócona</param>
        /// <returns>Akcja o danym id</returns>
        public Action GetActionById(int id) {
            Action temp = null;
            List<System.Tuple<string, object>> param = new List<System.Tuple<string, object>>();
            param.Add(new System.Tuple<string, object>("@param", id));
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectByID, param);
            // Only the first row is used because the loop breaks after it. Null is returned when
            // no action has this id.
            while (dr.Read()) {
                temp = parseAction(dr);
                break;
            }
            // The reader must be closed before any other command runs on the shared connection.
            dr.Close();
            return temp;
        }

        /// <summary>
        /// Metoda zwraca listę wszystkich akcji
        /// </summary>
        /// <returns>Zwraca listę wszystkich akcji</returns>
        public List<Action> getAllActions() {
            List<Action> actions = new List<Action>();
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectAll);
            while (dr.Read()) {
                actions.Add(parseAction(dr));
            }
            dr.Close();
            return actions;
        }

        /// <summary>
        /// Metoda zwraca akcję pasującą do przekazanego źródła i celu
        /// </summary>
        /// <param name="source">Źródło magazynu w akcji</param>
        /// <param name="destionation">Magazyn docelowy w akcji</param>
        /// <returns>Pasująca akcję</returns>
        public Action getActionsBySourceAndDestinatio(int source, int destionation) {
            Action temp = null;
            List<System.Tuple<string, object>> param = new List<System.Tuple<string, object>>();
            param.Add(new System.Tuple<string, object>("@param", source));
            param.Add(new System.Tuple<string, object>("@param2", destionation));
            // If several actions share this source and destination, only the first row the
            // database returns is used. Null is returned when none match.
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectBySourceAndDestination, param);
            while (dr.Read()) {
                temp = parseAction(dr);
                break;
            }
            dr.Close();
            return temp;
        }

        /// <summary>
        /// Funkcja zwraca listę akcji, które mają podane źródło
        /// </summary>
        /// <param name="id">Id magazynu będącego źródłem akcji</param>
        /// <returns>Lista akcji, które mają podane źródło</returns>
        public List<Action> getActionsBySource(int id) {
            List<Action> actions = new List<Action>();
            List<System.Tuple<string, object>> param = new List<System.Tuple<string, object>>();
            param.Add(new System.Tuple<string, object>("@param", id));
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectBySource, param);
            while (dr.Read()) {
                actions.Add(parseAction(dr));
            }
            dr.Close();
            return actions;
        }

        /// <summary>
        /// Columns are read by position: 0 ID, 1 Name, 2 Source_ID, 3 Destination_ID. If the
        /// columns are reordered, or any of them holds NULL, the casts throw.
        /// </summary>
        private Action parseAction(NpgsqlDataReader dr) {
            Action action = new Action();
            action.ID = (int)dr[0];
            action.Name = (string)dr[1];
            action.Source_ID = (int)dr[2];
            action.Destination_ID = (int)dr[3];
            return action;
        }
    }
}
