/*
 * Holds plain data classes for file types and localized description strings, and two ICollection
 * wrappers over LList that offer only Add, Count, CopyTo and enumeration. It also holds
 * LogicalDevice, which reads one XML element and collects the identifications found in its
 * MatchingLogicalDevice children. The wrappers report no synchronization and hand out the inner
 * list's SyncRoot.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class FileTypeNameSpace
	{
		public string stNameSpace = string.Empty;
		public LList<FileTypeLanguageList> languages = new LList<FileTypeLanguageList>();
	}
	internal class FileTypeLanguageList
	{
		public LList<DeviceCacheClass.FileType> filelist = new LList<DeviceCacheClass.FileType>();
		public string stLanguage = string.Empty;
	}
	internal class DescriptionDevicesStrings
	{
		public string stNamespace = string.Empty;
		public LDictionary<int,DescriptionDevicesStringsLanguage> dictLanguages = new LDictionary<int,DescriptionDevicesStringsLanguage>();
	}
	internal class DescriptionDevicesStringsLanguage
	{
		public string stLanguage = string.Empty;
		public LDictionary<int,DeviceCacheClass.DeviceCacheDescriptionDevicesStringsLanguageString> dictLanguageStrings = new LDictionary<int,DeviceCacheClass.DeviceCacheDescriptionDevicesStringsLanguageString>();
	}
	/// <summary>
	/// Wraps a list of device identifications as a non-generic ICollection. Entries are appended in
	/// order, and there is no way to remove them.
	/// </summary>
	public class MatchingLogicalDeviceList : ICollection
	{
		private readonly LList<IDeviceIdentification> _alMatchingDevice = new LList<IDeviceIdentification>();

		public void Add(IDeviceIdentification devId)
		{
			_alMatchingDevice.Add(devId);
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return _alMatchingDevice.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			((System.Collections.ICollection)_alMatchingDevice).CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return ((System.Collections.ICollection)_alMatchingDevice).SyncRoot; }
		}

		public IEnumerator GetEnumerator()
		{
			return _alMatchingDevice.GetEnumerator();
		}
	}
	public class LogicalDeviceList : ICollection
	{
		private readonly LList<LogicalDevice> _alLogicalDevice = new LList<LogicalDevice>();

		public void Add(LogicalDevice logDev)
		{
			_alLogicalDevice.Add(logDev);
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return _alLogicalDevice.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			((System.Collections.ICollection)_alLogicalDevice).CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return ((System.Collections.ICollection)_alLogicalDevice).SyncRoot; }
		}

		public IEnumerator GetEnumerator()
		{
			return _alLogicalDevice.GetEnumerator();
		}
	}
	public class LogicalDevice
	{
		private readonly MatchingLogicalDeviceList _alMatchingDevices = new MatchingLogicalDeviceList();

		/// <summary>
		/// Expects the reader on the element's start tag. It leaves the reader after the element's
		/// end tag, or after the element itself when it is empty.
		/// </summary>
		public LogicalDevice(System.Xml.XmlReader reader)
		{
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				// The loop also stops at end of input (NodeType None), so truncated input ends
				// parsing instead of looping forever.
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.Name == "MatchingLogicalDevice")
						{
							// The reader is not advanced here, so MatchingLogicalDevice must
							// consume the child element, or the loop sees it again. A null
							// identification is dropped.
							DeviceIdentification matchingDevice = new MatchingLogicalDevice(reader).DeviceIdentification;
							if (matchingDevice != null)
							{
								_alMatchingDevices.Add(matchingDevice);
							}
						}
						else
						{
							reader.Skip();
						}
					}
					else
					{
						// Text, comments and whitespace between children are skipped one node at a
						// time.
						reader.Skip();
					}
				}
			}
			reader.Read();
		}


		public MatchingLogicalDeviceList MatchingDevices
		{
			get { return _alMatchingDevices; }
		}
	}
}
