using System;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Represents all the initialization information needed to initialize a visual element.
	/// </summary>
	class VisualElemInitData : IVisualElemInitData
	{
		private ISignature _signature;
		private string _stIdentifier;
		private Guid _owningObjectGuid;
		private bool _bInitByDefault;
		private ISubElementType _subElementType;

		/// <summary>
		/// c'tor
		/// </summary>
		/// <param name="signature">Signature which represents a built-in type.</param>
		/// <param name="stIdentifier"></param>
		/// <param name="owningObjectGuid"></param>
		/// <param name="bInitByDefault"></param>
		/// <param name="subElementType"></param>
		public VisualElemInitData(ISignature signature, string stIdentifier, Guid owningObjectGuid, 
			bool bInitByDefault, ISubElementType subElementType)
		{
			_signature = signature;
			_stIdentifier = stIdentifier;
			_owningObjectGuid = owningObjectGuid;
			_bInitByDefault = bInitByDefault;
			_subElementType = subElementType;
		}

		/// <summary>
		/// Signature which represents a built-in type.
		/// </summary>
		public ISignature Signature
		{
			get { return _signature; }
		}
	
		public string Identifier
		{
			get { return _stIdentifier; }
		}

		public Guid OwningObjectGuid
		{
			get { return _owningObjectGuid; }
		}

		public bool InitByDefault
		{
			get { return _bInitByDefault; }
		}

		public ISubElementType SubElementType
		{
			get { return _subElementType; }
		}
	}

	/// <summary>
	/// Carries the repository type name instead of a signature; the base Signature is therefore
	/// always null for this class.
	/// </summary>
	class VisualElemInitDataWithRepository : VisualElemInitData, IVisualElemInitData2
	{
		private string _stType;
		public VisualElemInitDataWithRepository(string stType, string stIdentifier, Guid owningObjectGuid,
			bool bInitByDefault, ISubElementType subElementType)
			: base(null, stIdentifier, owningObjectGuid, bInitByDefault, subElementType)
		{
			_stType = stType;
		}

		public string TypeName
		{
			get
			{
				return _stType;
			}
		}
	}

	/// <summary>
	/// This class holds information about sub element types.
	/// </summary>
	class SubElementType : ISubElementType
	{
		/// <summary>
		/// Holds the enum member name taken from the repository together with the chosen value;
		/// both are stored unchecked.
		/// </summary>
		string _stEnumMemberName; // example: Xxx
		string _stEnumValue;	// example: Pass_words

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stEnumMemberName"></param>
		/// <param name="stEnumValue"></param>
		public SubElementType(string stEnumMemberName, string stEnumValue)
		{
			_stEnumMemberName = stEnumMemberName;
			_stEnumValue = stEnumValue;
		}

		public string EnumMemberName
		{
			get { return _stEnumMemberName; }
		}

		public string EnumValue
		{
			get { return _stEnumValue; }
		}
	}
}
