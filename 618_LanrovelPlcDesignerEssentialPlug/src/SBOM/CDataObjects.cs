/*
 * Data classes whose lower-case property names map directly to JSON keys of a CycloneDX-style bill
 * of materials when serialized with Newtonsoft.Json, with Rootobject at the top. Strings default
 * to string.Empty and nested objects to new instances, so a partly filled object graph serializes
 * with empty values instead of nulls. Collections are plain arrays, mostly starting empty, so
 * adding entries means assigning a new array.
 */
using System;

namespace Lanrovel.PlcDesigner.Essential.Plugin.SBOM
{
    /// <summary>
    /// Document root. version is an int here, while every other version field in these classes is a
    /// string.
    /// </summary>
    public class Rootobject
    {
        public string bomFormat { get; set; } = string.Empty;
        public string specVersion { get; set; } = string.Empty;
        public string serialNumber { get; set; } = string.Empty;
        public int version { get; set; }
        /// <summary>
        /// Defaults to a fresh Metadata, which in turn creates a default Component, Manufacture and
        /// Supplier, so the whole metadata block exists even when unset.
        /// </summary>
        public Metadata metadata { get; set; } = new Metadata();
        public Component1[] components { get; set; } = new Component1[0];
        public Dependency[] dependencies { get; set; } = new Dependency[0];
    }
    public class Metadata
    {
        /// <summary>
        /// DateTime.MinValue is the default, so an unset timestamp still serializes as a year-one
        /// date rather than being left out.
        /// </summary>
        public DateTime timestamp { get; set; } = DateTime.MinValue;
        public Tool[] tools { get; set; } = new Tool[0];
        public Author[] authors { get; set; } = new Author[0];
        public Component component { get; set; } = new Component();
        public Manufacture manufacture { get; set; } = new Manufacture();
        public Supplier supplier { get; set; } = new Supplier();
    }

    /// <summary>
    /// Describes the metadata subject and carries a Swid tag. The entries of Rootobject.components
    /// use Component1 instead.
    /// </summary>
    public class Component
    {
        public string type { get; set; } = string.Empty;
        public string author { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string version { get; set; } = string.Empty;
        public Swid swid { get; set; } = new Swid();
    }

    /// <summary>
    /// Swid content is nested one level deeper in Text, which pairs the content with its content
    /// type and encoding.
    /// </summary>
    public class Swid
    {
        public string tagId { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string version { get; set; } = string.Empty;
        public Text text { get; set; } = new Text();
    }

    public class Text
    {
        public string contentType { get; set; } = string.Empty;
        public string encoding { get; set; } = string.Empty;
        public string content { get; set; } = string.Empty;
    }

    /// <summary>
    /// Shaped like Supplier, except that this class uses Contact while Supplier uses Contact1,
    /// which has identical fields.
    /// </summary>
    public class Manufacture
    {
        public string name { get; set; } = string.Empty;
        public string[] url { get; set; } = new string[0];
        public Contact[] contact { get; set; } = new Contact[0];
    }

    public class Contact
    {
        public string name { get; set; } = string.Empty;
        public string email { get; set; } = string.Empty;
    }

    public class Supplier
    {
        public string name { get; set; } = string.Empty;
        public string[] url { get; set; } = new string[0];
        public Contact1[] contact { get; set; } = new Contact1[0];
    }

    /// <summary>
    /// Same fields as Contact but a separate type. Changing one does not change the other.
    /// </summary>
    public class Contact1
    {
        public string name { get; set; } = string.Empty;
        public string email { get; set; } = string.Empty;
    }

    /// <summary>
    /// A tool entry can carry several hashes, each an algorithm name paired with a hash value.
    /// </summary>
    public class Tool
    {
        public string vendor { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string version { get; set; } = string.Empty;
        public Hash[] hashes { get; set; } = new Hash[0];
    }

    public class Hash
    {
        public string alg { get; set; } = string.Empty;
        public string content { get; set; } = string.Empty;
    }

    public class Author
    {
        public string name { get; set; } = string.Empty;
        public string email { get; set; } = string.Empty;
        public string phone { get; set; } = string.Empty;
    }

    /// <summary>
    /// One entry of Rootobject.components. bomref is written to JSON under exactly that name,
    /// because nothing maps it to another key.
    /// </summary>
    public class Component1
    {
        public string bomref { get; set; } = string.Empty;
        public string type { get; set; } = string.Empty;
        public string publisher { get; set; } = string.Empty;
        public string group { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string version { get; set; } = string.Empty;
        public Hash1[] hashes { get; set; } = new Hash1[0];
        public License[] licenses { get; set; } = new License[1];
        public string purl { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to a Pedigree whose ancestors and commits arrays are empty, so every component
        /// serializes a pedigree object.
        /// </summary>
        public Pedigree pedigree { get; set; } = new Pedigree();
        public string author { get; set; } = string.Empty;
    }

    public class Pedigree
    {
        public Ancestor[] ancestors { get; set; } = new Ancestor[0];
        public Commit[] commits { get; set; } = new Commit[0];
    }

    /// <summary>
    /// Carries the same identifying fields as Component1 (type, publisher, group, name, version)
    /// but has no hashes or licenses.
    /// </summary>
    public class Ancestor
    {
        public string type { get; set; } = string.Empty;
        public string publisher { get; set; } = string.Empty;
        public string group { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string version { get; set; } = string.Empty;
    }
}
