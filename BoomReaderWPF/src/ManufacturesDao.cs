/*
 * Loads manufacturers through the DatabaseMaster singleton, either all rows or one row by id, and
 * maps each row to a Manufacture by column position. Both reads close their reader before
 * returning.
 */
using Npgsql;
using System;
using System.Collections.Generic;

namespace BoomReaderWPF
{
    /// <summary>
    /// Reads manufacturers; column 0 is the id, column 1 the PSN and column 2 the name.
    /// </summary>
    class ManufacturesDao
    {
        private readonly DatabaseMaster _dtbMaster;
        private readonly string selectAll = "SELECT * FROM \"Manufactures\"";
        private readonly string selectById = "SELECT * FROM \"Manufactures\" WHERE \"ID\"=@param";

        public ManufacturesDao()
        {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        public List<Manufacture> getAllManufactures()
        {
            List<Manufacture> list = new List<Manufacture>();
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectAll);
            // Reads until the reader runs out of rows, so an empty table gives an empty list.
            while (dr.Read())
            {
                list.Add(parseManufature(dr));
            }
            dr.Close();

            return list;
        }

        public Manufacture getManufactureById(int id)
        {
            // The name "@param" must match the placeholder in selectById.
            List<Tuple<String, object>> par = new List<Tuple<string, object>>() { new Tuple<String, object>("@param", id) };
            // If no row matches, Read returns false and null is returned.
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectById, par);
            Manufacture manufacture = null;
            // If several rows share the id, only the first is read.
            if (dr.Read())
            {
                manufacture = parseManufature(dr);
            }
            dr.Close();
            return manufacture;
        }

        private Manufacture parseManufature(NpgsqlDataReader dr)
        {
            // The casts throw if a column holds NULL or has another type.
            Manufacture manufacture = new Manufacture
            {
                ID = (int)dr[0],
                Name = (String)dr[2],
                PSN = (String)dr[1]
            };

            return manufacture;



        }
    }
}
