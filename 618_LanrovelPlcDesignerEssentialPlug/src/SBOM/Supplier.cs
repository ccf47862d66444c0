/*
 * Describes a supplier by name, a list of urls and a list of contacts, each contact with a name,
 * email and phone. Arrays start as empty arrays and strings as empty strings, so none of them
 * begins as null.
 */
using System;

namespace Lanrovel.PlcDesigner.Essential.Plugin.SBOM
{
    public class Supplier1
    {
        public string name { get; set; } = string.Empty;
        public string[] url { get; set; } = Array.Empty<string>();
        public Contact2[] contact { get; set; } = Array.Empty<Contact2>();
    }

    public class Contact2
    {
        public string name { get; set; } = string.Empty;
        public string email { get; set; } = string.Empty;
        public string phone { get; set; } = string.Empty;
    }
}
