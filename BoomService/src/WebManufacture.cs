/*
 * Shape of a manufacturer in the web service's JSON, mapped from lowercase field names.
 */
using Newtonsoft.Json;

namespace BoomService
{
    class WebManufacture
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("psn")]
        public string Psn { get; set; }
    }
}
