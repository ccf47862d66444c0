using System;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.LanguageModel;

/// <summary>
/// Contains the factory and initialization data implementation for the builtin visual elements and visuals.
/// </summary>
namespace PELTELOR.ElreVia.VisualEditor
{
    #region VisualElemFactory

    /// <summary>
    /// Creates instances of visual editor elements.
    /// </summary>
    public class VisualElemFactory
    {
        /// <summary>
        /// The element name of a group box.
        /// </summary>
        public const string GroupBoxElementName = "GroupBox";

        /// <summary>
        /// The element name of a group.
        /// </summary>
        public const string GroupElementName = "Group";

        /// <summary>
        /// The type name of a group element.
        /// </summary>
        public const string GroupElementTypeName = "VisuFbGroup";

        #region Create

        /// <summary>
        /// Creates an instance of a visual element.
        /// </summary>
        /// <param name="element">Identifies the visual element type.</param>
        /// <param name="stIdent">
        /// An identifier which can be used to address the new created visual element.
        /// </param>
		/// <param name="nId">
		/// The element ID. Not always filled! See to which <seealso cref="IVisualElemInitData5.Id"/> for further information.
		/// </param>
        /// <param name="context">
        /// Describes the context in which the visual element is contained.
        /// </param>
        /// <param name="bInitByDefault">
        /// If <see langword="true" /> the visual element will de initializied by its element identification e.g its <see cref="IVisualElementIdentification1.DefaultValues" />.
        /// <seealso cref="IVisualElemInitData2.InitByDefault" />
        /// </param>
        /// <param name="stSubElement">
        /// Special information for elements which can contain more than one visual representation.
        /// Can be set to <see langwword="null" />, if this information should be ignored.
		/// The value 'null' is for normal elements without sub-elements
        /// </param>
        /// <param name="hotkeysProvider">Provider for available hotkeys in visualization.</param>
        /// <param name="hotkeysConfig">Configuration of hotkeys in visualization.</param>
        /// <returns>
        /// The new instance of the visu element.
        /// </returns>
		public IVisualElem Create(IVisualElementIdentification element,
				string stIdent,
				int nId,
				IVisualElemEditiorContext context,
				bool bInitByDefault,
				string stSubElement,
				PELTELOR.ElreVia.VisualObject.IAvailableHotkeysProvider hotkeysProvider,
                PELTELOR.ElreVia.VisualObject.IHotkeysConfiguration hotkeysConfig)
        {
            // context has no runtime null check. In release builds a null context fails when
            // ProjectHandle is read below.
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            Debug.Assert(context != null, "context != null");

            IVisualElem12 elem = APEnvironment.CreateGenericVisualElem();
            // The editor context is set before Init, so the element already has it while its
            // initialization data is applied.
            elem.SetEditorContext(context);

            // A null stSubElement means a plain element. Otherwise the element's SubElementMember
            // is paired with the chosen value, such as one of its SubElementTypes entries.
            SubElementType subElementType = (stSubElement != null) ? new SubElementType(element.SubElementMember, stSubElement) : null;
            // The type is given by TypeName; the signature passed on to VisualElemInitData is
            // always null for this class.
            IVisualElemInitData initData = new VisualElemInitDataWithRepository( element.TypeName
                                                                    , stIdent
																	, nId
                                                                    , context.ProjectHandle
                                                                    , context.ObjectGuid
                                                                    , bInitByDefault
                                                                    , subElementType, hotkeysProvider, hotkeysConfig);
            elem.Init(initData);
            return elem;
        }

		#endregion
	}
	#endregion

    #region VisualElemInitData

    /// <summary>
    /// Stores the information which is needed to initialize a visual element after it was created.
    /// You can use this class to pass additional information to your visual element during creation.
    /// </summary>
    public class VisualElemInitData : IVisualElemInitData
    {
        /// <summary>
        /// Immutable holder. Every value is returned exactly as passed to the constructor, and
        /// nothing is validated, so null identifier, signature or sub element type pass through.
        /// </summary>
        private ISignature _signature;
        private string _stIdentifier;
        private Guid _owningObjectGuid;
        private int _iProjectHandle;
        private bool _bInitByDefault;
        private ISubElementType _subElementType;

        /// <summary>
        /// Creates a new instance of the <see cref="VisualElemInitData"/> class.
        /// </summary>
        /// <param name="signature">Signature of the visual element.</param>
        /// <param name="stIdentifier">Identifier for the addressing of the visu element's object representation.</param>
        /// <param name="iProjectHandle">Provides the id of the owning project</param>
        /// <param name="owningObjectGuid">
        /// Identifies the object whichs visualization contains this visu element.
        /// </param>
        /// <param name="bInitByDefault">
        /// If <see langword="true" /> the visual element will de initializied by its element identification's <see cref="IVisualElementIdentification1.DefaultValues" />.
        /// <seealso cref="IVisualElemInitData2.InitByDefault" />
        /// </param>
        /// <param name="subElementType">
        /// Needed for visual elements which can represent multiple diagram types.
        /// </param>
        public VisualElemInitData(ISignature signature, string stIdentifier, int iProjectHandle, Guid owningObjectGuid, bool bInitByDefault, ISubElementType subElementType)
        {
            _signature = signature;
            _stIdentifier = stIdentifier;
            _iProjectHandle = iProjectHandle;
            _owningObjectGuid = owningObjectGuid;
            _bInitByDefault = bInitByDefault;
            _subElementType = subElementType;
        }

		/// <summary>
		/// Gets the signature of the visual element.
		/// </summary>
		public ISignature Signature
		{
			get { return _signature; }
		}

        /// <summary>
        /// Identifier for the addressing of the visu element's object representation.
        /// </summary>
        /// <remarks>
        /// If <see langword="null" /> the visual element has no official identifier.
        /// An identifier can be set later.
        /// </remarks>
        public string Identifier
        {
            get { return _stIdentifier; }
        }

        /// <summary>
        /// The value which was passed in the constructor to this instance.
        /// </summary>
        public Guid OwningObjectGuid
        {
            get { return _owningObjectGuid; }
        }

        /// <summary>
        /// The value which was passed in the constructor to this instance.
        /// </summary>
        public int ProjectHandle
        {
            get { return _iProjectHandle; }
        }

        /// <summary>
        /// The value which was passed in the constructor to this instance.
        /// </summary>
        public bool InitByDefault
        {
            get { return _bInitByDefault; }
        }

        /// <summary>
        /// The value which was passed in the constructor to this instance.
        /// </summary>
        public ISubElementType SubElementType
        {
            get { return _subElementType; }
        }
    }

	#endregion

    #region VisualElemInitDataWithRepository

    /// <summary>
    /// Stores the information which is needed to initialize a visual element after it was created.
    /// Initialisation data first used for visualisation repository containing more infos then the base class can handle
    /// </summary>
    public class VisualElemInitDataWithRepository : VisualElemInitData, IVisualElemInitData5, IVisualElemInitData4, IVisualElemInitData3, IVisualElemInitData2, IVisualElemInitData
    {
        private string _stType;
		private int _nId;

        /// <summary>
        /// Kept as their concrete types but exposed as object through IVisualElemInitData5.
        /// </summary>
        PELTELOR.ElreVia.VisualObject.IAvailableHotkeysProvider _hotkeysProvider;
        PELTELOR.ElreVia.VisualObject.IHotkeysConfiguration _hotkeysConfig;

        /// <summary>
        /// Creates a new instance of the <see cref="VisualElemInitData"/> class.
        /// </summary>
        /// <param name="stType">Type name of the visual element</param>
        /// <param name="stIdentifier">Identifier for the addressing of the visu element's object representation.</param>
		/// <param name="nId">
		/// The element ID.
		/// </param>
        /// <param name="iProjectHandle">Provides the id of the owning project</param>
        /// <param name="owningObjectGuid">
        /// Identifies the object whichs visualization contains this visu element.
        /// </param>
        /// <param name="bInitByDefault">
        /// If <see langword="true" /> the visual element will de initializied by its element identification's <see cref="IVisualElementIdentification1.DefaultValues" />.
        /// <seealso cref="IVisualElemInitData2.InitByDefault" />
        /// </param>
        /// <param name="subElementType">
        /// Needed for visual elements which can represent multiple diagram types.
        /// </param>
        /// <param name="hotkeysProvider">Provider for available hotkeys in visualization.</param>
        /// <param name="hotkeysConfig">Configuration of hotkeys in visualization.</param>
        public VisualElemInitDataWithRepository(string stType, string stIdentifier, int nId, int iProjectHandle, Guid owningObjectGuid, bool bInitByDefault, ISubElementType subElementType, PELTELOR.ElreVia.VisualObject.IAvailableHotkeysProvider hotkeysProvider, PELTELOR.ElreVia.VisualObject.IHotkeysConfiguration hotkeysConfig)
			: base(null, stIdentifier, iProjectHandle, owningObjectGuid, bInitByDefault, subElementType)
        {
            _stType = stType;
			_nId = nId;
            _hotkeysProvider = hotkeysProvider;
            _hotkeysConfig = hotkeysConfig;
		}

		#region IVisualElemInitData5 Members

        /// <summary>Type name of element</summary>
        public string TypeName
		{
			get{ return _stType;}
		}
		/// <summary>
		/// The heap handle of the optional visualization element ID string.
		/// </summary>
		public int Id
		{
			// Returned unchanged; VisualElemFactory.Create passes nId on without checking whether
			// it is filled.
			get { return _nId; }
		}

        /// <summary>Returns a provider for available hotkeys in visualization.
        ///</summary>
        public object AvailableHotkeysProvider
        {
            get { return _hotkeysProvider; }
        }

        /// <summary>Returns a configuration of hotkeys in visualization.</summary>
        public object HotkeysConfiguration
        {
            get { return _hotkeysConfig; }
        }

        #endregion
	}

	#endregion

    #region SubElementType

    /// <summary>
    /// Utility class for initialization.
    /// </summary>
    /// <remarks>
    /// Used to keep information about a sub element type.
    /// </remarks>
    public class SubElementType : ISubElementType
    {
        /// <summary>
        /// Plain pair of enum member name and value. Neither string is checked for null.
        /// </summary>
        private string _stEnumMemberName;
        private string _stEnumValue;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stEnumMemberName">Name of the enumerator.</param>
        /// <param name="stEnumValue">Value of the enumerator.</param>
        public SubElementType(string stEnumMemberName, string stEnumValue )
        {
            _stEnumMemberName = stEnumMemberName;
            _stEnumValue = stEnumValue;
        }

        /// <summary>
        /// Returns the enumerator name 
        /// </summary>
        public string EnumMemberName
        {
            get
            {
                return _stEnumMemberName;
            }
        }

        /// <summary>
        /// Returns the ISubElement value 
        /// </summary>
        public string EnumValue
        {
            get
            {
                return _stEnumValue;
            }
        }
    }
	#endregion
}
