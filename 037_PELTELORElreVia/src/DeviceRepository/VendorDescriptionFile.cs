/*
 * Parses a vendor description XML document into a VendorDescription. LoadVendorDescription finds
 * the VendorDescription root, and ReadVendorDescription fills one LocalizedStringTable from
 * Strings elements. It then builds a VendorDescription from the Vendor element, which builds
 * VendorInfo and DeviceFamilies in turn, and DeviceFamily builds its sub-families recursively. The
 * constructors of VendorDescription, VendorInfo, DeviceFamilies and DeviceFamily expect the reader
 * on their element's start tag and leave it just past the matching end tag, and the parents' loops
 * rely on that to move on. Names and other texts are kept as StringRef and resolved through the
 * shared table only when a property is read.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Xml;
using System.Diagnostics;
using System.IO;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

#pragma warning disable 1591

namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class VendorDescription : IVendorDescription
	{
		readonly string _stVersion;
		/// <summary>
		/// -1 marks a VendorId that has not been read yet. The constructor rejects it unless the
		/// element is empty.
		/// </summary>
		readonly int _nVendorId = -1;
		readonly VendorInfo _vendorInfo;
		/// <summary>
		/// Stays null when no DeviceFamilies element is present; FindFamily accepts that.
		/// </summary>
		readonly IDeviceFamily[] _families;

		/// <summary>
		/// An empty Vendor element skips both parsing and the checks. It leaves VendorId -1 and the
		/// other fields null without throwing.
		/// </summary>
		internal VendorDescription(LocalizedStringTable stringTable, XmlReader reader)
		{
			Debug.Assert(reader.NodeType == XmlNodeType.Element);

			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case ("VendorId"):
							{
								// ReadElementString already moves the reader past this element, so
								// the loop continues without another Read. A non-numeric value
								// makes int.Parse throw.
								string stVendorId = reader.ReadElementString().Trim();
								_nVendorId = int.Parse(stVendorId);
								continue;
							}
							case ("Version"):
							{
								_stVersion = reader.ReadElementString().Trim();
								continue;
							}
							case ("VendorInfo"):
							{
								_vendorInfo = new VendorInfo(stringTable, reader);
								continue;
							}
							case ("DeviceFamilies"):
							{
								// Families receive the VendorId as read so far. If DeviceFamilies
								// comes before VendorId, their sub-families' parent strings start
								// with -1.
								DeviceFamilies families = new DeviceFamilies(stringTable, _nVendorId, reader);
								_families = families.GetFamilies();
								continue;
							}
							default:
							{
								//unknown Element
								reader.Skip();
								continue;
							}
						}
					}
					else
					{
						reader.Skip();
					}
				}

				// A missing VendorId, Version or VendorInfo throws XmlException; DeviceFamilies is
				// optional.
				if (_nVendorId < 0)
				{
					throw new XmlException("Missing or invalid <VendorId>");
				}
				if (_stVersion == null)
				{
					throw new XmlException("Missing or invalid <Version>");
				}
				if (_vendorInfo == null)
				{
					throw new XmlException("Missing or invalid <VendorInfo>");
				}
			}
			// Moves past the end tag, or past the element itself when it is empty.
			reader.Read();
		}

		#region IVendorDescription Members
		public int VendorId
		{
			get
			{
				return this._nVendorId;
			}
		}
		public IDeviceFamily GetFamily(int nFamilyId)
		{
			return FindFamily(_families, nFamilyId);
		}

		/// <summary>
		/// Searches depth first: a family is checked, then its own sub-families, before the next
		/// sibling. With top-level families 1 (holding sub-family 3) and 3, searching for 3 returns
		/// the sub-family of 1.
		/// </summary>
		static IDeviceFamily FindFamily(IDeviceFamily[] families, int nFamilyId)
		{
			if (families == null)
				return null;
			foreach (IDeviceFamily f in families)
			{
				if (f.Family == nFamilyId)
					return f;
				IDeviceFamily sub = FindFamily(f.SubFamilies, nFamilyId);
				if (sub != null)
					return sub;
			}
			return null;
		}

		public IDeviceFamily[] Families
		{
			get { return _families; }
		}

		public string Version
		{
			get { return _stVersion; }
		}

		public IVendorInfo VendorInfo
		{
			get { return _vendorInfo; }
		}

		#endregion
	}

	internal class VendorInfo : IVendorInfo
	{
		readonly StringRef _name;
		readonly StringRef[] _addresses;
		readonly StringRef[] _phones;
		readonly StringRef[] _faxes;
		readonly StringRef[] _mailAddresses;
		readonly StringRef[] _webAddresses;
		readonly LocalizedStringTable _strings;

		/// <summary>
		/// Requires a non-empty element. A null stringTable throws ArgumentNullException before the
		/// reader moves.
		/// </summary>
		internal VendorInfo(LocalizedStringTable stringTable, XmlReader reader)
		{
			Debug.Assert(reader.NodeType == XmlNodeType.Element);
			Debug.Assert(!reader.IsEmptyElement);

			if (stringTable == null)
			{
				throw new ArgumentNullException("stringTable");
			}
			_strings = stringTable;

			LList<StringRef> lAddresses = new LList<StringRef>();
			LList<StringRef> lPhones = new LList<StringRef>();
			LList<StringRef> lFaxes = new LList<StringRef>();
			LList<StringRef> lMailAddresses = new LList<StringRef>();
			LList<StringRef> lWebAddresses = new LList<StringRef>();

			reader.Read();
			// Each case ends with break, so every StringRef constructor must advance the reader
			// past its element, or the loop reads it again.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case ("Name"):
							{
								_name = new StringRef(reader);
								break;
							}
						case ("Address"):
							{
								lAddresses.Add(new StringRef(reader));
								break;
							}
						case ("Phone"):
							{
								lPhones.Add(new StringRef(reader));
								break;
							}
						case ("Fax"):
							{
								lFaxes.Add(new StringRef(reader));
								break;
							}
						case ("MailAddress"):
							{
								lMailAddresses.Add(new StringRef(reader));
								break;
							}
						case ("WebAddress"):
							{
								lWebAddresses.Add(new StringRef(reader));
								break;
							}
						default:
							{
								//unknown element
								reader.Skip();
								break;
							}
					}
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();

			// Name is required. All other entries may repeat or be absent; when absent they give
			// empty arrays.
			if (_name == null)
			{
				throw new XmlException("Missing or invalid <Name>");
			}

			_addresses = new StringRef[lAddresses.Count];
			lAddresses.CopyTo(_addresses);

			_phones = new StringRef[lPhones.Count];
			lPhones.CopyTo(_phones);

			_faxes = new StringRef[lFaxes.Count];
			lFaxes.CopyTo(_faxes);

			_mailAddresses = new StringRef[lMailAddresses.Count];
			lMailAddresses.CopyTo(_mailAddresses);

			_webAddresses = new StringRef[lWebAddresses.Count];
			lWebAddresses.CopyTo(_webAddresses);
		}

		#region IVendorInfo Members

		/// <summary>
		/// Each getter builds a new array on every call, resolving every StringRef through the
		/// string table and keeping document order.
		/// </summary>
		public string[] MailAddresses
		{
			get
			{
				string[] arr = new string[_mailAddresses.Length];
				int i = 0;
				foreach (StringRef st in _mailAddresses)
				{
					arr[i++] = _strings.GetString(st);
				}
				return arr;
			}
		}

		public string[] Phones
		{
			get
			{
				string[] arr = new string[_phones.Length];
				int i = 0;
				foreach (StringRef st in _phones)
				{
					arr[i++] = _strings.GetString(st);
				}
				return arr;
			}
		}

		public string[] Faxes
		{
			get
			{
				string[] arr = new string[_faxes.Length];
				int i = 0;
				foreach (StringRef st in _faxes)
				{
					arr[i++] = _strings.GetString(st);
				}
				return arr;
			}
		}

		public string[] WebAddresses
		{
			get
			{
				string[] arr = new string[_webAddresses.Length];
				int i = 0;
				foreach (StringRef st in _webAddresses)
				{
					arr[i++] = _strings.GetString(st);
				}
				return arr;
			}
		}

		public string Name
		{
			get { return _strings.GetString(_name); }
		}

		public string[] Addresses
		{
			get
			{
				string[] arr = new string[_addresses.Length];
				int i = 0;
				foreach (StringRef st in _addresses)
				{
					arr[i++] = _strings.GetString(st);
				}
				return arr;
			}
		}

		#endregion
	}

	internal class DeviceFamilies
	{
		readonly LList<DeviceFamily> _families = new LList<DeviceFamily>();

		/// <summary>
		/// Top-level families get a null parent string. Elements other than DeviceFamily are
		/// skipped.
		/// </summary>
		internal DeviceFamilies(LocalizedStringTable stringTable, int nVendorId, XmlReader reader)
		{
			Debug.Assert(reader.NodeType == XmlNodeType.Element);
			Debug.Assert(!reader.IsEmptyElement);

			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{

				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case ("DeviceFamily"):
						{
							_families.Add(new DeviceFamily(stringTable, nVendorId, null, reader));
							break;
						}
						default:
						{
							//unknown element
							reader.Skip();
							break;
						}
					}
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();
		}

		#region IDeviceFamilies Members

		/// <summary>
		/// Returns a new array on every call. The DeviceFamily[] is returned as IDeviceFamily[]
		/// through array covariance.
		/// </summary>
		public IDeviceFamily[] GetFamilies()
		{
			DeviceFamily[] devFam = new DeviceFamily[_families.Count];
			_families.CopyTo(devFam);
			IDeviceFamily[] arr = devFam;
			return arr;
		}

		#endregion
	}

	internal class DeviceFamily : IDeviceFamily
	{
		/// <summary>
		/// Stays -1 until Id is read. The current value also goes into the parent string of
		/// sub-families parsed before Id.
		/// </summary>
		readonly int _nFamily = -1;
		readonly string _stParentFamily;
		readonly StringRef _name;
		readonly StringRef _description;
		readonly DeviceFamily[] _subFamilies;
		readonly LocalizedStringTable _strings;

		internal DeviceFamily(LocalizedStringTable stringTable, int nVendorId, string stParentFamily, XmlReader reader)
		{
			Debug.Assert(reader.NodeType == XmlNodeType.Element);
			Debug.Assert(!reader.IsEmptyElement);

			if (stringTable == null)
			{
				throw new ArgumentNullException("stringTable");
			}
			_strings = stringTable;

			_stParentFamily = stParentFamily;
			LList<DeviceFamily> lSubFamilies = new LList<DeviceFamily>();

			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case ("Id"):
							{
								string stFamily = reader.ReadElementString().Trim();
								_nFamily = int.Parse(stFamily);
								break;
							}
						case ("Name"):
							{
								_name = new StringRef(reader);
								break;
							}
						case ("Description"):
							{
								_description = new StringRef(reader);
								break;
							}
						case ("DeviceFamily"):
							{
								// The parent string joins the vendor id and this family's id with
								// a colon, so vendor 5 and family 2 give 5:2. The family id is
								// only what has been read so far, so an Id placed after this child
								// yields 5:-1.
								DeviceFamily sf = new DeviceFamily(stringTable, nVendorId, string.Format("{0}:{1}", nVendorId, _nFamily), reader);
								lSubFamilies.Add(sf);
								break;
							}
						default:
							{
								//unknown Element
								reader.Skip();
								break;
							}
					}
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();

			// Id must be present and non-negative, and Name must be present. Description and
			// sub-families are optional.
			if (_nFamily < 0)
			{
				throw new XmlException("Invalid or missing <Id>");
			}
			if (_name == null)
			{
				throw new XmlException("Invalid or missing <Name>");
			}

			_subFamilies = new DeviceFamily[lSubFamilies.Count];
			lSubFamilies.CopyTo(_subFamilies);
		}

		#region IDeviceFamily Members

		public string ParentFamily
		{
			get { return _stParentFamily; }
		}

		public int Family
		{
			get { return _nFamily; }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return null; }
		}

		public string Description
		{
			get
			{
				// A missing Description gives an empty string rather than null.
				if (_description == null)
				{
					return string.Empty;
				}
				else
				{
					return _strings.GetString(_description);
				}
			}
		}

		public IDeviceFamily[] SubFamilies
		{
			get
			{
				// Returns the stored array itself, not a copy as DeviceFamilies.GetFamilies does.
				IDeviceFamily[] iDeviceFamilies = _subFamilies;
				return iDeviceFamilies;
			}
		}

		public string Name
		{
			get { return _strings.GetString(_name); }
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return null; }
		}
		#endregion
	}

	internal static class VendorDescriptionFile
	{
		/// <summary>
		/// Load a vendor description from a stream
		/// </summary>
		/// <param name="stream">The description stream</param>
		/// <returns>An instance of <see cref="VendorDescription"/></returns>
		internal static VendorDescription LoadVendorDescription(Stream stream)
		{
			return ReadVendorDescription(GetXmlVendorDescription(stream));
		}

		/// <summary>
		/// The finally closes the stream after the description has been built, and also when
		/// parsing throws.
		/// </summary>
		internal static VendorDescription LoadVendorDescription(string stPath)
		{
			Stream stream = null;

			try
			{
				stream = FileSystemRepository.OpenRead(stPath);
				return LoadVendorDescription(stream);
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
		}

		internal static XmlReader GetXmlVendorDescription(Stream stream)
		{
			XmlTextReader reader0 = new XmlTextReader(stream);
			// With no resolver, external resources the document refers to, such as an external
			// DTD, are not fetched.
			reader0.XmlResolver = null;
			while (reader0.Read())
			{
				if (reader0.NodeType == XmlNodeType.Element)
				{
					// Skip drops a non-matching element together with its whole subtree, so
					// VendorDescription is found only as the document element.
					if (reader0.Name.Equals("VendorDescription"))
					{
						// The subtree reader is advanced once so that it stands on the
						// VendorDescription start tag, which ReadVendorDescription asserts.
						XmlReader reader = reader0.ReadSubtree();
						reader.Read();
						return reader;
					}
					else
					{
						reader0.Skip();
					}
				}
			}

			//VendorDescription first element not found
			throw new XmlException("Invalid vendor description: Node 'VendorDescription' not found.");
		}

		private static VendorDescription ReadVendorDescription(XmlReader reader)
		{
			VendorDescription vendorDescription = null;

			LocalizedStringTable stringTable = new LocalizedStringTable();

			//The current element is 'VendorDescription'
			Debug.Assert(reader.IsStartElement());
			string nodeName = reader.Name;
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case ("Strings"):
						{
							// A subtree reader keeps AddStringTable from reading past the Strings
							// element. reader.Skip then steps the outer reader past that element.
							XmlReader subtreeReader = reader.ReadSubtree();
							subtreeReader.Read();
							stringTable.AddStringTable(subtreeReader, false);
							reader.Skip();
							break;
						}
						case ("Vendor"):
						{
							// A later Vendor element replaces an earlier one, while several
							// Strings elements all add to the same table.
							vendorDescription = new VendorDescription(stringTable, reader);
							break;
						}
						default:
						{
							//unknown Element, that's ok, because the format is compatible.
							reader.Skip();
							break;
						}
					}
				}
				else
				{
					reader.Skip();
				}
			}
			Debug.Assert(reader.Name.Equals(nodeName)); //close element

			reader.Read();

			// A description without a Vendor element is rejected.
			if (vendorDescription == null)
			{
				throw new XmlException("Missing node <Vendor>");
			}
			return vendorDescription;
		}
	}
}
