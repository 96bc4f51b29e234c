/*
 * Reads rows of the Users table into User objects through the DatabaseMaster obtained at
 * construction.
 */
using Npgsql;
using System;
using System.Collections.Generic;

namespace BoomService
{
    class UserDao
    {
        private DatabaseMaster _dtbMaster;
        private readonly string selectAll = "SELECT * FROM \"Users\"";
        private readonly string selectById = "SELECT * FROM \"Users\" WHERE \"ID\" = @param";

        public UserDao()
        {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        /// <summary>
        /// Reads rows in the order the query returns them until the reader is exhausted, then
        /// closes it.
        /// </summary>
        public List<User> getAllUsers()
        {
            List<User> result = new List<User>();
            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectAll);

            while (dr.Read())
            {
                result.Add(parseUser(dr));
            }

            dr.Close();

            return result;
        }

        public User getByID(int id)
        {
            User result = null;
            List<Tuple<string, object>> paramms = new List<Tuple<string, object>>();
            paramms.Add(new Tuple<string, object>("@param", id));

            NpgsqlDataReader dr = _dtbMaster.getDataReader(selectById, paramms);
            if (dr.Read())
            {
                result = parseUser(dr);
            }
            dr.Close();

            return result;
        }

        /// <summary>
        /// Columns are taken by position: ID, username, password, email, name, telephone. No column
        /// is checked for NULL, so a NULL in any of them fails its cast.
        /// </summary>
        private User parseUser(NpgsqlDataReader dr)
        {
            User user = new User();

            user.Id = (int)dr[0];
            user.Username = (string)dr[1];
            user.Password = (string)dr[2];
            user.Email = (string)dr[3];
            user.Name = (string)dr[4];
            // The telephone column is read as decimal and narrowed to int; any fraction is
            // truncated and a value beyond int range throws OverflowException.
            user.Telephone = (int)(decimal)dr[5];

            return user;
        }
    }
}
