/*
 * Stores persistent variables as snapshots of compiled variables, grouped by Guid.
 * PersistentVariableTable maps each Guid to a list of PersVariable, and for storage it turns that
 * map into an array of Guid/list pairs, which it turns back into a fresh map on load. PersVariable
 * keeps one variable's declaration data, sizes, CRC and two parallel lists of attribute names and
 * values. An entry is created either from a compiler variable or by copying an existing entry
 * under a new name. When copying, the compiler version decides whether the address and the
 * "symbol" attribute carry over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
	#region PersistentVariableInfo

	[StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
	[TypeGuid("{280F6A39-C30C-4D56-AC66-256087FA69B8}")]
	public class PersistentVariableTable : GenericObject2
	{
		/// <summary>
		/// Holds the live table; SaveGuids is only its stored form and is converted to and from
		/// this map.
		/// </summary>
		LDictionary<Guid, LList<PersVariable>> _dicPersistentVariables;

		[DefaultSerializationAttribute("guidarray")]
		[StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
		[DefaultDuplication(DuplicationMethod.Create)]
		MyGuidPerser[] SaveGuids
		{
			get
			{
				// The keys are copied into an array first, so each Guid gets a fixed index i that
				// is used for both the key and its list in the result.
				MyGuidPerser[] arr = new MyGuidPerser[_dicPersistentVariables.Keys.Count];
				Guid[] keys = new Guid[_dicPersistentVariables.Keys.Count];
				_dicPersistentVariables.Keys.CopyTo(keys, 0);

				for (int i = 0; i < keys.Length; i++)
				{
					Guid guid = keys[i];
					MyGuidPerser mgp = new MyGuidPerser();
					mgp._guid = guid;
					mgp._perser = (_dicPersistentVariables[guid] as LList<PersVariable>).ToArray();
					arr[i] = mgp;
				}
				return arr;
			}
			set
			{
				// Replaces the whole map rather than merging into it, so any entries held before
				// loading are dropped; each stored pair becomes a new list with the same
				// PersVariable elements.
				_dicPersistentVariables = new LDictionary<Guid, LList<PersVariable>>();
				foreach (MyGuidPerser mgp in value)
				{
					LList<PersVariable> persVarList = new LList<PersVariable>();
					persVarList.AddRange(mgp._perser);
					_dicPersistentVariables.Add(mgp._guid, persVarList);
				}
			}
		}

		public PersistentVariableTable() { }
		
		public LDictionary<Guid, LList<PersVariable>> PersistentVariables
		{
			get { return _dicPersistentVariables; }
			set { _dicPersistentVariables = value; }
		}
	}

	[StorageVersion("3.4.4.20")]
	[TypeGuid("{ED461AC2-3299-4262-8283-899C520663A6}")]
	public class PersVariable : GenericObject2, IPersistentVariable
	{
		/// <summary>
		/// Values of the attributes, at the same indices as _attributes; they are stored through
		/// attrToSave rather than as this field.
		/// </summary>
		private List<string> _attributesValue = new List<string>();

		[DefaultSerializationAttribute("sourcepos")]
		[StorageVersion("3.4.4.20")]
		[DefaultDuplication(DuplicationMethod.Use)]
		private string _sourcePosition;

		[DefaultSerializationAttribute("sourceposoffset")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Use)]
		[StorageDefaultValue((short)1)]
		private short _sourcePositionOffset;

		[DefaultSerializationAttribute("attributes")]
		[StorageVersion("3.4.4.20")]
		[DefaultDuplication(DuplicationMethod.Create)]
		private string[] _attributes;

		[DefaultSerializationAttribute("init")]
		[StorageVersion("3.4.4.20")]
		[DefaultDuplication(DuplicationMethod.Use)]
		private string _initial;

		[DefaultSerializationAttribute("name")]
		[StorageVersion("3.4.4.20")]
		[DefaultDuplication(DuplicationMethod.Use)]
		private string _name;

		[DefaultSerializationAttribute("type")]
		[StorageVersion("3.4.4.20")]
		[DefaultDuplication(DuplicationMethod.Use)]
		private String _type;

		[DefaultSerializationAttribute("addr")]
		[StorageVersion("3.4.4.20")]
		[DefaultDuplication(DuplicationMethod.Use)]
		private string _address;

		[DefaultSerializationAttribute("comment")]
		[StorageVersion("3.4.4.20")]
		[DefaultDuplication(DuplicationMethod.Use)]
		private string _comment;

		[DefaultSerializationAttribute("typeUserdef")]
		[StorageVersion("3.4.4.20")]
		[DefaultDuplication(DuplicationMethod.Use)]
		private string _typeUserdef;

		[DefaultSerializationAttribute("TypeSize")]
		[StorageVersion("3.4.4.20")]
		[DefaultDuplication(DuplicationMethod.Use)]
		private int _typesize;

		[DefaultSerializationAttribute("TypeCRC")]
		[StorageVersion("3.4.4.20")]
		[DefaultDuplication(DuplicationMethod.Use)]
		private uint _typeCRC;

		[DefaultSerializationAttribute("DummyVar")]
		[StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Use)]
		private bool _bDummyVar;

		/// <summary>
		/// A value of -1 marks a gap that has not been set; the constructor uses the same default,
		/// so new objects and data loaded without this field agree.
		/// </summary>
		[DefaultSerializationAttribute("GapBefore")]
		[StorageVersion("3.4.5.61-3.4.999.999;3.5.4.0")]
		[StorageDefaultValue(-1)]
		[DefaultDuplication(DuplicationMethod.Use)]
		private int _gapBefore;

		[DefaultSerializationAttribute("CompiledTypeSize")]
		[StorageVersion("3.4.5.61-3.4.999.999;3.5.4.0")]
		[StorageDefaultValue(-1)]
		[DefaultDuplication(DuplicationMethod.Use)]
		private int _compiledTypeSize;

		/// <summary>
		/// These values match the StorageDefaultValue attributes, so a newly built entry and one
		/// read from older data without these fields start out the same.
		/// </summary>
		public PersVariable()
		{
			_gapBefore = -1;
			_compiledTypeSize = -1;
			_sourcePositionOffset = 1;
		}

		/// <summary>
		/// Each value is passed through Convert.ToString, and AttributesValue is filled in the
		/// order of var.Attributes, so index i in both lists describes the same attribute.
		/// </summary>
		public static PersVariable FromCompilerVariable(IVariable var, int typeSize, uint crc)
		{
			PersVariable ret = new PersVariable
			{
				SourcePosition = System.Convert.ToString(var.SourcePosition.Position),
				SourcePositionOffset = (var.SourcePosition.PositionOffset),
				Attributes = var.Attributes,
				Initial = System.Convert.ToString(var.Initial),
				Name = System.Convert.ToString(var.OrgName),
				Type = System.Convert.ToString(var.Type),
				Address = System.Convert.ToString(var.Address),
				Comment = var.Comment,
				TypeUserdef = System.Convert.ToString(var.Type.Class),
				TypeSize = typeSize,
				TypeCRC = crc
			};
			foreach (string att in var.Attributes)
			{
				ret.AttributesValue.Add(var.GetAttributeValue(att));
			}
			return ret;
		}

		public static PersVariable FromExisting(PersVariable persVarOld, string stPersVarNewName)
		{
			PersVariable persVarNew = new PersVariable
			{
				SourcePosition = persVarOld.SourcePosition,
				SourcePositionOffset = persVarOld.SourcePositionOffset,
				Initial = persVarOld.Initial,
				Name = stPersVarNewName,
				Type = persVarOld.Type,
				Address = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).
					CompilerVersionGreaterEq(3, 5, 15, 0)? string.Empty : persVarOld.Address,
				Comment = persVarOld.Comment,
				TypeUserdef = persVarOld.TypeUserdef,
				TypeSize = persVarOld.TypeSize,
				TypeCRC = persVarOld.TypeCRC,
				CompiledTypeSize = persVarOld.CompiledTypeSize,
				GapBefore = persVarOld.GapBefore
			};

			// Names and values are rebuilt together, so dropping an attribute also drops its value
			// and the two lists stay aligned.
			List<string> newList = new List<string>();
			for (int i = 0; i < persVarOld.Attributes.Length; i++)
			{
				string stAtt = persVarOld.Attributes[i];

				string s;
				if (TryGetValue(stAtt, persVarOld.AttributesValue, i, out s))
				{
					newList.Add(stAtt);
					persVarNew.AttributesValue.Add(s);
				}
			}
			persVarNew.Attributes = newList.ToArray();

			return persVarNew;
		}

		private static bool TryGetValue(string stAtt, List<string> attributesValue, int index, out string s)
		{
			s = stAtt;
			if (!((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 21, 0))
			{
				return true;
			}

			if (stAtt == "symbol")
			{
				return false;
			}
			s = attributesValue[index];
			return true;
		}

		#region properties

		public string SourcePosition
		{
			get { return _sourcePosition; }
			set { _sourcePosition = value; }
		}

		public short SourcePositionOffset
		{
			get { return _sourcePositionOffset; }
			set { _sourcePositionOffset = value; }
		}

		public int GapBefore
		{
			get { return _gapBefore; }
			set { _gapBefore = value; }
		}

		public int CompiledTypeSize
		{
			get { return _compiledTypeSize; }
			set { _compiledTypeSize = value; }
		}

		public string[] Attributes
		{
			get { return _attributes; }
			set { _attributes = value; }
		}

		public List<string> AttributesValue
		{
			get { return _attributesValue; }
			set { _attributesValue = value; }
		}

		/// <summary>
		/// The stored form of AttributesValue. The setter appends to the current list, which is
		/// empty on a newly built object, so loading restores the saved order.
		/// </summary>
		[DefaultSerializationAttribute("attvalue")]
		[StorageVersion("3.4.4.20")]
		[DefaultDuplication(DuplicationMethod.Create)]
		string[] attrToSave
		{
			get
			{
				return _attributesValue.ToArray();
			}
			set
			{
				_attributesValue.AddRange(value);
			}
		}

		public string Initial
		{
			get { return _initial; }
			set { _initial = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public string Address
		{
			get { return _address; }
			set { _address = value; }
		}

		public string Comment
		{
			get { return _comment; }
			set { _comment = value; }
		}

		public string TypeUserdef
		{
			get { return _typeUserdef; }
			set { _typeUserdef = value; }
		}

		public int TypeSize
		{
			get { return _typesize; }
			set { _typesize = value; }
		}

		public uint TypeCRC
		{
			get { return _typeCRC; }
			set { _typeCRC = value; }
		}

		public bool DummyVar
		{
			get { return _bDummyVar; }
			set { _bDummyVar = value; }
		}

		#endregion properties

		/// <summary>
		/// Returns false when the counts differ; otherwise it compares every item except the last.
		/// Example: ["a","symbol"] and ["a","x"] are equal, ["a"] and ["b"] are equal because their
		/// only item is the last one, and two empty lists are equal.
		/// </summary>
		private static bool CompareStringListIgnoreLast(IList<string> a, IList<string> b)
		{
			// Do not compare the last item because "symbol" can be changed.
			if (a.Count != b.Count)
			{
				return false;
			}

			for (int i = 0; i < (b.Count - 1); i++)
			{
				if (a[i] != b[i])
				{
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// TypeSize, TypeCRC, TypeUserdef, DummyVar, GapBefore and CompiledTypeSize are left out,
		/// so entries that differ only in these count as equal. Attributes are compared in order,
		/// not as sets.
		/// </summary>
		public bool IsEqual(PersVariable other)
		{
			return other.Name == Name &&
				other.Type == Type &&
				other.Initial == Initial &&
				other.Address == Address &&
				other.SourcePosition == SourcePosition &&
				other.SourcePositionOffset == SourcePositionOffset &&
				other.Comment == Comment &&
				// Compare special strings for attributes. Do not compare special string for attribute "symbol"
				CompareStringListIgnoreLast(other.Attributes, Attributes) &&
				CompareStringListIgnoreLast(other.AttributesValue, AttributesValue)
				;
		}

		public override string ToString()
		{
			// Example: Name "x", Type "INT", size 2 and CRC 5 give "x : INT; // Size: 2 CRC: 5".
			return string.Format("{0} : {1}; // Size: {2} CRC: {3}", Name, Type, TypeSize, TypeCRC);
		}
	}
	#endregion PersistentVariableInfo
}
