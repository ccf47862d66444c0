/*
 * Declares data holders for the visualization repository that exist to be stored. Each class
 * carries a type GUID and a storage version, and each field is written and read under the key
 * named in its DefaultSerialization attribute. DrawingProjectCode embeds a DynamicArrayMap, and
 * DrawingProjectElementEntry embeds StringNodeData and an array of DynamicArrayInformation. Apart
 * from one Guid accessor there is no logic, so changing a key string or a field type changes the
 * stored format.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// The ApplicationInfo class is used for internal persistency reasons only (type cannot be covered via type resolution)!
	/// </summary>
#region 
	[TypeGuid("{1047107C-67CE-4A71-87FA-3438CC8A6062}")]
    [StorageVersion("3.3.0.0")]
	class ApplicationPersistentInfo : GenericObject2
	{
        /// <summary>
        /// Uses the same key constant as DrawingProjectCode's application Guid field, so both are
        /// stored under AppGuid.
        /// </summary>
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization(DrawingProjectCode.CONST_ApplicationID)]
		Guid _gdApp;
        /// <summary>
        /// Plain read-write access to the stored Guid with no validation, so Guid.Empty is
        /// accepted.
        /// </summary>
        public Guid Guid { get => _gdApp; set => _gdApp = value; }
    }
#endregion

    [TypeGuid("{46A21AF3-1612-4DF5-94CD-ADC195168BAF}")]
    [StorageVersion("3.3.0.0")]
	public class DrawingProjectCode : GenericObject2
	{
		#region Constants
		/// <summary>
		/// Serialization keys for the fields below. Changing any value changes the key its field is
		/// stored under. Only the paint buffer key is public.
		/// </summary>
		public const string CONST_PaintBufferSizeID					= @"PaintBufferSize";
		internal const string CONST_ApplicationNameID				= @"AppName";
		internal const string CONST_ApplicationID					= @"AppGuid";
		internal const string CONST_RegisteredElementsID			= @"RegElems";
		internal const string CONST_DynamicArrayMap					= @"DynArrMap";
		#endregion

		/// <summary>
		/// The only field here without serialization or duplication attributes, so it is neither
		/// stored nor copied by those mechanisms.
		/// </summary>
		IMetaObject _MetaObject;
        [DefaultSerialization(CONST_PaintBufferSizeID)]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        uint _uiPaintBufferSize;
        [DefaultSerialization(CONST_ApplicationNameID)]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stAppName;
        [DefaultSerialization(CONST_ApplicationID)]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        Guid _gdApp;
        /// <summary>
        /// Created empty at construction, so the table exists before anything is added. This code
        /// does not fix the types of its keys or values.
        /// </summary>
        [DefaultSerialization(CONST_RegisteredElementsID)]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        Hashtable _htOfflineRegisteredTypes = new Hashtable ();
        /// <summary>
        /// Nested stored object, created empty with the owner.
        /// </summary>
        [DefaultSerialization(CONST_DynamicArrayMap)]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        DynamicArrayMap _damDynamicArrays = new DynamicArrayMap ();
    }

    [TypeGuid("{68E038A0-FC25-4DC0-9918-7FCF2416A499}")]
    [StorageVersion("3.3.0.0")]
    class DrawingProjectElementEntry : GenericObject2
    {
        [DefaultSerialization("RunIndex")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        int _iRunIndex;
        [DefaultSerialization("StringNodes")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        StringNodeData _stringNodes;
        [DefaultSerialization("AppName")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stApp;
        /// <summary>
        /// With these empty-array defaults, a newly constructed entry holds zero expressions and
        /// zero array descriptions rather than null.
        /// </summary>
        [DefaultSerialization("Expressions")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string[] _stsOfflineExpressions = new string[0];
        [DefaultSerialization("DynamicArrayInfo")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        DynamicArrayInformation[] _DynamicArrayInformation = new DynamicArrayInformation[0];
        /// <summary>
        /// Stored under the DynamicPointers key regardless of the field name, and created empty.
        /// </summary>
        [DefaultSerialization("DynamicPointers")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        Hashtable _REMOVEDynamicPointerMap = new Hashtable();
    }

    [TypeGuid("{6509DDDB-E987-4601-AFB3-76664B7AAC5E}")]
    [StorageVersion("3.3.0.0")]
    class DynamicArrayMap : GenericObject2
    {
        /// <summary>
        /// Declared as Hashtable but created as CaseInsensitiveHashtable, so key comparison comes
        /// from that subclass.
        /// </summary>
        [DefaultSerialization("Entries")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        Hashtable m_htKnownEntries = new CaseInsensitiveHashtable();
    }
}
