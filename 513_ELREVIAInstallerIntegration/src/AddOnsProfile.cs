/*
 * Describes a list of add-ons for JSON with Newtonsoft.Json, where each version is stored as a
 * string under the JSON name "Version" and read back through a System.Version wrapper.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ELREVIA.InstallerIntegration
{
    public class AddOnsProfile
    {
        public class AddOn
        {
            [JsonIgnore]
            public System.Version Version
            {
                // Parses on every read, so a null or malformed stored string throws here.
                get => System.Version.Parse(this._Version);
                set => this._Version = (value != null) ? value.ToString() : null;
            }
            public string Name { get; set; }
            public System.Guid Id { get; set; }
            [JsonProperty("Version")]
            public string _Version { get; set; }
        }

        public List<AddOn> AddOns { get; set; }
    }
}
