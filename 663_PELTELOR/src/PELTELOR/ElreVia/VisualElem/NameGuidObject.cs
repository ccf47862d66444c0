using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>Implementation of the <see cref="INameGuidObject"/> interface</summary>
	/// <remarks>Inherits from <see cref="GenericObject2"/></remarks>

	[TypeGuid("{289D3E01-52C3-479d-B6DD-583809FA4592}")]
	[StorageVersion("3.3.0.0")]
	public class NameGuidObject : GenericObject2, INameGuidObject
	{
		/// <summary>
		/// The serialization names ObjectName and ObjectGuid are the keys in stored data; renaming
		/// them breaks reading existing data.
		/// </summary>
		[DefaultSerialization("ObjectName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Duplicate)]
		private string _stName;
		[DefaultSerialization("ObjectGuid")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Duplicate)]
		private Guid _guid;
		/// <summary>Creates a new instance of this class</summary>
		/// <remarks></remarks>
		public NameGuidObject() : base()
		{
			// A default-constructed object has an empty name and an empty Guid until the
			// properties are set, which the storage layer relies on when it creates instances
			// before filling fields.
			_stName = "";
			_guid = Guid.Empty;
		}
		/// <summary>Creates a new instance of this class</summary>
		/// <param name="stName">Name</param>
		/// <param name="guid">Guid</param>
		/// <remarks></remarks>
		public NameGuidObject(string stName, Guid guid) : base()
		{
			// No check is made here, so a null name is kept and later returned by ToString.
			_stName = stName;
			_guid = guid;
		}
		/// <summary>Name of the types description</summary>
		/// <remarks></remarks>
        public string Name 
        {
            get { return _stName; }
            set { _stName = value; }
        }
        /// <summary>Guid of the variable or type</summary>
        /// <remarks></remarks>
        public Guid Guid 
        {
            get { return _guid; }
            set { _guid = value; }
        }
		/// <summary>String representation</summary>
		/// <remarks></remarks>
		public override string ToString()
		{
			// The property grid and lists show the name only, so two entries with equal names look
			// alike even with different Guids.
			return _stName;
		}
	} // end class NameGuidObject
} // end namespace PELTELOR.ElreVia.VisualElem
