// Stand-in for Microsoft.Practices.Unity.Configuration's section: reads the <unity> section's
// <container name="..."> elements and their <register type="..." mapTo="..." name="..."/> lines
// (assembly-qualified type names) and applies them to a container.
using System;
using System.Configuration;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Practices.Unity.Configuration
{
    public class UnityConfigurationSection : ConfigurationSection
    {
        private XElement section;

        protected override void DeserializeSection(XmlReader reader)
        {
            reader.MoveToContent();
            section = XElement.Load(reader.ReadSubtree());
        }

        public void Configure(IUnityContainer container)
        {
            Configure(container, string.Empty);
        }

        public void Configure(IUnityContainer container, string containerName)
        {
            var element = section.Elements("container").FirstOrDefault(c => ((string)c.Attribute("name") ?? string.Empty) == containerName)
                ?? throw new ArgumentException("No container named \"" + containerName + "\" in the unity section.", nameof(containerName));
            // Only type, mapTo and name are read, ignoring the alias, namespace, assembly,
            // lifetime and injection elements that Unity's own section applies.
            foreach (var register in element.Elements("register"))
            {
                var from = Type.GetType((string)register.Attribute("type"), true);
                var to = register.Attribute("mapTo") == null ? from : Type.GetType((string)register.Attribute("mapTo"), true);
                container.RegisterType(from, to, (string)register.Attribute("name"));
            }
        }
    }
}
