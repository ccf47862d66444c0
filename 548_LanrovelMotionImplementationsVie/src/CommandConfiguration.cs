/*
 * Reads an XML file found under Environment.RootLocation and returns a map from command name to
 * view name for one named view. It takes the first element under the Configuration root whose Name
 * attribute equals viewName. It then reads the Name and View attributes of each element inside
 * that element's CommandCollection. If there is no root, no match or no collection, the result is
 * an empty dictionary.
 */
namespace Lanrovel.Motion.Implementations.View
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using Lanrovel.Motion.Common;

    /// <summary>
    /// Command Collection Configuration
    /// </summary>
    public static class CommandConfiguration
    {
        /// <summary>
        /// Gets the command collection.
        /// </summary>
        /// <param name="viewName">Name of the view.</param>
        /// <param name="configFilePath">The configuration file path.</param>
        /// <returns>Dictionary of stored command view configurations</returns>
        public static Dictionary<string, string> GetCommandCollection(string viewName, string configFilePath)
        {
            var result = new Dictionary<string, string>();

            var doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            string filepath = Path.Combine(Environment.RootLocation, configFilePath);
            // A missing or malformed file makes Load throw, and nothing here catches it.
            doc.Load(filepath);

            XmlNode configurations = doc.SelectSingleNode("Configuration");
            if (configurations != null)
            {
                foreach (XmlNode configuration in configurations)
                {
                    // The comparison is ordinal and case-sensitive, so "Main" does not match
                    // "main".
                    if (configuration.NodeType == XmlNodeType.Element && configuration.Attributes["Name"] != null && configuration.Attributes["Name"].Value.Equals(viewName))
                    {
                        var commandCollection = configuration.SelectSingleNode("CommandCollection");
                        if (commandCollection == null)
                        {
                            // A match without a CommandCollection ends the search, and later
                            // elements with the same name are never read.
                            break;
                        }

                        foreach (XmlNode command in commandCollection.ChildNodes)
                        {
                            if (command.NodeType == XmlNodeType.Element && command.Attributes["Name"] != null && command.Attributes["View"] != null)
                            {
                                // A command name that appears twice makes Add throw an
                                // ArgumentException.
                                result.Add(command.Attributes["Name"].Value, command.Attributes["View"].Value);
                            }
                        }

                        break;
                    }
                }
            }

            return result;
        }
    }
}
