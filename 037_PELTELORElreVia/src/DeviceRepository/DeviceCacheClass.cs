/*
 * Defines XmlSerializer data classes with no behaviour. On each public field, the attribute
 * decides whether the field becomes an XML attribute, the element text or a child element. The
 * nesting of StringRefType, FileRefType, CustomType and the DeviceInfo classes gives the element
 * tree of one device's information.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

// The XML classes of the device cache entries that DeviceInfo.ExportForDeviceCache fills.
namespace PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass
{
	/// <summary>
	/// A field of this type named Name serializes as an element Name with a name attribute and
	/// Value as its text.
	/// </summary>
	public class StringRefType
	{
		[XmlAttribute]
		public string name;

		[XmlText]
		public string Value;
	}

	public class FileRefType
	{
		[XmlAttribute]
		public string name;

		[XmlText]
		public string Value;
	}

	public enum FileTypeFileref
	{
		/// <summary>
		/// The serializer writes and expects the member name itself, so "local" is the only fileref
		/// value that reads back.
		/// </summary>
		local
	}

	public class FileType
	{
		[XmlAttribute]
		public string identifier;

		[XmlAttribute]
		public FileTypeFileref fileref;

		/// <summary>
		/// Serialized as a LocalFile child element instead of under the field name Item.
		/// </summary>
		[XmlElement("LocalFile")]
		public string Item;
	}

	public class CustomType
	{
		/// <summary>
		/// Child elements are kept as raw XmlElement nodes and are not mapped to any class.
		/// </summary>
		[XmlAnyElement]
		public XmlElement[] Any;
	}

	public class DeviceCacheDescriptionDevicesStringsLanguageString
	{
		[XmlAttribute]
		public string identifier;

		[XmlText]
		public string Value;
	}

	public class DeviceCacheDescriptionDevicesDeviceDeviceInfoDefaultInstanceName
	{
		[XmlAttribute]
		public string name;

		[XmlAttribute]
		public bool fixName;

		[XmlText]
		public string Value;
	}

	public class DeviceCacheDescriptionDevicesDeviceDeviceInfoFile
	{
		[XmlAttribute]
		public string key;

		[XmlAttribute]
		public string name;

		[XmlText]
		public string Value;
	}

	public class DeviceCacheDescriptionDevicesDeviceDeviceInfoSubCategory
	{
		[XmlAttribute]
		public string TypeCategory;

		[XmlAttribute]
		public string ParentTypeCategory;

		[XmlAttribute]
		public string name;

		[XmlText]
		public string Value;
	}

	public class DeviceCacheDescriptionDevicesDeviceDeviceInfo
	{
		public StringRefType Name;
		public StringRefType Description;
		public StringRefType Vendor;
		public string OrderNumber;
		public FileRefType Image;
		public FileRefType Icon;
		public DeviceCacheDescriptionDevicesDeviceDeviceInfoDefaultInstanceName DefaultInstanceName;
		/// <summary>
		/// A bare XmlElement on an array makes each entry its own Category element directly under
		/// the info element, with no wrapping element. Family, HideCategory, AdditionalFile and
		/// SubCategory follow the same rule.
		/// </summary>
		[XmlElement]
		public int[] Category;
		[XmlElement]
		public string[] Family;
		[XmlElement]
		public string[] HideCategory;
		public CustomType Custom;
		[XmlElement("AdditionalFile")]
		public DeviceCacheDescriptionDevicesDeviceDeviceInfoFile[] AdditionalFiles;
		[XmlElement]
		public DeviceCacheDescriptionDevicesDeviceDeviceInfoSubCategory[] SubCategory;
	}
}
