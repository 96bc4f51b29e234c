using Npgsql;
using System;
using System.Collections.Generic;

namespace BoomService {
    /// <summary>
    /// Holds the single open connection that every DAO shares through getInstance.
    /// </summary>
    class DatabaseMaster {
        private static DatabaseMaster instance = null;
        private NpgsqlConnection _conn;
        private DatabaseMaster() {
            //connnecting to a database
            string database = BoomService.Properties.Resources.dtb_name;
            string pass = BoomService.Properties.Resources.dtb_pass;
            string user = BoomService.Properties.Resources.dtb_user;
            string server = BoomService.Properties.Resources.dtb_server;
            string port = BoomService.Properties.Resources.dtb_port;

            // The settings come from resources, giving e.g. "Server=h;Port=5432;User
            // Id=u;Password=p;Database=d;".
            string connstr = string.Format("Server={0};Port={1};User Id={2};Password={3};Database={4};", server, port, user, pass, database);
            _conn = new NpgsqlConnection(connstr);
            // The connection is opened once here and not reopened. A reader left open blocks the
            // next command on it.
            _conn.Open();
        }

        /// <summary>
        /// Klasa DatabaseMaster jest singletonem
        /// Funkcja zwraca instancję klasy DatabaseMaster
        /// </summary>
        /// <returns>Zwraca instancje klasy DatabaseMaster</returns>
        public static DatabaseMaster getInstance() {
            // The first call opens the connection, and later calls return the same instance.
            if (instance == null) {
                instance = new DatabaseMaster();
            }
            return instance;
        }

        /// <summary>
        /// Funkcja zwraca dataReader do podanego zapytania sql
        /// </summary>
        /// <param name="sql">Zapytanie SQL</param>
        /// <returns>DatReader do podanego zapytania sql</returns>
        public NpgsqlDataReader getDataReader(string sql) {
            NpgsqlCommand comm = new NpgsqlCommand(sql, _conn);
            // Unlike the parameterised overload, this one lets query errors reach the caller.
            return comm.ExecuteReader();
        }

        /// <summary>
        /// Metoda zwraca dataReadera, które odpytuje o dane przekazane w sql
        /// </summary>
        /// <param name="sql">Zapytanie sql bez paramertów</param>
        /// <param name="param">Lista parametrów w postaci tuple przekazanych do zapytania</param>
        /// <returns>DatReader do podanego zapytania sql</returns>
        public NpgsqlDataReader getDataReader(string sql, List<System.Tuple<string, object>> param) {
            NpgsqlCommand comm = new NpgsqlCommand(sql, _conn);
            for (int i = 0; i < param.Count; i++) {
                comm.Parameters.AddWithValue(param[i].Item1, param[i].Item2);
            }
            NpgsqlDataReader dr = null;
            // On a failure the exception is written to the console and null is returned, so
            // callers must handle a null reader.
            try {
                dr = comm.ExecuteReader();
            } catch (Exception e) {
                Console.WriteLine(e.ToString());
            }
            return dr;
        }

        /// <summary>
        /// Metoda zwraca obiekt NpgsqlBinaryImporter umożliwiający batchowe wpisanie danych
        /// </summary>
        /// <param name="sql">Zapytanie sql określające tabele do jakiej dane mają zostać wpisane i rodzaj wpisywania (COPY)</param>
        /// <returns></returns>
        public NpgsqlBinaryImporter BatchWrite(string sql) {
            try {
                // The importer holds the connection until it is closed. Null is returned if the
                // COPY cannot start.
                return _conn.BeginBinaryImport(sql);
            } catch (Exception e) {
                Console.WriteLine(e.GetBaseException() + " " + e);
            }
            return null;
        }

        /// <summary>
        /// Metoda zwraca komende do użytku w DataGridView
        /// </summary>
        /// <param name="sql">Zapytanie sql</param>
        /// <returns></returns>
        public NpgsqlCommand datagrid(string sql) {
            // The command is only built here. The caller executes it on the shared connection.
            return new NpgsqlCommand(sql, _conn);
        }
    }
}
