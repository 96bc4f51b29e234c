/*
 * JSON form of a user, filled by Parsers from the Users table with all of its columns.
 */
using Newtonsoft.Json;

namespace BoomService
{
    class WebUser
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// An integer, matching the int that UserDao narrows the stored telephone to.
        /// </summary>
        [JsonProperty("telephone")]
        public int Telephone { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }      
    }
}
