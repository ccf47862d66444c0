using System.Xml;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Reference to a localized string of a description: the name attribute "namespace:identifier"
	/// selects the string in the string tables, and the element text is the default.
	/// </summary>
	internal class StringRef : IStringRef
	{
		private readonly string _stNamespace = string.Empty;
		private readonly string _stIdentifier = string.Empty;
		private readonly string _stDefault = string.Empty;

		internal StringRef(string stNamespace, string stIdentifier, string stDefault)
		{
			_stNamespace = stNamespace ?? string.Empty;
			_stIdentifier = stIdentifier ?? string.Empty;
			_stDefault = stDefault ?? string.Empty;
		}

		/// <summary>
		/// Reads the element the reader stands on and leaves the reader behind it.
		/// </summary>
		internal StringRef(XmlReader reader)
		{
			string stName = reader.GetAttribute("name");
			if (stName != null)
			{
				int nColon = stName.IndexOf(':');
				if (nColon >= 0)
				{
					_stNamespace = stName.Substring(0, nColon);
					_stIdentifier = stName.Substring(nColon + 1);
				}
				else
				{
					_stIdentifier = stName;
				}
			}
			if (reader.IsEmptyElement)
			{
				reader.Read();
			}
			else
			{
				_stDefault = reader.ReadElementContentAsString().Trim();
			}
		}

		public string Namespace
		{
			get { return _stNamespace; }
		}

		public string Identifier
		{
			get { return _stIdentifier; }
		}

		public string Default
		{
			get { return _stDefault; }
		}

		public override string ToString()
		{
			return _stDefault;
		}
	}

	/// <summary>
	/// Sub category of a device, read from its SubCategory element.
	/// </summary>
	internal class SubtypeCategory : ISubTypeCategory
	{
		public string SubTypeCategory { get; set; }

		public string ParentSubTypeCategory { get; set; }

		public IStringRef SubCategory { get; set; }
	}
}
