/*
 * Reads rows of the "Warehouses" table into Warehouse objects through the shared DatabaseMaster
 * instance. Each public query gets a reader from getDataReader, turns every row it reads into a
 * Warehouse with parseWarehouse, and closes the reader before returning. getByID binds the id to
 * @param and returns null when no row matches.
 */
using Npgsql;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoomService
{
    class WarehousDao
    {
        private DatabaseMaster _dtbMaster;
        private readonly string selectAll = "SELECT * FROM \"Warehouses\"";
        private readonly string selectByID = "SELECT * FROM \"Warehouses\" WHERE \"ID\" = @param";
        /// <summary>
        /// Storages are warehouses whose Role_ID is the ID of the role named 'Sklad'; with no
        /// wildcards, LIKE matches that name exactly.
        /// </summary>
        private readonly string selectStorageUnit = "Select * from \"Warehouses\" WHERE \"Role_ID\" = (Select \"ID\" FROM \"Roles\" WHERE \"Name\" LIKE 'Sklad')";

        public WarehousDao()
        {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        public List<Warehouse> getAllWarehouses()
        {
            List<Warehouse> result = new List<Warehouse>();
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectAll);

            while (dr.Read())
            {
                result.Add(parseWarehouse(dr));
            }

            dr.Close();

            return result;
        }

        public Warehouse getByID(int id)
        {
            Warehouse result = null;
            List<Tuple<string, object>> paramms = new List<Tuple<string, object>>();
            paramms.Add(new Tuple<string, object>("@param", id));

            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectByID, paramms);
            if (dr.Read())
            {
                result = parseWarehouse(dr);
            }

            dr.Close();

            return result;
        }

        private Warehouse parseWarehouse(NpgsqlDataReader dr)
        {
            Warehouse warehouse = new Warehouse();

            // Columns are read by position in table order: ID, Name, Lat, Lng, Role_ID,
            // Address_ID. ID, Name and Role_ID must be non-null.
            warehouse.ID = (int)dr[0];
            warehouse.Name = (string)dr[1];
            // A NULL coordinate becomes 0, so a row with NULL Lat and Lng reads as 0, 0.
            warehouse.Lat = dr[2] is DBNull ? 0 : (decimal)dr[2];
            warehouse.Lng = dr[3] is DBNull ? 0 : (decimal)dr[3];
            warehouse.Role_ID = (int)dr[4];
            // A missing address becomes -1, not 0.
            warehouse.Address_ID = dr[5] is DBNull ? -1 : (int)dr[5];

            return warehouse;
        }

        public List<Warehouse> getStorages()
        {
            List<Warehouse> result = new List<Warehouse>();
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectStorageUnit);

            while (dr.Read())
            {
                result.Add(parseWarehouse(dr));
            }

            dr.Close();

            return result;
        }


    }
}
