using System;
using System.Collections.Generic;


namespace BoomService {
    internal class ExplosiveDao {
        private DatabaseMaster _dtbMaster;
        readonly string selectAll = @"SELECT * FROM ""Explosives""";
        /// <summary>
        /// LIKE treats % and _ in the given name as wildcards.
        /// </summary>
        readonly string selectByName = @"SELECT * FROM ""Explosives"" WHERE ""Name"" LIKE @param";
        readonly string selectByID = @"SELECT * FROM ""Explosives"" WHERE ""ID"" = @param";

        public ExplosiveDao() {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        /// <summary>
        /// Metoda zwraca listę wszystkich materiałów wybuchowych
        /// </summary>
        /// <returns>Lista wszystkich materiałów wybuchowych</returns>
        public List<Explosive> getAllExplosives() {
            List<Explosive> explosives = new List<Explosive>();
            var rd = _dtbMaster.getDataReader(selectAll);
            while (rd.Read()) {
                explosives.Add(parseExplosive(rd));
            }
            rd.Close();
            return explosives;
        }

        /// <summary>
        /// Column 4 is skipped and the manufacturer id comes from column 5. A NULL description or
        /// name makes the cast throw.
        /// </summary>
        private Explosive parseExplosive(Npgsql.NpgsqlDataReader dr) {
            Explosive explosiveToReturn = new Explosive();
            explosiveToReturn.ID = (int)dr[0];
            explosiveToReturn.Name = (string)dr[1];
            explosiveToReturn.Description = (string)dr[2];
            explosiveToReturn.Demountable = (bool)dr[3];
            explosiveToReturn.ManufactureID = (int)dr[5];
            return explosiveToReturn;
        }

        /// <summary>
        /// Metoda zwraca materiał wybuchowy po nazwie
        /// </summary>
        /// <param name="name">Nazwa materiału wybuchowego</param>
        /// <returns>Materiał wybuchowy</returns>
        public Explosive getByName(string name) {
            List<System.Tuple<string, object>> param = new List<System.Tuple<string, object>>();
            param.Add(new System.Tuple<string, object>("@param", name));
            var rd = _dtbMaster.getDataReader(selectByName, param);
            // Null is returned when no row matches. When LIKE matches several rows, the first one
            // returned is used.
            Explosive explosiveToReturn = null;
            if (rd.Read()) {
                explosiveToReturn = parseExplosive(rd);
            }
            rd.Close();
            return explosiveToReturn;
        }

        /// <summary>
        /// Funkcja zwraca materiał wybuchowy o danym id
        /// </summary>
        /// <param name="explosiveId">Id materiału wybuchowego</param>
        /// <returns>Materiał wybuchowy</returns>
        public Explosive getByID(int explosiveId) {
            List<System.Tuple<string, object>> param = new List<System.Tuple<string, object>>();
            param.Add(new System.Tuple<string, object>("@param", explosiveId));
            var rd = _dtbMaster.getDataReader(selectByID, param);
            // Null is returned when the id has no row.
            Explosive explosiveToReturn = null;
            if (rd.Read()) {
                explosiveToReturn = parseExplosive(rd);
            }
            rd.Close();
            return explosiveToReturn;
        }
    }
}
