using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.Xml;

namespace _3S.ElreVia.TargetSettings
{
	/// <summary>
	/// Groups all target settings type classes.
	/// </summary>
	public abstract class TargetSettingsType
	{
		/// <summary>
		/// Kind Of TargetSettings Type, 
		/// </summary>
		protected KindOfTSType _kindof;
		/// <summary>
		/// Name of TargetSetting type.
		/// </summary>
		protected string _stName = string.Empty;

		/// <summary>
		/// Constructor for TargetSettignSType
		/// </summary>
		/// <param name="kindof">Kind of type</param>
		/// <param name="stName">Name of the type</param>
		public TargetSettingsType(KindOfTSType kindof, string stName)
		{
			_kindof = kindof;
			_stName = stName;
		}

		/// <summary>
		/// Kind of the variable type.
		/// </summary>
		public KindOfTSType KindOf
		{
			get
			{
				return _kindof;
			}
		}

		/// <summary>
		/// Name.
		/// </summary>
		public string Name
		{
			get
			{
				return _stName;
			}
		}

		/// <summary>
		/// Returns a TargetSettingsType created by the XmlNode.
		/// </summary>
		/// <param name="xnType">The XmlNode containing the XML info which is used to create the TargetSettingsType.</param>
		/// <returns>The created TargetSettingsType </returns>
		public static TargetSettingsType CreateType(XmlNode xnType)
		{
			// A node without a "name" attribute yields null rather than an exception, so callers
			// must check for null.
			if (xnType.Attributes["name"] == null)
				return null;

			string stTypeName = xnType.Attributes["name"].InnerText;
			// The element name selects the concrete type; any element other than the three handled
			// names also yields null.
			switch (xnType.Name)
			{
				case "enum-type":
					return new EnumType(stTypeName, xnType);
				case "range-type":
					return new SubRangeType(stTypeName, xnType);
				case "struct-type":
					return new StructType(stTypeName, xnType);
				default:
					return null;
			}
		}
	}

	/// <summary>
	/// Contains infos about the enumerated type.
	/// </summary>
	/// <since>3.4.2.0</since>
	public class EnumType : TargetSettingsType
	{
		/// <summary>
		/// Names of the enumeration values.
		/// </summary>
		private string[] _stEnumNames;

		/// <summary>
		/// Enumeration values.
		/// </summary>
		private XmlNode[] _xnEnumValues;

		/// <summary>
		/// Name of the enumerated type.
		/// </summary>
		private string _stEnumType;

		/// <summary>
		/// Constructor for EnumType.
		/// </summary>
		/// <param name="stName">Name of the tye.</param>
		/// <param name="xnEnum">Xml infos about the type.</param>
		public EnumType(string stName, XmlNode xnEnum) : base(KindOfTSType.enumeration, stName)
		{
			// The "type" attribute is only asserted in debug builds; in release a missing
			// attribute throws a NullReferenceException on the next line.
			Debug.Assert(xnEnum.Attributes["type"] != null);
			_stEnumType = xnEnum.Attributes["type"].InnerText;

			ArrayList alNames = new ArrayList();
			ArrayList alValues = new ArrayList();

			// Only child elements named "enum" count; other children such as comments or
			// whitespace nodes are skipped.
			foreach (XmlNode xn in xnEnum.ChildNodes)
			{
				if (xn.Name == "enum")
				{
					Debug.Assert(xn.Attributes["name"] != null);
					Debug.Assert(xn["value"] != null);

					// Names and values are added in the same step, so index i in EnumNames always
					// matches index i in EnumValues.
					alNames.Add(xn.Attributes["name"].InnerText);
					// The child "value" element itself is stored, not its text, so callers read
					// the value from the node.
					alValues.Add(xn["value"]);
				}
			}

			// With no "enum" children both arrays are empty rather than null.
			_xnEnumValues = new XmlNode[alValues.Count];
			alValues.CopyTo(_xnEnumValues);

			_stEnumNames = new string[alNames.Count];
			alNames.CopyTo(_stEnumNames);
		}

		/// <summary>
		/// Names of the enumeration values.
		/// </summary>
		public string[] EnumNames
		{
			get
			{
				return _stEnumNames;
			}
		}

		/// <summary>
		/// Return value for i-th enumeration value.
		/// </summary>
		public XmlNode[] EnumValues
		{
			get
			{
				return _xnEnumValues;
			}
		}

		/// <summary>
		/// Name of the type..
		/// </summary>
		public string EnumTypeName
		{
			get
			{
				return _stEnumType;
			}
		}
	}

	/// <summary>
	/// Contains infos about the structured type.
	/// </summary>
	/// <since>3.4.2.0</since>
	public class StructType : TargetSettingsType
	{
		/// <summary>
		/// Names of the components.
		/// </summary>
		private string[] _stCompoNames;

		/// <summary>
		/// Types of the components.
		/// </summary>
		private string[] _stCompoTypes;

		/// <summary>
		/// Constructor for StructType.
		/// </summary>
		/// <param name="stName">Name of the type.</param>
		/// <param name="xnStruct">Xml infos about the type.</param>
		public StructType(string stName, XmlNode xnStruct) : base(KindOfTSType.structure, stName)
		{
			ArrayList alNames = new ArrayList();
			ArrayList alTypes = new ArrayList();

			foreach (XmlNode xn in xnStruct.ChildNodes)
			{
				// Components are read from children named "enum", the same element name used for
				// enumeration values.
				if (xn.Name == "enum")
				{
					Debug.Assert(xn.Attributes["name"] != null);
					Debug.Assert(xn.Attributes["type"] != null);

					// Names and types are added together, keeping the two arrays the same length
					// and aligned by index.
					alNames.Add(xn.Attributes["name"].InnerText);
					alTypes.Add(xn.Attributes["type"].InnerText);
				}
			}

			_stCompoNames = new string[alNames.Count];
			alNames.CopyTo(_stCompoNames);

			_stCompoTypes = new string[alTypes.Count];
			alTypes.CopyTo(_stCompoTypes);
		}

		/// <summary>
		/// Number of components of the structure.
		/// </summary>
		public int NumComponents
		{
			get
			{
				// The count comes from the names array, which always has the same length as the
				// types array.
				return _stCompoNames.Length;
			}
		}

		/// <summary>
		/// Retruns the Name of the i-th component.
		/// </summary>
		/// <param name="iIndex">Index of the component.</param>
		/// <returns>The name of i-th component.</returns>
		public string GetCompoName(int iIndex)
		{
			// An index outside 0 to NumComponents - 1 throws IndexOutOfRangeException.
			return _stCompoNames[iIndex];
		}

		/// <summary>
		/// Returns the type of the i-th component.
		/// </summary>
		/// <param name="iIndex">Index of the component.</param>
		/// <returns>The type of i-th component.</returns>
		public string GetCompoType(int iIndex)
		{
			return _stCompoTypes[iIndex];
		}
	}

	/// <summary>
	/// Contains infos about the subrange type.
	/// </summary>
	/// <since>3.4.2.0</since>
	public class SubRangeType : TargetSettingsType
	{
		/// <summary>
		/// Constructor for SubrangeType.
		/// </summary>
		/// <param name="stName">Name of the type.</param>
		/// <param name="xnStruct">Xml infos about the type.</param>
		public SubRangeType(string stName, XmlNode xnStruct) : base(KindOfTSType.subrange, stName)
		{
			
		}
	}

	/// <summary>
	/// Interface for accessing the target settings.
	/// </summary>
	/// <since>3.4.2.0</since>
	public interface ITargetSettingsSource
	{
		/// <summary>
		/// Getter for the target settings of the device identified by the device identification (<see cref="IDeviceIdentification"/>).
		/// </summary>
		/// <param name="id">The device identification.</param>
		ITargetSettings GetTargetSettingsById(IDeviceIdentification id);
	}

	/// <summary>
	/// Kinds of target settings types.
	/// </summary>
	public enum KindOfTSType : int
	{
		/// <summary>
		/// Enumerated type.
		/// </summary>
		enumeration = 0,
		/// <summary>
		/// Structured type.
		/// </summary>
		structure = 1,
		/// <summary>
		/// Subrange type.
		/// </summary>
		subrange = 2,
	}
}
