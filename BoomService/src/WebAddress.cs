/*
 * JSON form of an address with city, street and zip code as strings and an integer id.
 */
using Newtonsoft.Json;

namespace BoomService
{
    class WebAddress
    {
        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("street")]
        public string Street { get; set; }

        [JsonProperty("zipcode")]
        public string Zipcode { get; set; }
    }
}
