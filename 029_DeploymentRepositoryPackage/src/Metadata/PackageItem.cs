/*
 * Defines the kinds of item a package component can contain, and a converter for
 * VisualizationStyle and VisualizationExtensions that writes each as an object holding only a
 * "Type" property. File and Folder are built from an XML manifest element. Their target folder is
 * either taken literally or resolved through a "$"-prefixed reference to a
 * TargetDirectoryDefinition elsewhere in the same XML document.
 */
using Newtonsoft.Json;
using System;
using System.Xml;

namespace Deployment.Repository.Package.Metadata
{
    public class PackageItemConverter : JsonConverter<PackageItem>
    {
        public override void WriteJson(JsonWriter writer, PackageItem value, JsonSerializer serializer)
        {
            if (value is VisualizationStyle)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("Type");
                writer.WriteValue("VisualizationStyle");
                writer.WriteEndObject();
            }
            else if (value is VisualizationExtensions)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("Type");
                writer.WriteValue("VisualizationExtensions");
                writer.WriteEndObject();
            }
        }
        public override PackageItem ReadJson(JsonReader reader, Type objectType, PackageItem existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.StartObject)
                throw new JsonSerializationException("Expected object start");

            PackageItem packageItem = null;
            // The property name is matched ignoring case; the value is matched exactly by the
            // switch.
            var type = JsonConverterHelper.ReadProperty<string>(reader, "type", JsonToken.String);

            switch (type)
            {
                case "VisualizationStyle":
                    packageItem = new VisualizationStyle();
                    break;
                case "VisualizationExtensions":
                    packageItem = new VisualizationExtensions();
                    break;
                default:
                    // Every other Type value is rejected, so only the two visualization kinds can
                    // be read back.
                    throw new JsonSerializationException("Unknown package dependency");
            }

            // The object may hold only "Type"; any further property fails the end check.
            reader.Read();
            if (reader.TokenType != JsonToken.EndObject)
                throw new JsonSerializationException("Expected object end");

            return packageItem;
        }
    }

    public abstract class PackageItem
    {
        protected PackageItem()
        {
        }
    }

    public class VisualizationStyle : PackageItem
    {

    }

    public class VisualizationExtensions : PackageItem
    {

    }

    public class PlugIn : PackageItem
    {

    }

    public abstract class FileSystemItem : PackageItem
    {
        /// <summary>
        /// Set only in the constructor. It stays null when there is no TargetFolder child, or when
        /// a referenced definition has no DefaultValue.
        /// </summary>
        public string? TargetFolder { get;  }

        protected FileSystemItem(XmlElement fileSystemElement)
        {
            // A relative path, so only a direct TargetFolder child of this element counts.
            XmlNode targetFolderNode = fileSystemElement.SelectSingleNode("./TargetFolder");
            if (targetFolderNode != null)
            {
                string? targetFolder;
                // A leading "$" marks a reference. For example, "$3" takes the id "3" and looks
                // for a TargetDirectoryDefinition whose Id child equals 3.
                if (!string.IsNullOrEmpty(targetFolderNode.InnerText)
                    && targetFolderNode.InnerText.StartsWith('$'))
                {
                    string targetDirectoryDefinitionId = targetFolderNode.InnerText.Substring(1);
                    // The absolute path searches from the owning document's root, so the element
                    // must belong to a document whose root is Package. The id text goes into the
                    // predicate as written.
                    XmlNode targetDirectoryDefinitionNode = fileSystemElement.SelectSingleNode(
                        $"/Package/TargetDirectoryDefinitions/TargetDirectoryDefinition[Id={targetDirectoryDefinitionId}]");
                    if (targetDirectoryDefinitionNode != null)
                    {
                        targetFolder = targetDirectoryDefinitionNode
                            .SelectSingleNode("./DefaultValue")
                            ?.InnerText;
                    }
                    else
                    {
                        // A reference that matches no definition aborts construction.
                        throw new FormatException("Could not find TargetDirectoryDefinition in manifest");
                    }
                }
                else
                {
                    // Text without the "$" prefix, including empty text, is used as is.
                    targetFolder = targetFolderNode.InnerText;
                }
                TargetFolder = targetFolder;
            }
        }
    }

    public class File : FileSystemItem
    {
        public File(XmlElement fileElement) : base(fileElement)
        {
        }
    }

    public class Folder : FileSystemItem
    {
        public Folder(XmlElement folderElement) : base(folderElement)
        {
        }
    }

    public class ExternalCall : PackageItem
    {
    }
}
