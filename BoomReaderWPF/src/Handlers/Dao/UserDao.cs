/*
 * Looks up a user by name and password through a parameterised query on the shared connection.
 */
using System;
using System.Collections.Generic;
using Npgsql;

namespace BoomReaderWPF.Handlers.Dao
{
    internal class UserDao
    {
        private DatabaseMaster _dtbMaster;
        private readonly string selectByLogin = "SELECT * FROM \"Users\" WHERE \"Username\" = @param AND \"Password\" = @param2";

        public UserDao()
        {
            _dtbMaster = DatabaseMaster.getInstance();
        }

        /// <summary>
        /// Returns the user with this name and password, or null when there is none.
        /// </summary>
        public User getByLogin(string username, string password)
        {
            User user = null;
            List<Tuple<string, object>> parameters = new List<Tuple<string, object>>();
            parameters.Add(new Tuple<string, object>("@param", username));
            parameters.Add(new Tuple<string, object>("@param2", password));
            NpgsqlDataReader reader = _dtbMaster.getDataReader(selectByLogin, parameters);
            if (reader.Read())
            {
                user = new User();
                // Only the first column is read, cast to int, so it must hold the id, as it does
                // in the Users rows put in by the tests.
                user.Id = (int)reader[0];
            }
            // Closing the reader frees the shared connection for the next command.
            reader.Close();
            return user;
        }
    }
}
