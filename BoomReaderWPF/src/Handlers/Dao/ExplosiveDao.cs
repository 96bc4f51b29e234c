/*
 * Finds an explosive by name through the shared DatabaseMaster connection, keeping only the first
 * matching row and reading only its ID from it.
 */
using System;
using System.Collections.Generic;
using Npgsql;

namespace BoomReaderWPF.Handlers.Dao
{
    internal class ExplosiveDao
    {
        private DatabaseMaster _dtbMaster;
        /// <summary>
        /// LIKE makes "%" and "_" in the name act as wildcards.
        /// </summary>
        private readonly string selectByName = "SELECT * FROM \"Explosives\" WHERE \"Name\" LIKE @param";

        public ExplosiveDao()
        {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        /// <summary>
        /// Null is returned when no row matches.
        /// </summary>
        public Explosive getByName(string name)
        {
            Explosive explosive = null;
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", name));
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectByName, parameters);
            // A pattern that matches several rows still yields one result; the remaining rows are
            // dropped when the reader closes.
            if (reader.Read())
            {
                explosive = parseExplosive(reader);
            }
            reader.Close();
            return explosive;
        }

        private Explosive parseExplosive(NpgsqlDataReader dr)
        {
            Explosive explosive = new Explosive();
            // Only the first column is read, so every other field of the Explosive keeps its
            // default value.
            explosive.ID = (int)dr[0];
            return explosive;
        }
    }
}
