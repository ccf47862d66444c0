/*
 * Holds a reference string and the references it depends on, both starting empty rather than null.
 */
using System;

namespace Lanrovel.PlcDesigner.Essential.Plugin.SBOM
{
    public class Dependency
    {
        public string _ref { get; set; } = string.Empty;
        public string[] dependsOn { get; set; } = Array.Empty<string>();
    }

}
