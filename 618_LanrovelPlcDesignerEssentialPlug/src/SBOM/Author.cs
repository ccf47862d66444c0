/*
 * Plain data holders for a commit, with its uid, url and an author carrying a timestamp, name and
 * email. Strings start empty and the author object is created up front.
 */
using System;

namespace Lanrovel.PlcDesigner.Essential.Plugin.SBOM
{
    public class Commit
    {
        public string uid { get; set; } = string.Empty;
        public string url { get; set; } = string.Empty;
        public Author1 author { get; set; } = new Author1();
    }

    public class Author1
    {
        public DateTime timestamp { get; set; }
        public string name { get; set; } = string.Empty;
        public string email { get; set; } = string.Empty;
    }
}
