/*
 * JSON form of a warehouse role: numeric id, name, and a description that may be null.
 */
using Newtonsoft.Json;

namespace BoomService
{
    class WebRole
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }


    }
}
