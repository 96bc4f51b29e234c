/*
 * JSON form of an explosive with its manufacturer nested inside.
 */
using System;
using Newtonsoft.Json;

namespace BoomService
{
    class WebExpExlosive
    {
        [JsonProperty("demountable")]
        public Boolean Demountable { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// The manufactureID key carries a full WebManufacture object, not a bare id.
        /// </summary>
        [JsonProperty("manufactureID")]
        public WebManufacture WebManufacture { get; set; }

        [JsonProperty("name")]
        public String Name { get; set; }
    }
}
