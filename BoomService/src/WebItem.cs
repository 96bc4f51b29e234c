/*
 * JSON form of a stored item, with warehouse, explosive and parent nested as whole objects.
 */
using Newtonsoft.Json;

namespace BoomService
{
    class WebItem
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("exlosiveID")]
        public WebExpExlosive WebExpExlosive { get; set; }

        /// <summary>
        /// Kept as text; Parsers.ParseTime converts it back to a DateTime.
        /// </summary>
        [JsonProperty("inserted")]
        public string Inserted { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        [JsonProperty("warehouseID")]
        public WebWarehouse WebWarehouse { get; set; }

        [JsonProperty("parentCode")]
        public WebItem ParentCode{ get; set; }
    }
}
