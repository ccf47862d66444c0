/*
 * A stored parameter instance with a name, description, XML id, string value and numeric id. Each
 * property reads and writes its protected field directly. The fields carry duplication and
 * serialization attributes, so the object framework handles them through the keys given there.
 * Strings start empty and the two ids start at -1 until they are set.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskObject
{
	/// <summary>
	///  Instance of a parameter
	/// </summary>
	/// <exclude/>
    [TypeGuid("{04BB3B2B-24BE-4b8c-9087-95A8FB0C8C58}")]
    [StorageVersion("3.3.0.0")]
    public class ParamInstance : GenericObject2,
		IParamInstance 
	{
		#region Properties
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
		public int XMLId
		{
			get { return _XMLid; }
			set { _XMLid = value; }
		}
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
		#endregion
		
		#region Members
		[DefaultDuplication(DuplicationMethod.Simple), DefaultSerialization("Value"), StorageVersion("3.3.0.0")]
		protected string _value = string.Empty;
		[DefaultDuplication(DuplicationMethod.Simple), DefaultSerialization("Name"), StorageVersion("3.3.0.0")]
		protected string _name = string.Empty;
		[DefaultDuplication(DuplicationMethod.Simple), DefaultSerialization("Description"), StorageVersion("3.3.0.0")]
		protected string _description = string.Empty;
		/// <summary>
		/// Serialized under the key XML_ID rather than the property name; -1 until a value is
		/// assigned.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Simple), DefaultSerialization("XML_ID"), StorageVersion("3.3.0.0")]
		protected int _XMLid = -1;
		/// <summary>
		/// Unlike the other fields, this one carries only a duplication attribute and no
		/// serialization key; Id reads and writes it.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Simple)]
		protected long _lId = -1;


		#endregion

		
		#region IParameterBase Members
		public long Id
		{
			get { return _lId; }
			set { _lId = value; }
		}
		#endregion
	}
}
