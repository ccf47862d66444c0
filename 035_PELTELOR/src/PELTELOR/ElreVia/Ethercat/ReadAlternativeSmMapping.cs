/*
 * Reads the alternative sync-manager mappings from the vendor-specific part of an EtherCAT device
 * description. ReadInfoVendorSpecific scans the XML elements named exactly "TwinCAT" and passes
 * each "AlternativeSmMapping" child to ReadAlternativeMappingChilds. That method builds one
 * mapping with its Default flag and Name, then hands each "Sm" child to ReadAlternativeSm, which
 * records the sync-manager number and the PDO values parsed as hex. Both helpers add the new
 * object to its parent list before filling it, so a node without usable content still adds an
 * entry with default values.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Ethercat
{
    static class ReadAlternativeSmMapping
    {
        internal static LList<AlternativeSmMapping> ReadInfoVendorSpecific(EtherCATInfoClass.EtherCATInfoDescriptionsDevice device )
        {
            LList<AlternativeSmMapping> alternativeSmMapping = new LList<AlternativeSmMapping>();
            // Returns an empty list rather than null when the device, its Info or its
            // VendorSpecific part is missing.
            if (device?.Info?.VendorSpecific == null)
            {
                return alternativeSmMapping;
            }
            foreach (System.Xml.XmlElement vendorSpecificItem in device.Info.VendorSpecific.Any)
            {
                // The name match is ordinal, so it is case-sensitive; elements with no child nodes
                // are skipped.
                if (!string.Equals(vendorSpecificItem.Name, "TwinCAT", StringComparison.Ordinal) || vendorSpecificItem.ChildNodes.Count <= 0)
                {
                    continue;
                }
                foreach (System.Xml.XmlNode vendorSpecificNode in vendorSpecificItem.ChildNodes)
                {
                    if (string.Equals(vendorSpecificNode.Name, "AlternativeSmMapping", StringComparison.Ordinal))
                    {
                        ReadAlternativeMappingChilds(vendorSpecificNode, alternativeSmMapping);
                    }
                }
            }
            return alternativeSmMapping;
        }

        private static void ReadAlternativeMappingChilds(System.Xml.XmlNode node, LList<AlternativeSmMapping> liAlternativeMapping)
        {            
            AlternativeSmMapping alternativeMapping = new AlternativeSmMapping();
            liAlternativeMapping.Add(alternativeMapping);           
            // "1" sets Default to true through the byte parse, while bool.TryParse("1") fails and
            // leaves it; "true" or "false" are taken by the bool parse; any other value leaves
            // Default false.
            System.Xml.XmlAttribute attr = node.Attributes["Default"];
            if (attr != null)
            {
                if (byte.TryParse(attr.Value, out byte val))
                {
                    alternativeMapping.Default = val == 1;
                }
                if (bool.TryParse(attr.Value, out bool bVal))
                {
                    alternativeMapping.Default = bVal;
                }
            }
            foreach (System.Xml.XmlNode childNode in node.ChildNodes)
            {
                switch (childNode.Name)
                {
                    // If there are several Name children, the last one wins; an empty text becomes
                    // "Unnamed Mapping", and children with other names are ignored.
                    case "Name":
                        alternativeMapping.Name = childNode.InnerText;
                        if (string.IsNullOrEmpty(alternativeMapping.Name))
                        {
                            alternativeMapping.Name = "Unnamed Mapping";
                        }                        
                        break;
                    case "Sm":
                        ReadAlternativeSm(alternativeMapping, childNode);
                        break;
                }
            }                       
        }

        private static void ReadAlternativeSm(AlternativeSmMapping mapping, System.Xml.XmlNode node)
        {  
            AlternativeSmMappingSm mappingSm = new AlternativeSmMappingSm();
            mapping.SmList.Add(mappingSm);
            // A missing or non-numeric "No" attribute leaves Number at 0.
            System.Xml.XmlAttribute attr = node.Attributes["No"];
            if (attr != null)
            {
                if (uint.TryParse(attr.Value, out uint val))
                {
                    mappingSm.Number = val;
                }                
            }
            foreach (System.Xml.XmlNode childNode in node.ChildNodes)
            {
                // Only "Pdo" children whose text XMLFileHelper.GetHexValue accepts are kept, in
                // document order; the rest are skipped without error.
                if (childNode.Name != "Pdo" || !XMLFileHelper.GetHexValue(childNode.InnerText, out uint hexVal))
                {
                    continue;
                }
                mappingSm.Pdos.Add(hexVal);
            }           
        }

    }

    /// <summary>
    /// SmList is created with the object, so readers can add to it without a null check.
    /// </summary>
    class AlternativeSmMapping
    {
        internal bool Default { get; set; }
        internal string Name { get; set; }
        internal LList<AlternativeSmMappingSm> SmList = new LList<AlternativeSmMappingSm>();
        public AlternativeSmMapping() { }
    }

    /// <summary>
    /// Number is the sync-manager number from the "No" attribute, and Pdos holds the parsed hex
    /// values in document order.
    /// </summary>
    class AlternativeSmMappingSm
    {
        internal uint Number { get; set; }
        internal LList<uint> Pdos = new LList<uint>(); 
    }
}
