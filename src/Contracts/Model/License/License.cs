/*
 * Holds one license as read from JSON, with account and application keys, active and limit counts,
 * requirement pairs and the linked Application. Both dates are read and written through
 * DateConverter.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CYLATRO.Wawi.License.Contracts.Model
{
    public class License
    {
        public int kLicense { get; set; }

        public int kAccount { get; set; }

        public int kApplication { get; set; }

        public int nActive { get; set; }

        public int nLimited { get; set; }

        public string cAdditional { get; set; }


        public List<Requirement> oRequirements { get; set; }

        [JsonConverter(typeof(DateConverter))]
        public Nullable<DateTime> dCreated { get; set; }

        [JsonConverter(typeof(DateConverter))]
        public Nullable<DateTime> dExpires { get; set; }

        public Application oApplication { get; set; }

        /// <summary>
        /// Not serialized. True only when nActive is exactly 1 and there is either no expiry date
        /// or one later than the current local time.
        /// </summary>
        [JsonIgnore]
        public bool bValid => (nActive == 1)
            && (!dExpires.HasValue || dExpires.Value > DateTime.Now);
    }
}
