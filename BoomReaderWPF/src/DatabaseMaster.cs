/*
 * Holds the program's one open PostgreSQL connection and runs queries and binary COPY imports on
 * it. getInstance builds the object on first use, which reads the connection settings from the
 * resources and opens the connection. Every later call returns that same object, so all callers
 * share one connection. Each reader or importer handed out occupies that connection until it is
 * closed or disposed, so callers must release one before issuing the next command.
 */
using Npgsql;
using System;
using System.Collections.Generic;

namespace BoomReaderWPF
{
    class DatabaseMaster
    {
        private static DatabaseMaster instance = null;
        private NpgsqlConnection _conn;

        private DatabaseMaster()
        {
            string database = BoomReaderWPF.Properties.Resources.dtb_name;
            string pass = BoomReaderWPF.Properties.Resources.dtb_pass;
            string user = BoomReaderWPF.Properties.Resources.dtb_user;
            string server = BoomReaderWPF.Properties.Resources.dtb_server;
            string port = BoomReaderWPF.Properties.Resources.dtb_port;

            // The five resource values go into an Npgsql key=value connection string and are not
            // checked here.
            string connstr = string.Format("Server={0};Port={1};User Id={2};Password={3};Database={4};", server, port, user, pass, database);
            _conn = new NpgsqlConnection(connstr);
            _conn.Open();
        }

        public static DatabaseMaster getInstance()
        {
            if (instance == null)
            {
                // If opening the connection throws, instance stays null and the next call tries
                // again.
                instance = new DatabaseMaster();
            }
            return instance;
        }

        public NpgsqlDataReader getDataReader(string sql)
        {
            NpgsqlCommand comm = new NpgsqlCommand(sql, _conn);
            return comm.ExecuteReader();
        }

        /// <summary>
        /// On a failure the exception is written to the console and null is returned.
        /// </summary>
        public NpgsqlDataReader getDataReader(string sql, List<Tuple<string, object>> param)
        {
            NpgsqlCommand comm = new NpgsqlCommand(sql, _conn);
            for (int i = 0; i < param.Count; i++)
            {
                // Each tuple gives a placeholder name as written in the SQL, such as @param, and
                // the value bound to it.
                comm.Parameters.AddWithValue(param[i].Item1, param[i].Item2);
            }
            NpgsqlDataReader dr = null;
            try
            {
                dr = comm.ExecuteReader();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return dr;
        }

        /// <summary>
        /// Starts a binary COPY; null is returned if it cannot start.
        /// </summary>
        public NpgsqlBinaryImporter BatchWrite(string sql)
        {
            try
            {
                return _conn.BeginBinaryImport(sql);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetBaseException() + " " + e);
            }
            return null;
        }
    }
}
