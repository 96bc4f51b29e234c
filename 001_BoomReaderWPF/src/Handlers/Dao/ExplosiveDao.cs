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
        /// At least one row must match. With none, reading the columns throws.
        /// </summary>
        public Explosive getByName(string name)
        {
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", name));
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectByName, parameters);
            reader.Read();
            Explosive explosive = parseExplosive(reader);
            reader.Close();
            return explosive;
        }

        private Explosive parseExplosive(NpgsqlDataReader dr)
        {
            Explosive explosive = new Explosive();
            explosive.ID = (int)dr[0];
            return explosive;
        }
    }
}
