using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
    /// <summary>
    /// The manufacturer table of the fieldbus organisation (Man_ID_Table.xml): each manufacturer with its vendor ID
    /// and its name and address texts, as the scan menu and the I&amp;M form read them. Written from those callers.
    /// </summary>
    [XmlRoot("Man_ID_Table")]
    public class Man_ID_Table
    {
        [XmlElement("Manufacturer")]
        public List<ManufacturerT> Manufacturer = new List<ManufacturerT>();

        internal static Man_ID_Table Load(Stream stream)
        {
            return (Man_ID_Table)new XmlSerializer(typeof(Man_ID_Table)).Deserialize(stream);
        }
    }

    public class ManufacturerT
    {
        [XmlAttribute("ID")]
        public ushort ID;

        public ManufacturerInfoT ManufacturerInfo;
    }

    public class ManufacturerInfoT
    {
        [XmlElement("ManufacturerName")]
        public List<ManufacturerTextT> ManufacturerName = new List<ManufacturerTextT>();

        [XmlElement("ManufacturerAddress")]
        public List<ManufacturerTextT> ManufacturerAddress = new List<ManufacturerTextT>();

        [XmlElement("ManufacturerURL")]
        public string ManufacturerURL;
    }

    public class ManufacturerTextT
    {
        [XmlElement("Text")]
        public List<string> Text = new List<string>();
    }

    /// <summary>What the I&amp;M form shows of a device's manufacturer: its vendor ID, name, address and web page.</summary>
    internal class ManufacturerDesc
    {
        internal ushort VendorID;
        internal string Name = string.Empty;
        internal string Address = string.Empty;
        internal string URL = string.Empty;
    }

    /// <summary>Looks manufacturers up in the table by their vendor ID.</summary>
    internal class ManufacturerID
    {
        private readonly Man_ID_Table table;

        internal ManufacturerID(Man_ID_Table table)
        {
            this.table = table;
        }

        internal ManufacturerT FindManufacturer(int vendorId)
        {
            return table.Manufacturer.Find(m => m.ID == vendorId);
        }

        /// <summary>The manufacturer of the device that sent this I&amp;M0 record (its vendor ID); only the ID where the table lacks it.</summary>
        internal ManufacturerDesc GetDesc(IM0 im0)
        {
            ManufacturerDesc desc = new ManufacturerDesc();
            desc.VendorID = (ushort)((im0.VendorIDHigh << 8) | im0.VendorIDLow);
            ManufacturerT man = FindManufacturer(desc.VendorID);
            if (man != null && man.ManufacturerInfo != null)
            {
                desc.Name = JoinFirst(man.ManufacturerInfo.ManufacturerName);
                desc.Address = string.Join(Environment.NewLine, man.ManufacturerInfo.ManufacturerAddress.ConvertAll(JoinFirst));
                desc.URL = man.ManufacturerInfo.ManufacturerURL ?? string.Empty;
            }
            return desc;
        }

        private static string JoinFirst(ManufacturerTextT text)
        {
            return text != null ? string.Join(" ", text.Text) : string.Empty;
        }

        private static string JoinFirst(List<ManufacturerTextT> texts)
        {
            return texts != null && texts.Count > 0 ? JoinFirst(texts[0]) : string.Empty;
        }
    }
}
