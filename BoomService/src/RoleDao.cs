/*
 * Reads rows of the Roles table into Role objects through the DatabaseMaster obtained at
 * construction.
 */
using Npgsql;
using System;
using System.Collections.Generic;

namespace BoomService
{
    class RoleDao
    {
        private DatabaseMaster _dtbMaster;
        /// <summary>
        /// Columns are read by position in parseRole, so results depend on the table's column
        /// order.
        /// </summary>
        private readonly string selectAll = "SELECT * FROM \"Roles\"";
        private readonly string selectById = "SELECT * FROM \"Roles\" WHERE \"ID\" = @param";

        public RoleDao()
        {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        public List<Role> getAllRoles()
        {
            List<Role> result = new List<Role>();
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectAll);

            while (dr.Read())
            {
                result.Add(parseRole(dr));
            }

            dr.Close();

            return result;
        }

        public Role getByID(int id)
        {
            Role result = null;
            List<Tuple<string, object>> paramms = new List<Tuple<string, object>>();
            paramms.Add(new Tuple<string, object>("@param", id));

            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectById, paramms);
            if (dr.Read())
            {
                result = parseRole(dr);
            }
            dr.Close();

            return result;
        }

        /// <summary>
        /// Column 0 is the ID, 1 the name and 2 the description; only the description may be NULL,
        /// and becomes null here, while a NULL in the others fails its cast.
        /// </summary>
        private Role parseRole(NpgsqlDataReader dr)
        {
            Role role = new Role();

            role.ID = (int)dr[0];
            role.Name = (string)dr[1];
            role.Description = dr[2] is DBNull ? null : (string)dr[2];

            return role;
        }
    }
}
