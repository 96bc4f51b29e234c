/*
 * JSON form of an action; despite their key names, destinationID and sourceID carry whole
 * warehouse objects rather than ids.
 */
using Newtonsoft.Json;

namespace BoomService
{
    class WebAction
    {
        [JsonProperty("destinationID")]
        public WebWarehouse DestinationID { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("sourceID")]
        public WebWarehouse SourceID { get; set; }
    }
}
