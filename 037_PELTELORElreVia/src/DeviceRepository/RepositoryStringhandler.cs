/*
 * Reads a string reference element of a repository file and keeps only its interned identifier
 * attribute; the reader-based constructor also advances the reader.
 */
using PELTELOR.ElreVia.Core;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// Stringhandler: reads the reference to an external file node of a devicerepository file
    /// </summary>
    //##ModelId=405E91F50092
    internal class RepositoryStringHandler
    {
        readonly private string _stIdentifier;

        //##ModelId=405E91F500A1
        public RepositoryStringHandler(System.Xml.XmlElement node, LocalizedFileTable fileTable)
        {
            // XmlElement.GetAttribute returns an empty string for a missing identifier, which is
            // then interned and kept.
            _stIdentifier = string.Intern(node.GetAttribute("identifier"));
        }

        //##ModelId=405E91F500A7
        public RepositoryStringHandler(System.Xml.XmlReader reader, LocalizedFileTable fileTable)
        {
            // XmlReader.GetAttribute returns null for a missing identifier, and string.Intern then
            // throws ArgumentNullException. The loop calls Skip from the current node until an end
            // tag or the end of input, and the final Read moves past that end tag.
            _stIdentifier = string.Intern(reader.GetAttribute("identifier"));

            while ((reader.NodeType != XmlNodeType.EndElement) && (reader.NodeType != XmlNodeType.None))
            {
                reader.Skip();
            }

            reader.Read();
        }

        //##ModelId=42E037F201B3
        public string Identifier
        {
            get
            {
                return _stIdentifier;
            }
        }
    }
}
