namespace PELTELOR.ElreVia.SafetyESIConverter.SK1
{
	using PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules;
	using System;
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Xml.Serialization;
	using System.Reflection;

	[ConditionalActivateMessages("AP.Safety")]
	internal static class TestHelper
	{
		// The following Id is used to define test driven development for this device type!
		private const string ID_MODULE_TEST = "1A63B013-19AA-4626-8FDB-5308CC83414D";

		// The following ID is used to identify the Safety TestDriver
		private const string ID_TEST_DRIVER_SAFETY = "3156DF7F-DFE2-431c-922C-A0BC31AFC74E";

		// The following ID is used to identify the ElreVia scripting host
		private const string ID_TEST_DRIVER_SCRIPTING = "1D246F4F-8C1C-4a0c-8659-A27927C79BCF";

		// List of assemblies
		private static System.Collections.Generic.List<string> s_kosherCallingAssemblies;

		// DataManipulationManager member for test
		private static DataManipulationMgr s_dataManipulationManager;

		static TestHelper()
		{
			// Create list of assemblies, because there must be multiple assemblies which are allowed to call the device type dll
			s_kosherCallingAssemblies = new System.Collections.Generic.List<string>();
			s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SAFETY.ToLowerInvariant());
			s_kosherCallingAssemblies.Add(ID_TEST_DRIVER_SCRIPTING.ToLowerInvariant());
			s_kosherCallingAssemblies.Add(ID_MODULE_TEST.ToLowerInvariant());
		} // TestHelper()

		internal static System.Collections.Generic.List<string> KosherCallingAssemblies
		{
			get
			{
				return s_kosherCallingAssemblies;
			} // KosherCallingAssemblies.get()
		} // TestHelper.KosherCallingAssemblies

		/// <summary>
		/// Get/Set the DataManipulationManager only used for tests.
		/// </summary>
		internal static DataManipulationMgr DataManipulationManager
		{
			get
			{
				return s_dataManipulationManager;
			} // DataManipulationManager.get()

			set
			{
				if (s_dataManipulationManager == null)
				{
					s_dataManipulationManager = value;
				} // if (s_dataManipulationManager == null)
				else if (value == null)
				{
					s_dataManipulationManager = null;
				} // if (value == null)
				else
				{
					// Intentionally do nothing
					TestHelper.DoNothingButRespectCodingRules();
				} // if...else
			} // DataManipulationManager.set()
		} // TestHelper.DataManipulationManager

		internal static void DoNothingButRespectCodingRules()
		{
		} // TestHelper.DoNothingButRespectCodingRules()

		/// <summary>
		/// Check if the ID of the calling is known
		/// </summary>
		/// <exception cref="Exception">If the calling ID is unknown</exception>
		/// <remarks>There can be multiple known IDs. Use TestHelper.KosherCallingAssemblies!</remarks>
		internal static void VerifyCallingPlugin()
		{
			StackTrace stackTrace = new StackTrace(false);
			StackFrame[] stackFrames = stackTrace.GetFrames();
			if ((stackFrames == null) || (stackFrames.Length < 2))
			{
				Environment.Exit(1); // Exit, if StackTrace is incorrect!
				return;
			} // if

			// Intentionally do nothing
			TestHelper.DoNothingButRespectCodingRules();

			// Verify LocalCall
			Assembly localMethodAssembly = stackFrames[1].GetMethod().DeclaringType.Assembly;
			Assembly externalMethodAssembly = null;
			for (int i = 2; i < stackFrames.Length; ++i)
			{
				externalMethodAssembly = stackFrames[i].GetMethod().DeclaringType.Assembly;
				if (!(string.Equals(externalMethodAssembly.GetName().Name, "mscorlib", StringComparison.OrdinalIgnoreCase)))
				{
					break;
				} // if
				else
				{
					externalMethodAssembly = null;
				} // if...else
			} // for

			if (externalMethodAssembly == null)
			{
				Environment.Exit(0);
				return;
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else

			if (localMethodAssembly == externalMethodAssembly)
			{
				return; // LocalCall means OK / no restrictions
			} // if

			// Intentionally do nothing
			TestHelper.DoNothingButRespectCodingRules();

			// Verify ExternalCall
			if (KosherCallingAssemblies == null)
			{
				return; // No ExternalCall restrictions
			} // if

			// Intentionally do nothing
			TestHelper.DoNothingButRespectCodingRules();

			foreach (string idCallingTest in KosherCallingAssemblies)
			{
				if (externalMethodAssembly != null && externalMethodAssembly.ManifestModule.Assembly.CodeBase.ToLowerInvariant().Contains(idCallingTest.ToLowerInvariant()))
				{
					return;
				} // if

				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // for

			Environment.Exit(0);
		} // TestHelper.VerifyCallingPlugin()
	} // TestHelper
}
namespace PELTELOR.ElreVia.SafetyESIConverter.SK1
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules;
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Xml.Serialization;

	[ConditionalActivateMessages("AP.Safety")]
	[TypeGuidAttribute("{726BD2D7-20A4-4C73-9CB3-FDD39131A470}")]
	public class DataManipulationMgr

	{
		/// <summary>
		/// Reports whether the device description file was successfully registered, and all language IDs exist.
		/// </summary>
		private bool _bLoaded = false;

		public bool Loaded
		{
			get { return _bLoaded; } 
		} // DataManipulationMgr.Loaded

		/// <summary>
		/// Event that is raised when a device description data it manipulated
		/// </summary>
		public event IncomingObjectEventHandler IncomingObject;

		public DataManipulationMgr()
		{
			// needed for test driven Module Test
			if (TestHelper.DataManipulationManager == null)
			{
				TestHelper.DataManipulationManager = this;
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
		} // DataManipulationMgr()

		public object ManipulateIncomingObject(object objectData, string stDataIdentifier)
		{
			TestHelper.VerifyCallingPlugin();
			if (this.IncomingObject != null)
			{
				IncomingObjectEventArgs evArg = new IncomingObjectEventArgs(objectData, stDataIdentifier);
				this.IncomingObject(this, evArg);
				return evArg.ObjectData;
			}
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else

			return objectData;
		} // DataManipulationMgr.ManipulateIncomingObject()

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Event")]
		protected virtual void OnIncomingObject(IncomingObjectEventArgs e)
		{
			TestHelper.VerifyCallingPlugin();
			if (this.IncomingObject != null)
			{
				this.IncomingObject(this, e);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
		} // DataManipulationMgr.OnIncomingObject()

		/// <summary>
		/// This method is needed for Module test, where the device is loaded by the test driver
		/// </summary>
		public void Reload()
		{
			_bLoaded = true;
		} // DataManipulation.Reload()
	} // DataManipulationMgr

	/// <summary>
	/// Event arguments carrying the incoming object data and its identifier
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	public class IncomingObjectEventArgs : EventArgs
	{
		private object _objectData;

		private readonly string _stDataIdentifier;

		public IncomingObjectEventArgs(object objectData, string stDataIdentifier)
		{
			_objectData = objectData;
			_stDataIdentifier = stDataIdentifier;
		} // IncomingObjectEventArgs()

		public string DataIdentifier
		{
			get
			{
				return _stDataIdentifier;
			} // DataIdentifier.get()
		} // IncomingObjectEventArgs.DataIdentifier

		public object ObjectData
		{
			get
			{
				return _objectData;
			} // ObjectData.get()

			set
			{
				_objectData = value;
			} // ObjectData.set()
		} // IncomingObjectEventArgs.ObjectData
	} // IncomingObjectEventArgs
}
namespace PELTELOR.ElreVia.SafetyESIConverter.SK1
{
	using PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules;
	using System;
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Globalization;
	using System.Reflection;
	using System.Resources;

	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Strings {
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Strings() {
		}
		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.SafetyESIConverter.SK1.Strings", typeof(Strings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		/// <summary>
		///   Looks up a localized string similar to XML argument(false) isn&apos;t set correctly..
		/// </summary>
		internal static string ErrorMessageDevDesc {
			get {
				return ResourceManager.GetString("ErrorMessageDevDesc", resourceCulture);
			}
		}
		/// <summary>
		///   Looks up a localized string similar to Internal Error (ElreViaException acquisition failed)..
		/// </summary>
		internal static string ErrorMessageInternalError {
			get {
				return ResourceManager.GetString("ErrorMessageInternalError", resourceCulture);
			}
		}
	}
}
namespace PELTELOR.ElreVia.SafetyESIConverter.SK1.EtherCATModule
{
	using System;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Xml.Serialization;
	using System.Xml;
	using System.Xml.Schema;
	using PELTELOR.ElreVia.SafetyESIConverter.SK1;
	using PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules;

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal abstract class AbstractXMLType
	{
		private readonly ExceptionFactory _exfactory;
		private readonly XmlNode _xmlnode;

		protected XmlNode XmlNodeThis
		{
			get
			{
				this.Assert(_xmlnode != null, ErrorDetail.MissingXmlNode);
				return _xmlnode;
			} // XmlNodeThis.get ()
		} // XmlNodeThis

		protected ExceptionFactory Exfactory
		{
			get
			{
				return _exfactory;
			} // Exfactory.get ()
		} // Exfactory

		protected void Assert(bool bCondition, ErrorDetail errorDetail)
		{
			Exfactory.Assert(bCondition, ErrorID.ESIXmlError, errorDetail);
		} // AbstractXMLType.Assert()

		protected string GetAttribute(string attr)
		{
			string retval = GetOptionalAttribute(attr);
			this.Assert(retval != null, ErrorDetail.MissingXmlAttribute);
			return retval;
		} // AbstractXMLType.GetAttribute()

		protected bool GetBoolAttribute(string attr)
		{
			string stValue = GetAttribute(attr);
			if (stValue == "true")
			{
				return true;
			} // if
			else if (stValue == "1")
			{
				return true;
			} // if
			else if (stValue == "false")
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();

				return false;
			} // if
			else if (stValue == "0")
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();

				return false;
			} // if
			else
			{
				this.Assert(false, ErrorDetail.InvalidBooleanLiteral);
				return false;
			} // if...else
		} // AbstractXMLType.GetBoolAttribute()

		protected string GetOptionalAttribute(string attr)
		{
			string retval = null;
			XmlNode n = this.XmlNodeThis.Attributes.GetNamedItem(attr);
			if (n != null)
			{
				retval = n.Value.Trim();
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
			return retval;
		} // AbstractXMLType.GetOptionalAttribute()

		protected XmlNode SelectSingleNode(string path)
		{
			XmlNode retval = this.SelectOptionalSingleNode(path);
			this.Assert(retval != null, ErrorDetail.MissingXmlNode);
			return retval;
		} // AbstractXMLType.SelectSingleNode()

		protected XmlNode SelectOptionalSingleNode(string path)
		{
			return this.XmlNodeThis.SelectSingleNode(path);
		} // AbstractXMLType.SelectOptionalSingleNode()

		protected string GetOptionalText(string path)
		{
			string retval = null;
			XmlNode node = this.XmlNodeThis.SelectSingleNode(path);
			if (node != null && node.HasChildNodes)
			{
				retval = node.FirstChild.Value.Trim();
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
			return retval;
		} // AbstractXMLType.GetOptionalText()

		protected string GetMandatoryText(string path)
		{
			XmlNode node = SelectSingleNode(path);
			this.Assert(node.HasChildNodes, ErrorDetail.MissingXmlChildNodes);
			return node.FirstChild.Value.Trim();
		} // AbstractXMLType.GetMandatoryText()

		protected NameType[] GetNames(string path)
		{
			List<NameType> list = new List<NameType>();
			foreach (XmlNode n in XmlNodeThis.SelectNodes(path))
			{
				list.Add(new NameType(n, this.Exfactory));
			} // for
			return list.ToArray();
		} // AbstractXMLType.GetNames()

		protected AbstractXMLType(XmlNode node, ExceptionFactory exfactory)
		{
			_exfactory = exfactory;
			_xmlnode = node;
		} // AbstractXMLType()
	} // AbstractXMLType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal abstract class AbstractTextType : AbstractXMLType
	{
		protected AbstractTextType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
		} // AbstractTextType()

		public string Value
		{
			get 
			{
				if (this.XmlNodeThis.HasChildNodes)
				{
					// Intentionally do nothing
					TestHelper.DoNothingButRespectCodingRules();

					return this.XmlNodeThis.FirstChild.Value.Trim();
				} // if
				else
				{
					return null;
				} // if...else
			} // Value.get ()
		} // Value
	} // AbstractTextType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class NameType : AbstractTextType
	{
		public NameType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
		} // NameType()
	} // NameType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class PdoType : AbstractXMLType
	{
		private readonly PdoTypeEntry[] _entries;

		private PdoTypeEntry[] GetEntries()
		{
			List<PdoTypeEntry> list = new List<PdoTypeEntry>();
			foreach (XmlNode n in XmlNodeThis.SelectNodes("Entry"))
			{
				list.Add(new PdoTypeEntry(n, this.Exfactory));
			} // for
			return list.ToArray();
		} // PdoType.GetEntries()

		public PdoType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
			_entries = GetEntries();
		} // PdoType()
				
		/// <remarks/>
		public PdoTypeEntry[] Entry
		{
			get
			{
				return _entries;
			} // Entry.get()
		} // Entry

		/// <remarks/>
		public bool SRA_Parameter
		{
			get 
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
				
				return GetBoolAttribute("SRA_Parameter");
			} // SRA_Parameter.get()
		} // SRA_Parameter

		/// <remarks/>
		public bool SRA_ParameterSpecified
		{
			get 
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
				
				return GetOptionalAttribute("SRA_Parameter") != null;
			} // SRA_ParameterSpecified.get()
		} // SRA_ParameterSpecified

		/// <remarks/>
		public int SafetyConnNumber
		{
			get 
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
				
				int retval;
				bool success = Int32.TryParse(GetAttribute("SafetyConnNumber"), out retval);
				this.Assert(success, ErrorDetail.None);
				return retval;
			} // SafetyConnNumber.get()
		} // SafetyConnNumber

		/// <remarks/>
		public bool SafetyConnNumberSpecified
		{
			get 
			{
				return GetOptionalAttribute("SafetyConnNumber") != null;
			} // SafetyConnNumberSpecified.get()
		} // SafetyConnNumberSpecified

		/// <remarks/>
		public string SafetyPdoType
		{
			get 
			{
				return GetAttribute("SafetyPdoType");
			} // SafetyPdoType.get()
		} // SafetyPdoType

		/// <remarks/>
		public bool SafetyPdoTypeSpecified
		{
			get 
			{
				return GetOptionalAttribute("SafetyPdoType") != null;
			} // SafetyPdoTypeSpecified.get()
		} // SafetyPdoTypeSpecified
	} // PdoType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class PdoTypeEntry : AbstractXMLType
	{
		private readonly EntryTypeIndex _index;

		private readonly NameType[] _names;

		private readonly EntryTypeDataType _dataType;

		public PdoTypeEntry(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
			_index = new EntryTypeIndex(SelectSingleNode("Index"), this.Exfactory);
			_names = GetNames("Name");

			XmlNode n;
			n = SelectOptionalSingleNode("DataType");
			if (n != null)
			{
				_dataType = new EntryTypeDataType(n, this.Exfactory);
			} // if
			else
			{
				_dataType = null;
			} // if...else
		} // PdoTypeEntry()

		/// <remarks/>
		public EntryTypeIndex Index
		{
			get
			{
				return _index;
			} // Index.get()
		} // Index

		/// <remarks/>
		public string SubIndex
		{
			get 
			{
				return GetOptionalText("SubIndex");
			} // SubIndex.get()
		} // SubIndex

		/// <remarks/>
		public int BitLen
		{
			get
			{
				int retVal = 0;
				bool success = int.TryParse(this.GetMandatoryText("BitLen"), out retVal);
				this.Assert(success, ErrorDetail.InvalidBitLenFormat);
				return retVal;
			}
		} // PdoTypeEntry.BitLen

		/// <remarks/>
		public NameType[] Name
		{
			get
			{
				return _names;
			} // Name.get()
		} // Name

		/// <remarks/>
		public string Comment
		{
			get 
			{
				return GetOptionalText("Comment");
			} // Comment.get()
		} // Comment

		/// <remarks/>
		public EntryTypeDataType DataType
		{
			get
			{
				return _dataType;
			} // DataType.get()
		} // DataType
	} // PdoTypeEntry

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class EntryTypeIndex : AbstractTextType
	{
		public EntryTypeIndex(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
		} // EntryTypeIndex()
	} // EntryTypeIndex

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class EntryTypeDataType : AbstractTextType
	{
		public EntryTypeDataType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
		} // EntryTypeDataType.EntryTypeDataType()
	} // EntryTypeDataType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class ProfileType : AbstractXMLType
	{
		private readonly DictionaryType _dictionary;

		public ProfileType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
			XmlNode n;
			n = SelectOptionalSingleNode("Dictionary");
			if (n != null)
			{
				_dictionary = new DictionaryType(n, this.Exfactory);
			} // if
			else
			{
				_dictionary = null;
			} // if...else
		} // ProfileType()

		/// <remarks/>
		public DictionaryType Item
		{
			get
			{
				return this._dictionary;
			} // Item.get()
		} // Item
	} // ProfileType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class DictionaryType : AbstractXMLType
	{
		private readonly DataTypeType[] _dataTypes;
		private readonly ObjectType[] _objects;

		private DataTypeType[] GetDataTypes()
		{
			DataTypeType[] retval = null;
			XmlNode n;
			n = SelectOptionalSingleNode("DataTypes");
			if (n != null)
			{
				List<DataTypeType> list = new List<DataTypeType>();
				foreach (XmlNode d in n.SelectNodes("DataType"))
				{
					list.Add(new DataTypeType(d, Exfactory));
				} // for
				retval = list.ToArray();
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
			return retval;
		} // DictionaryType.GetDataTypes()

		private ObjectType[] GetObjects()
		{
			List<ObjectType> list = new List<ObjectType>();
			foreach (XmlNode o in SelectSingleNode("Objects").SelectNodes("Object"))
			{
				list.Add(new ObjectType(o, Exfactory));
			} // for
			return list.ToArray();
		} // DictionaryType.GetObjects()

		public DictionaryType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
			_dataTypes = GetDataTypes();
			_objects = GetObjects();
		} // DictionaryType()

		/// <remarks/>
		public DataTypeType[] DataTypes
		{
			get
			{
				return this._dataTypes;
			} // DataTypes.get()
		} // DataTypes

		/// <remarks/>
		public ObjectType[] Objects
		{
			get
			{
				return this._objects;
			} // Objects.get()
		} // Objects
	} // DictionaryType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class DataTypeType : AbstractXMLType
	{
		private readonly object[] _items;

		private EnumInfoType[] GetEnumInfos()
		{
			List<EnumInfoType> list = new List<EnumInfoType>();
			foreach (XmlNode n in XmlNodeThis.SelectNodes("EnumInfo"))
			{
				list.Add(new EnumInfoType(n, this.Exfactory));
			} // for
			return list.ToArray();
		} // DataTypeType.GetEnumInfos()

		private SubItemType[] GetSubItems()
		{
			List<SubItemType> list = new List<SubItemType>();
			foreach (XmlNode n in XmlNodeThis.SelectNodes("SubItem"))
			{
				list.Add(new SubItemType(n, this.Exfactory));
			} // for
			return list.ToArray();
		} // DataTypeType.GetSubItems()

		private ArrayInfoType[] GetArrayInfos()
		{
			List<ArrayInfoType> list = new List<ArrayInfoType>();
			foreach (XmlNode n in XmlNodeThis.SelectNodes("ArrayInfo"))
			{
				list.Add(new ArrayInfoType(n, Exfactory));
			} // for
			return list.ToArray();
		} // DataTypeType.GetArrayInfos()

		public DataTypeType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
			this._items = GetArrayInfos();
			if (_items.Length == 0)
			{
				this._items = GetSubItems();
				if (_items.Length == 0)
				{
					this._items = GetEnumInfos();
				} // if
				else
				{
					// Intentionally do nothing
					TestHelper.DoNothingButRespectCodingRules();
				} // if...else
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
		} // DataTypeType()

		/// <remarks/>
		public string Name
		{
			get 
			{
				return GetMandatoryText("Name");
			} // Name.get()
		} // Name

		/// <remarks/>
		public string BaseType
		{
			get 
			{
				return GetOptionalText("BaseType");
			} // BaseType.get()
		} // BaseType

		/// <remarks/>
		public object[] Items
		{
			get
			{
				return this._items;
			} // Items.get()
		} // Items
	} // DataTypeType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class EnumInfoType : AbstractXMLType
	{
		private readonly NameType[] _texts;

		public EnumInfoType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
			_texts = GetNames("Text");
			this.Assert(_texts.Length != 0, ErrorDetail.InvalidEnumInfo);
		} // EnumInfoType()

		/// <remarks/>
		public NameType[] Text
		{
			get
			{
				return this._texts;
			} // Text.get()
		} // Text

		/// <remarks/>
		public int Enum
		{
			get
			{
				int retVal = 0;
				bool success = int.TryParse(GetMandatoryText("Enum"), out retVal);
				this.Assert(success, ErrorDetail.InvalidEnumFormat);
				return retVal;
			} // Enum.get()
		} // Enum
	} // EnumInfoType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class SubItemType : AbstractXMLType
	{
		private readonly FlagsType _flags;

		public SubItemType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
			XmlNode n;
			n = SelectOptionalSingleNode("Flags");
			if (n != null)
			{
				_flags = new FlagsType(n, Exfactory);
			} // if
		} // SubItemType()

		/// <remarks/>
		public string SubIdx
		{
			get
			{
				return GetOptionalText("SubIdx");
			} // SubIdx.get()
		} // SubIdx

		/// <remarks/>
		public string Name
		{
			get
			{
				return GetMandatoryText("Name");
			} // Name.get()
		} // Name

		/// <remarks/>
		public string Type
		{
			get
			{
				return GetMandatoryText("Type");
			} // Type.get()
		} // Type

		/// <remarks/>
		public FlagsType Flags
		{
			get
			{
				return this._flags;
			} // Flags.get()
		} // Flags
	} // SubItemType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class ArrayInfoType : AbstractXMLType
	{
		public ArrayInfoType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
		} // ArrayInfoType()
	} // ArrayInfoType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class ObjectType : AbstractXMLType
	{
		private readonly ObjectTypeIndex _index;

		private readonly ObjectInfoType _info;

		private readonly FlagsType _flags;

		private readonly NameType[] _names;

		public ObjectType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
			_index = new ObjectTypeIndex(this.SelectSingleNode("Index"), this.Exfactory);

			_names = GetNames("Name");

			XmlNode n;
			n = SelectOptionalSingleNode("Info");
			if (n != null)
			{
				_info = new ObjectInfoType(n, Exfactory);
			} // if
			else
			{
				_info = null;
			} // if...else

			XmlNode f;
			f = SelectOptionalSingleNode("Flags");
			if (f != null)
			{
				_flags = new FlagsType(f, Exfactory);
			} // if
			else
			{
				_flags = null;
			} // if...else
		} // ObjectType()

		/// <remarks/>
		public ObjectTypeIndex Index
		{
			get
			{
				return _index;
			} // Index.get()
		} // Index

		/// <remarks/>
		public string Type
		{
			get 
			{
				return GetMandatoryText("Type");
			} // Type.get()
		} // Type

		/// <remarks/>
		public ObjectInfoType Info
		{
			get
			{
				return _info;
			} // Info.get()
		} // Info

		/// <remarks/>
		public FlagsType Flags
		{
			get
			{
				return _flags;
			} // Flags.get()
		} // Flags

		/// <remarks/>
		public NameType[] Name
		{
			get
			{
				return _names;
			} // Name.get()
		} // Name
	} // ObjectType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class ObjectTypeIndex : AbstractTextType
	{
		public ObjectTypeIndex(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
		} // ObjectTypeIndex()
	} // ObjectTypeIndex

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class ObjectInfoType : AbstractXMLType
	{
		private string _stUnit;

		private readonly object[] _items;

		private readonly ItemsChoiceType1[] _itemsElementNames;

		private byte[] HexBinary2Bytes(string hex)
		{
			bool success = true;
			byte[] retval = null;
			try
			{
				// Convert to binary array...
				retval = Enumerable.Range(0, hex.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(hex.Substring(x, 2), 16)).ToArray();
			} // try
			catch
			{
				success = false;
			} // catch
			this.Assert(success, ErrorDetail.InvalidHexFormat);
			return retval;
		} // ObjectInfoType.HexBinary2Bytes()

		private void GetItemsWithNames(out object[] items, out ItemsChoiceType1[] names)
		{
			List<object> lstItem = new List<object>();
			List<ItemsChoiceType1> lstNames = new List<ItemsChoiceType1>();
			string stValue;
			stValue = GetOptionalText("MinData");
			if (stValue != null)
			{
				lstItem.Add(HexBinary2Bytes(stValue));
				lstNames.Add(ItemsChoiceType1.MinData);
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
			stValue = GetOptionalText("MaxData");
			if (stValue != null)
			{
				lstItem.Add(HexBinary2Bytes(stValue));
				lstNames.Add(ItemsChoiceType1.MaxData);
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
			stValue = GetOptionalText("DefaultData");
			if (stValue != null)
			{
				lstItem.Add(HexBinary2Bytes(stValue));
				lstNames.Add(ItemsChoiceType1.DefaultData);
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
			stValue = GetOptionalText("MinValue");
			if (stValue != null)
			{
				lstItem.Add(stValue);
				lstNames.Add(ItemsChoiceType1.MinValue);
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
			stValue = GetOptionalText("MaxValue");
			if (stValue != null)
			{
				lstItem.Add(stValue);
				lstNames.Add(ItemsChoiceType1.MaxValue);
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
			stValue = GetOptionalText("DefaultValue");
			if (stValue != null)
			{
				lstItem.Add(stValue);
				lstNames.Add(ItemsChoiceType1.DefaultValue);
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
			stValue = GetOptionalText("DefaultString");
			if (stValue != null)
			{
				lstItem.Add(stValue);
				lstNames.Add(ItemsChoiceType1.DefaultString);
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else

			// Derived parameters
			this.GetUnit();

			// Sub items
			foreach (XmlNode n in XmlNodeThis.SelectNodes("SubItem"))
			{
				lstItem.Add(new ObjectInfoTypeSubItem(n, Exfactory));
				lstNames.Add(ItemsChoiceType1.SubItem);
			} // for

			// Copy the lists into arrays
			items = lstItem.ToArray();
			names = lstNames.ToArray();
		} // ObjectInfoType.GetItemsWithNames()

		private void GetUnit()
		{
			this._stUnit = GetOptionalText("Unit");
			if (_stUnit != null)
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if
			else
			{
				// Intentionally do nothing
				TestHelper.DoNothingButRespectCodingRules();
			} // if...else
		} // ObjectInfoType.GetUnit()

		public ObjectInfoType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
			GetItemsWithNames(out this._items, out this._itemsElementNames);
		} // ObjectInfoType()

		// Advanced parameters
		/// <remarks/>
		public object[] Items
		{
			get
			{
				return this._items;
			} // Items.get()
		} // Items

		/// <remarks/>
		public ItemsChoiceType1[] ItemsElementName
		{
			get
			{
				return this._itemsElementNames;
			} // ItemsElementName.get();
		} // ItemsElementName

		// Also derived option
		/// <remarks/>
		public string Unit
		{
			get 
			{
				return this._stUnit;
			} // Unit.get()
		} // Unit
	} // ObjectInfoType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class ObjectInfoTypeSubItem : AbstractXMLType
	{
		private readonly ObjectInfoType _info;

		public ObjectInfoTypeSubItem(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
			_info = new ObjectInfoType(this.SelectSingleNode("Info"), Exfactory);
		} // ObjectInfoTypeSubItem()

		/// <remarks/>
		public string Name
		{
			get 
			{
				return GetMandatoryText("Name");
			} // Name.get()
		} // Name

		/// <remarks/>
		public ObjectInfoType Info
		{
			get
			{
				return _info;
			} // Info.get()
		} // Info
	} // ObjectInfoTypeSubItem

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class ModuleTypeType : AbstractXMLType
	{
		public ModuleTypeType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
		} // ModuleTypeType()

		/// <remarks/>
		public string ModuleIdent
		{
			get 
			{
				return GetAttribute("ModuleIdent");
			} // ModuleIdent.get()
		} // ModuleIdent
	} // ModuleTypeType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class ModuleType : AbstractXMLType
	{
		private readonly ModuleTypeType _type;

		private readonly PdoType[] _rxPdos;

		private readonly PdoType[] _txPdos;

		private readonly PdoType[] _safetyParaMappings;

		private readonly ProfileType _profile;

		private PdoType[] GetPdos(string pdoident)
		{
			List<PdoType> list = new List<PdoType>();
			foreach (XmlNode p in this.XmlNodeThis.SelectNodes(pdoident))
			{
				list.Add(new PdoType(p, Exfactory));
			} // for
			return list.ToArray();
		} // ModuleType.GetPdos()

		public ModuleType(XmlDocument xmlDoc, ExceptionFactory exfactory)
			: base(xmlDoc.SelectSingleNode("//Module"), exfactory)
		{
			_type = new ModuleTypeType(SelectSingleNode("Type"), exfactory);
			_rxPdos = GetPdos("RxPdo");
			_txPdos = GetPdos("TxPdo");
			_safetyParaMappings = GetPdos("SafetyParaMapping");

			XmlNode n;
			n = SelectOptionalSingleNode("Profile");
			if (n != null)
			{
				_profile = new ProfileType(n, Exfactory);
			} // if
			else
			{
				_profile = null;
			} // if...else
		} // ModuleType()

		/// <remarks/>
		public ModuleTypeType Type
		{
			get 
			{
				return this._type;
			} // Type.get()
		} // Type

		/// <remarks/>
		public PdoType[] RxPdo
		{
			get
			{
				return this._rxPdos;
			} // RxPdo
		} // RxPdo

		/// <remarks/>
		public PdoType[] TxPdo
		{
			get
			{
				return this._txPdos;
			} // TxPdo.get()
		} // TxPdo

		/// <remarks/>
		public PdoType[] SafetyParaMapping
		{
			get
			{
				return this._safetyParaMappings;
			} // SafetyParaMapping.get()
		} // SafetyParaMapping

		/// <remarks/>
		public ProfileType Profile
		{
			get
			{
				return this._profile;
			} // Profile.get()
		} // Profile
	} // ModuleType

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class EtherCATInfoDescriptionsModule : ModuleType
	{
		public EtherCATInfoDescriptionsModule(XmlDocument xmlDoc, ExceptionFactory exfactory)
			: base(xmlDoc, exfactory)
		{
		} // EtherCATInfoDescriptionsModule()

		/// <remarks/>
		public string Crc32
		{
			get 
			{
				return GetOptionalAttribute("Crc32");
			} // Crc32.get()
		} // Crc32
	} // EtherCATInfoDescriptionsModule

	/// <remarks/>
	[ConditionalActivateMessages("AP.Safety")]
	internal class FlagsType : AbstractXMLType
	{
		private readonly object[] _items;

		private readonly FlagsChoiceType[] _itemsElementNames;

		private void GetItemsWithNames(out object[] items, out FlagsChoiceType[] names)
		{
			List<object> lstItem = new List<object>();
			List<FlagsChoiceType> lstNames = new List<FlagsChoiceType>();

			string stValue;
			stValue = GetOptionalText("Access");
			if (stValue != null)
			{
				lstItem.Add(stValue);
				lstNames.Add(FlagsChoiceType.Access);
			} // if

			// Copy the lists into arrays
			items = lstItem.ToArray();
			names = lstNames.ToArray();
		} // FlagsType.GetItemsWithNames()

		public FlagsType(XmlNode node, ExceptionFactory exfactory)
			: base(node, exfactory)
		{
			GetItemsWithNames(out this._items, out this._itemsElementNames);
		} // FlagsType()

		/// <remarks/>
		public object[] Items
		{
			get
			{
				return this._items;
			} // Items.get()
		} // Items

		/// <remarks/>
		public FlagsChoiceType[] ItemsElementName
		{
			get
			{
				return this._itemsElementNames;
			} // ItemsElementName.get()
		} // ItemsElementName
	} // FlagsType
}
namespace PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules
{
	using System;

	/// <summary>
	/// This class defines the attribute for all methods, that must not be called by ST.
	/// These are functions that break MISRA coding rules (e.g. goto)
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.All, Inherited=false, AllowMultiple=true)]
	public class ConditionalActivateMessagesAttribute : Attribute
	{
		private readonly string _condition;

		public ConditionalActivateMessagesAttribute (string condition)
		{
			this._condition = condition;
		} // ConditionalActivateMessagesAttribute ()

		public string Condition
		{
			get
			{
				return this._condition;
			} // Condition.get ()	
		} // Condition
	} // ConditionalActivateMessagesAttribute
}
namespace PELTELOR.ElreVia.SafetyESIConverter
{
	using System;
	using System.CodeDom.Compiler;
	using System.Xml.Serialization;

	/// <remarks/>
	[GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[Serializable()]
	[XmlType(AnonymousType=true)]
	public enum channelTypeType {
		
		/// <remarks/>
		bits,
		
		/// <remarks/>
		@int,
		
		/// <remarks/>
		@uint,
		
		/// <remarks/>
		@float,
		
		/// <remarks/>
		@struct,
		
		/// <remarks/>
		array,
	}

	/// <remarks/>
	[GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[Serializable()]
	[XmlType(AnonymousType=true)]
	public enum params_facetTypeCrc_infoDirection {
		
		/// <remarks/>
		forward,
		
		/// <remarks/>
		backward,
	}
}
