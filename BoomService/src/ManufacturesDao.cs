/*
 * Loads rows of the Manufactures table through the shared DatabaseMaster connection and turns each
 * one into a Manufacture with parseManufature, either all rows or the single row with a given ID.
 */
using Npgsql;
using System;
using System.Collections.Generic;

namespace BoomService {
    class ManufacturesDao {
        private readonly DatabaseMaster _dtbMaster;
        readonly string selectAll = @"SELECT * FROM ""Manufactures""";
        readonly string selectById = @"SELECT * FROM ""Manufactures"" WHERE ""ID""=@param";

        public ManufacturesDao() {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        /// <summary>
        /// Funkcja zwraca wszystkich producentów
        /// </summary>
        /// <returns>Zwraca liste producentów</returns>
        public List<Manufacture> getAllManufactures() {
            List<Manufacture> manufactures = new List<Manufacture>();
            // The parameterless getDataReader does not catch exceptions, so a failed query
            // propagates to the caller.
            var rd = _dtbMaster.getDataReader(selectAll);
            while (rd.Read()) {
                manufactures.Add(parseManufature(rd));
            }
            rd.Close();
            return manufactures;
        }

        /// <summary>
        /// Zwraca producenta po id
        /// </summary>
        /// <param name="id">Id producenta</param>
        /// <returns>Encja wybranego producenta</returns>
        public Manufacture getManufactureById(int id) {
            List<Tuple<string, object>> param = new List<Tuple<string, object>>();
            param.Add(new Tuple<string, object>("@param", id));
            var rd = _dtbMaster.getDataReader(selectById, param);
            // Null is returned when the id has no row.
            Manufacture manufacture = null;
            if (rd.Read()) {
                manufacture = parseManufature(rd);
            }
            rd.Close();
            return manufacture;
        }

        /// <summary>
        /// The column at index 1 goes to PSN and the one at index 2 goes to Name, so the table must
        /// list PSN before Name. A NULL in any of the three columns makes its cast throw.
        /// </summary>
        private Manufacture parseManufature(NpgsqlDataReader dr) {
            Manufacture manufacture = new Manufacture() {
                ID = (int)dr[0],
                Name = (string)dr[2],
                PSN = (string)dr[1],
            };
            return manufacture;
        }
    }
}
