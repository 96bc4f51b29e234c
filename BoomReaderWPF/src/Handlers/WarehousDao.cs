/*
 * Loads "Warehouses" rows through the shared DatabaseMaster and maps each one to a Warehouse by
 * column position. Each public method runs one query, maps every row with parseWarehouse and
 * closes the reader. getStorages keeps only the warehouses whose Role_ID is that of the role named
 * 'Sklad'.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Npgsql;

namespace BoomReaderWPF.Handlers
{
    internal class WarehousDao
    {
        private DatabaseMaster _dtbMaster;
        private readonly string selectAll = "SELECT * FROM \"Warehouses\"";
        private readonly string selectByID = "SELECT * FROM \"Warehouses\" WHERE \"ID\" = @param";
        /// <summary>
        /// The subquery is compared with =, so PostgreSQL raises an error if more than one role
        /// matches, and no warehouse is returned if none does. Without wildcards, LIKE matches the
        /// name exactly and case-sensitively.
        /// </summary>
        private readonly string selectStorageUnit = "Select * from \"Warehouses\" WHERE \"Role_ID\" = (Select \"ID\" FROM \"Roles\" WHERE \"Name\" LIKE 'Sklad')";

        public WarehousDao()
        {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        /// <summary>
        /// Reads every warehouse with no filter.
        /// </summary>
        public List<Warehouse> getAllWarehouses()
        {
            List<Warehouse> warehouses = new List<Warehouse>();
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectAll);
            while (reader.Read())
            {
                warehouses.Add(parseWarehouse(reader));
            }
            reader.Close();
            return warehouses;
        }

        public Warehouse getByID(int id)
        {
            Warehouse warehouse = null;
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", id));
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectByID, parameters);
            // Null is returned when the id has no row.
            if (reader.Read())
            {
                warehouse = parseWarehouse(reader);
            }
            reader.Close();
            return warehouse;
        }

        /// <summary>
        /// The columns are read by position: NULL coordinates become 0 and a NULL address becomes
        /// -1. ID, Name and Role_ID are cast directly, so a NULL in any of them throws
        /// InvalidCastException.
        /// </summary>
        private Warehouse parseWarehouse(NpgsqlDataReader dr)
        {
            Warehouse warehouse = new Warehouse();
            warehouse.ID = (int)dr[0];
            warehouse.Name = (string)dr[1];
            warehouse.Lat = (dr[2] is DBNull) ? 0 : (decimal)dr[2];
            warehouse.Lng = (dr[3] is DBNull) ? 0 : (decimal)dr[3];
            warehouse.Role_ID = (int)dr[4];
            warehouse.Address_ID = (dr[5] is DBNull) ? -1 : (int)dr[5];
            return warehouse;
        }

        /// <summary>
        /// Each returned warehouse is mapped exactly like a getAllWarehouses row.
        /// </summary>
        public List<Warehouse> getStorages()
        {
            List<Warehouse> warehouses = new List<Warehouse>();
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectStorageUnit);
            while (reader.Read())
            {
                warehouses.Add(parseWarehouse(reader));
            }
            reader.Close();
            return warehouses;
        }
    }
}
