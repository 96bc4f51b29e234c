/*
 * JSON form of a move; the actionID, itemCode and userID keys each carry a full nested object
 * rather than a key.
 */
using Newtonsoft.Json;

namespace BoomService
{
    class WebMoves
    {
        [JsonProperty("actionID")]
        public WebAction ActionID { get; set; }

        /// <summary>
        /// Text that Parsers.ParseTime reads back.
        /// </summary>
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("itemCode")]
        public WebItem ItemCode { get; set; }

        [JsonProperty("userID")]
        public WebUser UserID { get; set; }
    }
}
