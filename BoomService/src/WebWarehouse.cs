/*
 * Shape of a warehouse in the web service's JSON, whose roleID field holds a nested role object.
 */
using Newtonsoft.Json;

namespace BoomService
{
    class WebWarehouse
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("roleID")]
        public WebRole WebRole { get; set; }
    }
}
