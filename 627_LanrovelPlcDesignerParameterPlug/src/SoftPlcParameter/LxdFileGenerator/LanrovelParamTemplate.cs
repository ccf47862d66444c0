namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using Lanrovel.PlcDesigner.Utilities.Contracts;
    using PELTELOR.ElreVia.Core.LanguageModel;

    internal partial class LanrovelParamTemplate
    {
        #region Enums

        /// <summary>
        /// Enumertion for parameter access.
        /// </summary>
        public enum ParAccess
        {
            /// <summary>
            /// Read only.
            /// </summary>
            ro,

            /// <summary>
            /// Write only.
            /// </summary>
            wo,

            /// <summary>
            /// Read / write.
            /// </summary>
            rw
        }

        /// <summary>
        /// Enumertion for attributes.
        /// </summary>
        public enum ParAttributes
        {
            /// <summary>
            /// No attribute set.
            /// </summary>
            None = 0,

            /// <summary>
            /// Parameter is invisible in user interface
            /// </summary>
            Invisible = 1,

            /// <summary>
            /// Parameter is persistent stored in the device.
            /// </summary>
            Persistent = 2,

            /// <summary>
            /// Parameter is inhibited for external controller
            /// </summary>
            ControllerInhibit = 3,

            /// <summary>
            /// Device sends event if the parameter changes
            /// </summary>
            SendChangedEvent = 4,

            /// <summary>
            /// Parameter can be used for recorder access
            /// </summary>
            OscilloscopeAccess = 5,

            /// <summary>
            /// Parameter can be used for mapping receive pdo
            /// </summary>
            MappingRx = 6,

            /// <summary>
            /// Parameter can be used for mapping transmit pdo
            /// </summary>
            MappingTx = 7,

            /// <summary>
            /// The parameter has overwritten another parameter
            /// </summary>
            ParameterOverwritten = 8,

            /// <summary>
            /// The parameter is an extended parameter
            /// </summary>
            ExtendedParameter = 9,

            /// <summary>
            /// The parameter is an mirror parameter
            /// </summary>
            MirrorParameter = 10
        }

        /// <summary>
        /// Enumeration for parameter type.
        /// </summary>
        public enum ParamType
        {
            /// <summary>
            /// Linear parameter
            /// Using min and max value.
            /// Unit dependent.
            /// </summary>
            Linear = 0,

            /// <summary>
            /// Selection list.
            /// Select/Allowed list.
            /// </summary>
            AllowedList = 1,

            /// <summary>
            /// Visible string
            /// </summary>
            String = 2,

            /// <summary>
            /// Bit coded parameter list.
            /// </summary>
            BitCoded = 3
        }

        #endregion

        #region Fields

        /// <summary>
        /// Name of variable from variable EnumInfo.
        /// </summary>
        public const string AxisSelectionParameterEnuminfoItem = "AutoCodeDevID";

        /// <summary>
        /// Name of datatype visible string.
        /// </summary>
        public const string VisibleString = "VISIBLE_STRING";

        /// <summary>
        /// Default string length.
        /// </summary>
        private const uint DefaultStringLength = 80;

        /// <summary>
        ///  Item name in pragma attribute for variable name
        /// </summary>
        private const string ItemNameVariable = "VAR";

        /// <summary>
        ///  Item name in pragma attribute for index offset
        /// </summary>
        private const string ItemNameIndexOffset = "INDEX-OFFSET";

        /// <summary>
        ///  Item name in pragma attribute for subindex
        /// </summary>
        private const string ItemNameSubindex = "SUBINDEX";

        /// <summary>
        ///  Item name in pragma attribute for default value
        /// </summary>
        private const string ItemNameDefault = "VALUE";

        /// <summary>
        ///  Item name in pragma attribute for display name
        /// </summary>
        private const string ItemNameDisplayName = "DISPLAYNAME";

        /// <summary>
        ///  Item name in pragma attribute for display name de
        /// </summary>
        private const string ItemNameDisplayNameDe = "DISPLAYNAME_DE";

        /// <summary>
        ///  Item name in pragma attribute for data type
        /// </summary>
        private const string ItemNameType = "TYPE";

        /// <summary>
        ///  Item name in pragma attribute for unit
        /// </summary>
        private const string ItemNameUnit = "UNIT";

        /// <summary>
        ///  Item name in pragma attribute for unit de
        /// </summary>
        private const string ItemNameUnitDe = "UNIT_DE";

        /// <summary>
        ///  Item name in pragma attribute for unit factor
        /// </summary>
        private const string ItemNameUnitFactor = "UNITFACTOR";

        /// <summary>
        ///  Item name in pragma attribute for min value
        /// </summary>
        private const string ItemNameMin = "MIN";

        /// <summary>
        ///  Item name in pragma attribute for max value
        /// </summary>
        private const string ItemNameMax = "MAX";

        /// <summary>
        ///  Item name in pragma attribute for bit coding
        /// </summary>
        private const string ItemNameBitCoding = "BITCODING";

        /// <summary>
        ///  Item name in pragma attribute for bit codind de
        /// </summary>
        private const string ItemNameBitCodingDe = "BITCODING_DE";

        /// <summary>
        ///  Item name in pragma attribute for acces
        /// </summary>
        private const string ItemNameAccess = "ACCESS";

        /// <summary>
        ///  Item name in pragma attribute for enum info
        /// </summary>
        private const string ItemNameEnumInfo = "ENUMINFO";

        /// <summary>
        ///  Item name in pragma attribute for enum info de
        /// </summary>
        private const string ItemNameEnumInfoDe = "ENUMINFO_DE";

        /// <summary>
        ///  Item name in pragma attribute for attributes
        /// </summary>
        private const string ItemNameAttributes = "ATTRIBUTES";

        /// <summary>
        ///  Item name in pragma attribute for symbol id
        /// </summary>
        private const string ItemNameCSource = "CSOURCE";

        /// <summary>
        ///  Item name in pragma attribute for user class
        /// </summary>
        private const string ItemNameUserClass = "USERCLASS";

        /// <summary>
        ///  Item name in pragma attribute for description
        /// </summary>
        private const string ItemNameDescription = "DESCRIPTION";

        /// <summary>
        ///  Item name in pragma attribute for category
        /// </summary>
        private const string ItemNameCategory = "CATEGORY";

        /// <summary>
        ///  Item name in pragma attribute for scale routine
        /// </summary>
        private const string ItemNameScaleroutine = "SCALEROUTINE";

        /// <summary>
        ///  Item name in pragma attribute for menu item
        /// </summary>
        private const string ItemNameMenuItem = "MENUITEM";

        /// <summary>
        /// The compile context.
        /// </summary>
        private ICompileContext compileContext;

        /// <summary>
        /// The signature of the variable.
        /// </summary>
        private ISignature signature;

        /// <summary>
        /// All variable of the current function block program.
        /// </summary>
        protected Dictionary<string, IVariable> allVariablesOfFB;

        /// <summary>
        /// Is fix comma.
        /// </summary>
        private bool isFixPoint;
        
        /// <summary>
        /// Has oscilloscope access attribute.
        /// </summary>
        private bool oscilloscopeAccess;

        /// <summary>
        /// Parameter has parameter list <see cref="Fix32OverloadAttribute"/>
        /// </summary>
        private Fix32OverloadAttribute Fix32OverloadAttribute;

        /// <summary>
        /// Entry list for bit coded list (english).
        /// </summary>
        private BitCodedListEntry[] bitCodedTextList;

        /// <summary>
        /// Entry list for bit coded list (german).
        /// </summary>
        private BitCodedListEntry[] bitCodedTextList_DE;

        /// <summary>
        /// Max value string from the pragma attribute.
        /// </summary>
        private string strMaxParse;

        /// <summary>
        /// Min value string from the pragma attribute.
        /// </summary>
        private string strMinParse;

        /// <summary>
        /// Parameter is a mirror parameter.
        /// </summary>
        private bool mirrorParameter;

        /// <summary>
        /// Parameter is an extended parameter.
        /// </summary>
        private bool extendedParameter;

        /// <summary>
        /// IEC data type of the variable.
        /// </summary>
        private TypeClass dataType = TypeClass.UNDEFINED;

        /// <summary>
        /// Name of the variable.
        /// </summary>
        private string variableName = string.Empty;

        /// <summary>
        /// Entry list for selection list (english).
        /// </summary>
        private List<SelectListEntry> selectTextList = new List<SelectListEntry>();

        /// <summary>
        /// Entry list for selection list (german).
        /// </summary>
        private List<SelectListEntry> selectTextList_DE = new List<SelectListEntry>();

        /// <summary>
        /// List of the pragma attributes.
        /// </summary>
        private List<ParAttributes> attributeList = new List<ParAttributes>();

        /// <summary>
        /// Hierarchy of the variable for calculating the data location.
        /// </summary>
        private List<DataLocationHierachyInfo> variableHierarchy = new List<DataLocationHierachyInfo>();
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LanrovelParamTemplate"/> class.
        /// </summary>
        public LanrovelParamTemplate(ICompileContext compileContext, ISignature signature, Dictionary<string, IVariable> allVariablesOfFB)
        {
            this.compileContext = compileContext;
            this.signature = signature;
            this.allVariablesOfFB = allVariablesOfFB;
            this.Numerator = 1;
            this.Denorminator = 1;
            this.Access = ParAccess.rw;
            this.DisplayName = "Unknown";
            this.DataLocationOffset = -1;
            this.MenuItem = -1;
        }

        #endregion

        #region class SelectListEntry

        /// <summary>
        /// An entry for a selection list.
        /// </summary>
        public class SelectListEntry
        {
            /// <summary>
            /// Gets or sets value.
            /// </summary>
            public long Value { get; set; }

            /// <summary>
            /// Gets or sets text.
            /// </summary>
            public string Text { get; set; }
        }

        #endregion

        /// <summary>
        /// An entry for a bit coded parameter list.
        /// </summary>
        public class BitCodedListEntry
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="BitCodedListEntry"/> class.
            /// </summary>
            /// <param name="bit">Bit value.</param>
            /// <param name="text">Text definition.</param>
            /// <param name="definedInPragma">Defined in pragma.</param>
            public BitCodedListEntry(int bit, string text, bool definedInPragma)
            {
                this.Bit = bit;
                this.Text = text;
                this.DefinedInPragma = definedInPragma;
            }

            /// <summary>
            /// Gets the Bit.
            /// </summary>
            public int Bit { get; private set; }

            /// <summary>
            /// Gets the Text.
            /// </summary>
            public string Text { get; private set; }

            /// <summary>
            /// Gets a value indicating whether the value is defined in pragma.
            /// </summary>
            public bool DefinedInPragma { get; private set; }
        }

        /// <summary>
        /// Data location hierachy information
        /// </summary>
        public class DataLocationHierachyInfo
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="DataLocationHierachyInfo"/> class.
            /// </summary>
            /// <param name="variable">Variable.</param>
            public DataLocationHierachyInfo(IVariable variable)
            {
                this.Variable = variable;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="DataLocationHierachyInfo"/> class.
            /// </summary>
            /// <param name="variable">Variable.</param>
            /// <param name="arrayIndex">Index of array.</param>
            public DataLocationHierachyInfo(IVariable variable, int arrayIndex)
            {
                this.Variable = variable;
                this.ArrayIndex = arrayIndex;
            }

            /// <summary>
            /// Gets or sets variable.
            /// </summary>
            public IVariable Variable { get; set; }

            /// <summary>
            /// Gets or sets array index.
            /// </summary>
            public int ArrayIndex { get; set; }
        }

        #region Properties

        /// <summary>
        /// Get the pragma attributes.
        /// </summary>
        public List<ParAttributes> Attributes
        {
            get
            {
                return this.attributeList;
            }
        }

        /// <summary>
        /// Gets or sets the menu item.
        /// </summary>
        public int MenuItem { get; set; } = -1;
        
        /// <summary>
        /// Gets or sets variable info.
        /// </summary>
        public IVariable Variable { get; set; }

        /// <summary>
        /// Gets or sets index offset.
        /// </summary>
        public ushort IndexOffset { get; set; }

        /// <summary>
        /// Gets or sets subindex.
        /// </summary>
        public byte Subindex { get; set; }

        /// <summary>
        /// Gets or sets defalut value.
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Gets a value indicating whether default value defined in pragma.
        /// </summary>
        public bool DefaultValueInPragma { get; private set; }

        /// <summary>
        /// Gets or sets display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets display name german.
        /// </summary>
        public string DisplayName_DE { get; set; }

        /// <summary>
        /// Gets or sets description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets data type string.
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is a fixed comma parameter.
        /// </summary>
        public bool IsFixPoint
        {
            get
            {
                if (this.isFixPoint && this.Fix32OverloadAttribute == null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets extern value type string.
        /// </summary>
        public string DataTypeExternFixPoint { get; set; }

        /// <summary>
        /// Gets or sets access.
        /// </summary>
        public ParAccess Access { get; set; }

        /// <summary>
        /// Gets or sets parameter type.
        /// </summary>
        public ParamType ParameterType { get; set; }

        /// <summary>
        /// Gets or sets unit.
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// Gets or sets unit german.
        /// </summary>
        public string Unit_DE { get; set; }

        /// <summary>
        /// Gets or sets minimum value.
        /// the value can stored in long 64 or double 64.
        /// If the selection list contains a value greater long max,
        /// the double 64 will be used.
        /// </summary>
        public object MinValue { get; set; }

        /// <summary>
        /// Gets a value indicating whether default value defined in pragma.
        /// </summary>
        public bool MinValueInPragma { get; private set; }

        /// <summary>
        /// Gets or sets maximum value.
        /// the value can stored in long 64 or double 64.
        /// If the selection list contains a value greater long max,
        /// the double 64 will be used.
        /// </summary>
        public object MaxValue { get; set; }

        /// <summary>
        /// Gets a value indicating whether max value defined in pragma.
        /// </summary>
        public bool MaxValueInPragma { get; private set; }

        /// <summary>
        /// Gets or sets user class attribute.
        /// </summary>
        public string UserClass { get; set; }

        /// <summary>
        /// Gets or sets parameter category.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets numerator.
        /// </summary>
        public uint Numerator { get; set; }

        /// <summary>
        /// Gets or sets denorminator.
        /// </summary>
        public uint Denorminator { get; set; }

        /// <summary>
        /// Gets or sets string length.
        /// </summary>
        public uint StringLength { get; set; }

        /// <summary>
        /// Gets variable name.
        /// </summary>
        public string VariableName
        {
            get { return this.variableName; }
        }

        /// <summary>
        /// Gets or sets data location offset.
        /// </summary>
        public int DataLocationOffset { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether parameter is axis selection parameter.
        /// </summary>
        public bool AxisSelectionParameter { get; set; }

        /// <summary>
        /// Gets a value indicating whether the device supports fixed comma format.
        /// </summary>
        public bool DeviceSupportsFixComma { get; private set; }

        /// <summary>
        /// Gets entry list for selection list (english).
        /// </summary>
        public List<SelectListEntry> SelectTextList
        {
            get { return this.selectTextList; }
        }

        /// <summary>
        /// Gets entry list for selection list (german).
        /// </summary>
        public List<SelectListEntry> SelectTextList_DE
        {
            get { return this.selectTextList_DE; }
        }

        /// <summary>
        /// Gets entry list for bit coded list (english).
        /// </summary>
        public BitCodedListEntry[] BitCodedTextList
        {
            get { return this.bitCodedTextList; }
        }

        /// <summary>
        /// Gets entry list for bit coded list (german).
        /// </summary>
        public BitCodedListEntry[] BitCodedTextList_DE
        {
            get { return this.bitCodedTextList_DE; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Parse pragma attribute content.
        /// </summary>
        /// <param name="compileContext">The compiling context.</param>
        /// <param name="pragmaAttributeValue">String contains the attribute content.</param>
        /// <param name="devDescCustomItemsPlc">The custom device description items.</param>
        /// <param name="compilerVersionManager">The compiler version manager.</param>
        /// <param name="errorMessage">Output. Error message in case of an error.</param>
        /// <returns>Returns true if the content is well formed.</returns>
        internal bool Parse(ICompileContext compileContext, string pragmaAttributeValue, IDevDescCustomItemsPlc devDescCustomItemsPlc, ICompilerVersionManager7 compilerVersionManager, out string errorMessage)
        {
            errorMessage = string.Empty;

            List<BitCodedListEntry> bitCodedListTemp = null;
            List<BitCodedListEntry> bitCodedListTemp_DE = null;
            this.strMaxParse = null;
            this.strMinParse = null;
            string strDefaultValue = null;
            bool useInParaList = false;
            bool useInExtendedParaList = false;

            List<LxdGeneratorHelpFunctions.NameValuePair> pragmaAttribute = LxdGeneratorHelpFunctions.SplitAttributeValues(pragmaAttributeValue);

            foreach (var nvp in pragmaAttribute)
            {
                string strValue = LxdGeneratorHelpFunctions.RemoveStringMarks(nvp.Value);

                if (strValue == null)
                {
                    errorMessage = LxdGeneratorHelpFunctions.CreateErrorValueMessage(nvp, ResourceLxd.LxdErrorNoString);
                    return false;
                }

                // An empty value is skipped as if the item were absent. This is why the empty
                // checks under MAX and MIN below can never fail.
                if (strValue == string.Empty)
                {
                    continue;
                }

                ushort usValue;
                byte bValue;
                string varName;
                string[] attributes;
                // Item names are matched case-insensitively. A repeated item overwrites the
                // earlier one, except ENUMINFO, which appends to the same list.
                switch (nvp.Name.ToUpper())
                {
                    case ItemNameVariable:
                        varName = string.Empty;
                        if (!this.GetVariable(compileContext, strValue, out varName))
                        {
                            errorMessage = varName;
                            return false;
                        }

                        break;
                    case ItemNameIndexOffset:
                        if (!ushort.TryParse(strValue, out usValue))
                        {
                            errorMessage = LxdGeneratorHelpFunctions.CreateErrorValueMessage(nvp, ResourceLxd.LxdErrorParseValue);
                            return false;
                        }

                        this.IndexOffset = usValue;
                        break;
                    case ItemNameSubindex:
                        bValue = 0;
                        if (!byte.TryParse(strValue, out bValue))
                        {
                            errorMessage = LxdGeneratorHelpFunctions.CreateErrorValueMessage(nvp, ResourceLxd.LxdErrorParseValue);
                            return false;
                        }

                        this.Subindex = bValue;
                        break;
                    case ItemNameDefault:
                        strDefaultValue = strValue;
                        this.DefaultValueInPragma = true;
                        useInParaList = true;
                        break;
                    case ItemNameDisplayName:
                        this.DisplayName = strValue;
                        useInParaList = true;
                        useInExtendedParaList = true;
                        break;
                    case ItemNameDisplayNameDe:
                        this.DisplayName_DE = strValue;
                        useInParaList = true;
                        useInExtendedParaList = true;
                        break;
                    case ItemNameUnit:
                        this.Unit = strValue;
                        useInParaList = true;
                        useInExtendedParaList = true;
                        break;
                    case ItemNameUnitDe:
                        this.Unit_DE = strValue;
                        useInParaList = true;
                        useInExtendedParaList = true;
                        break;
                    case ItemNameType:
                        TypeClass tc = this.ConvertStringToIecType(strValue);

                        this.DataTypeExternFixPoint = this.ConvertIecTypeToLxdType(tc);
                        if (this.DataTypeExternFixPoint == null)
                        {
                            errorMessage = string.Format(ResourceLxd.LxdErrorDataType, strValue);
                            return false;
                        }

                        useInParaList = true;
                        useInExtendedParaList = true;
                        break;
                    case ItemNameUnitFactor:
                        if (!this.CalculateUnitFactor(nvp.Name, strValue, out errorMessage))
                        {
                            return false;
                        }

                        useInParaList = true;
                        useInExtendedParaList = true;
                        break;
                    case ItemNameMax:
                        if (strValue != string.Empty)
                        {
                            this.strMaxParse = strValue;
                            this.MaxValueInPragma = true;
                        }

                        useInParaList = true;
                        break;
                    case ItemNameMin:
                        if (strValue != string.Empty)
                        {
                            this.strMinParse = strValue;
                            this.MinValueInPragma = true;
                        }

                        useInParaList = true;
                        break;
                    case ItemNameAccess:
                        switch (strValue.ToUpper())
                        {
                            case "RO":
                                this.Access = ParAccess.ro;
                                break;
                            case "RW":
                                this.Access = ParAccess.rw;
                                break;
                            case "WO":
                                this.Access = ParAccess.wo;
                                break;
                            // An unknown ACCESS value sets errorMessage but does not return false.
                            // The previous Access value is kept, and the message can be
                            // overwritten by a later item.
                            default:
                                errorMessage = LxdGeneratorHelpFunctions.CreateErrorValueMessage(nvp, ResourceLxd.LxdErrorParseValue);
                                break;
                        }

                        useInParaList = true;
                        useInExtendedParaList = true;
                        break;
                    case ItemNameEnumInfo:
                        if (!this.GetSelectList(nvp, strValue, this.selectTextList, out errorMessage))
                        {
                            return false;
                        }

                        useInParaList = true;
                        break;
                    case ItemNameEnumInfoDe:
                        if (!this.GetSelectList(nvp, strValue, this.selectTextList_DE, out errorMessage))
                        {
                            return false;
                        }

                        useInParaList = true;
                        break;
                    case ItemNameBitCoding:
                        if (!this.GetBitCodedList(nvp, strValue, out bitCodedListTemp, out errorMessage))
                        {
                            return false;
                        }

                        useInParaList = true;
                        break;
                    case ItemNameBitCodingDe:
                        if (!this.GetBitCodedList(nvp, strValue, out bitCodedListTemp_DE, out errorMessage))
                        {
                            return false;
                        }

                        useInParaList = true;
                        break;
                    // An ATTRIBUTES item replaces any earlier attribute list. The local flags stop
                    // a letter repeated within one item, such as "P;P", from adding a duplicate
                    // entry.
                    case ItemNameAttributes:
                        bool controllerInhibit = false;
                        bool invisible = false;
                        bool persistant = false;
                        bool sendChangedEvent = false;
                        bool MappingRx = false;
                        bool MappingTx = false;
                        bool ParameterOverwritten = false;
                        bool ExtendedParameter = false;
                        bool MirrorParameter = false;
                        this.oscilloscopeAccess = false;
                        this.attributeList.Clear();
                        // An empty segment, such as the one from a trailing ';', falls into the
                        // default case below and fails the whole parse.
                        attributes = strValue.Split(';');
                        for (int i = 0; i < attributes.Length; i++)
                        {
                            string attribute = attributes[i];
                            switch (attribute.ToUpper())
                            {
                                case "C":
                                    if (!controllerInhibit)
                                    {
                                        this.attributeList.Add(ParAttributes.ControllerInhibit);
                                    }

                                    controllerInhibit = true;
                                    useInParaList = true;
                                    useInExtendedParaList = true;
                                    break;
                                case "I":
                                    if (!invisible)
                                    {
                                        this.attributeList.Add(ParAttributes.Invisible);
                                    }

                                    invisible = true;
                                    useInParaList = true;
                                    useInExtendedParaList = true;
                                    break;
                                case "P":
                                    if (!persistant)
                                    {
                                        this.attributeList.Add(ParAttributes.Persistent);
                                    }

                                    persistant = true;
                                    useInParaList = true;
                                    useInExtendedParaList = true;                                    
                                    break;
                                case "E":
                                    if (!sendChangedEvent)
                                    {
                                        this.attributeList.Add(ParAttributes.SendChangedEvent);
                                    }

                                    sendChangedEvent = true;
                                    useInParaList = true;
                                    useInExtendedParaList = true;
                                    break;
                                // F does not add an entry to attributeList. It sets the fix point
                                // flag, and device support is recorded only when the device
                                // description reports the feature.
                                case "F":
                                    this.isFixPoint = true;
                                    if (devDescCustomItemsPlc != null && devDescCustomItemsPlc.SoftPlcParaMgrFixPoint.IsSupported)
                                    {
                                        this.DeviceSupportsFixComma = true;
                                    }

                                    useInParaList = true;
                                    useInExtendedParaList = true;
                                    break;
                                case "O":
                                    if (!this.oscilloscopeAccess)
                                    {
                                        this.attributeList.Add(ParAttributes.OscilloscopeAccess);
                                    }

                                    this.oscilloscopeAccess = true;
                                    useInParaList = true;
                                    useInExtendedParaList = true;
                                    break;
                                case "R":
                                    if (!MappingRx)
                                    {
                                        this.attributeList.Add(ParAttributes.MappingRx);
                                    }

                                    MappingRx = true;
                                    useInParaList = true;                                    
                                    useInExtendedParaList = true;
                                    break;
                                case "T":
                                    if (!MappingTx)
                                    {
                                        this.attributeList.Add(ParAttributes.MappingTx);
                                    }

                                    MappingTx = true;
                                    useInParaList = true;
                                    useInExtendedParaList = true;
                                    break;
                                case "M":
                                    if (!MirrorParameter)
                                    {
                                        this.attributeList.Add(ParAttributes.MirrorParameter);
                                    }

                                    MirrorParameter = true;
                                    this.mirrorParameter = true;

                                    // Mirror parameter does not have a para list entry.
                                    break;
                                case "U":
                                    if (!ExtendedParameter)
                                    {
                                        this.attributeList.Add(ParAttributes.ExtendedParameter);
                                    }

                                    ExtendedParameter = true;
                                    this.extendedParameter = true;
                                    break;
                                case "D":
                                    if (!ParameterOverwritten)
                                    {
                                        this.attributeList.Add(ParAttributes.ParameterOverwritten);
                                    }

                                    ParameterOverwritten = true;
                                    useInParaList = true;                                    
                                    useInExtendedParaList = true;
                                    break;
                                default:
                                    errorMessage = string.Format(ResourceLxd.LxdErrorWrongAttribute, attribute, strValue);
                                    return false;
                            }
                        }

                        break;
                    case ItemNameUserClass:
                        this.UserClass = strValue;
                        useInParaList = true;
                        useInExtendedParaList = true;
                        break;
                    case ItemNameDescription:
                        this.Description = strValue;
                        useInParaList = true;
                        useInExtendedParaList = true;
                        break;
                    case ItemNameCategory:
                        this.Category = strValue;
                        useInParaList = true;
                        useInExtendedParaList = true;
                        break;
                    case ItemNameScaleroutine:
                        useInParaList = true;
                        useInExtendedParaList = true;
                        break;
                    case ItemNameMenuItem:
                        int menuItem = -1;
                        if (!int.TryParse(strValue, out menuItem))
                        {
                            errorMessage = string.Format(ResourceLxd.LxdErrorWrongMenuItem, strValue);
                            return false;
                        }

                        this.MenuItem = menuItem;
                        break;
                    // Names not handled above go to CheckOtherAttributes, which a derived class
                    // may override. The base version accepts every name.
                    default:

                        // check other attributes having the #pragma attribute format
                        if (!this.CheckOtherAttributes(nvp.Name.ToUpper(), strValue, nvp, ref errorMessage))
                        { 
                            return false;
                        }

                        break;
                }
            }

            // Variable is null when no VAR item was given or when allVariablesOfFB is null. Data
            // type, string length and limits then stay unset, and later steps that read Variable
            // may throw.
            if (this.Variable != null)
            {
                // For an enum variable, the underlying integer type decides the data type, the
                // limits and the conversion.
                if (this.Variable.CompiledType.BaseType is IEnumType)
                {
                    this.dataType = ((IEnumType2)this.Variable.CompiledType.BaseType).BaseType.Class;
                }
                else
                {
                    this.dataType = this.Variable.CompiledType.BaseType.Class;
                }

                this.DataType = this.ConvertIecTypeToLxdType(this.dataType);

                if (this.DataType == null)
                {
                    errorMessage = string.Format(ResourceLxd.LxdErrorDataType, this.dataType.ToString());
                    return false;
                }

                // STRING without a literal length keeps the default of 80 characters. The array
                // case reads the length from the element string type.
                if (this.dataType == TypeClass.STRING && this.Variable.CompiledType is IStringType)
                {
                    this.StringLength = DefaultStringLength;
                    this.ParameterType = ParamType.String;

                    ILiteralExpression2 length = ((IStringType)this.Variable.CompiledType).LengthExpression as ILiteralExpression2;
                    if (length != null)
                    {
                        this.StringLength = Convert.ToUInt32(length.LongValue);
                    }
                }
                else if (this.dataType == TypeClass.STRING && this.Variable.CompiledType is IArrayType)
                {
                    this.StringLength = DefaultStringLength;
                    this.ParameterType = ParamType.String;

                    if (this.Variable.CompiledType.BaseType is IStringType)
                    {
                        ILiteralExpression2 length = ((IStringType)this.Variable.CompiledType.BaseType).LengthExpression as ILiteralExpression2;
                        if (length != null)
                        {
                            this.StringLength = Convert.ToUInt32(length.LongValue);
                        }
                    }
                }
            }

            if (strDefaultValue == null && !this.AxisSelectionParameter)
            {
                strDefaultValue = this.GetIecTypeDefaultValue(this.dataType);
            }

            if (strDefaultValue != null)
            {
                if (this.dataType == TypeClass.STRING && this.Variable.CompiledType is IStringType)
                {
                    if (compilerVersionManager.CompilerVersionGreaterEq(3, 5, 21, 10) && (strDefaultValue.Length > this.StringLength))
                    {
                        errorMessage = string.Format(ResourceLxd.LxdErrorStringLength, strDefaultValue, this.IndexOffset, this.Subindex.ToString(), this.StringLength.ToString());
                        return false;
                    }
                }

                object convertedDefaultValue;
                if (this.ConvertStringValue(strDefaultValue, out convertedDefaultValue, out errorMessage))
                {
                    this.DefaultValue = convertedDefaultValue;
                }
                else
                {
                    return false;
                }
            }

            if (this.SelectTextList.Count != 0 || this.SelectTextList_DE.Count != 0)
            {
                if (!this.CheckSelectionList(out errorMessage))
                {
                    return false;
                }
            }
            else if ((bitCodedListTemp != null && bitCodedListTemp.Count != 0) || (bitCodedListTemp_DE != null && bitCodedListTemp_DE.Count != 0))
            {
                if (!this.CheckBitCoded(bitCodedListTemp, bitCodedListTemp_DE, out errorMessage))
                {
                    return false;
                }
            }
            else
            {
                if (!this.CheckAndSetLimits(this.strMinParse, this.strMaxParse, out errorMessage))
                {
                    return false;
                }
            }

            // The display name is "Unknown" from the constructor and becomes null only if
            // something assigns null to it. In that case the German name moves to the primary
            // slot, and the variable name is the last fallback. That fallback needs Variable to be
            // set.
            if (this.DisplayName == null)
            {
                if (this.DisplayName_DE != null)
                {
                    this.DisplayName = this.DisplayName_DE;
                    this.DisplayName_DE = null;
                }
                else
                {
                    this.DisplayName = this.Variable.Name;
                }
            }

            // When only a German selection list exists, it becomes the primary list so consumers
            // can always read SelectTextList first. The German list is then emptied.
            if (this.SelectTextList.Count == 0 && this.SelectTextList_DE.Count != 0)
            {
                this.selectTextList = new List<SelectListEntry>(this.SelectTextList_DE);
                this.SelectTextList_DE.Clear();
            }

            // A read-only parameter may not also carry the persistent attribute. The attribute
            // list is only complete after the loop, so this check must come after parsing.
            if (this.Access == ParAccess.ro)
            {
                foreach (ParAttributes attr in this.Attributes)
                {
                    if (attr == ParAttributes.Persistent)
                    {
                        errorMessage = ResourceLxd.LxdErrorReadOnlyParameterIsPersistent;
                        return false;
                    }
                }
            }

            // A TYPE item is only valid together with attribute F. It sets the external type that
            // a fixed point parameter presents.
            if (this.DataTypeExternFixPoint != null && !this.isFixPoint)
            {
                errorMessage = ResourceLxd.LxdErrorOnlyUsingDateTypeWithAttrF;
                return false;
            }

            // A mirror parameter (attribute M) may carry no item that marks a para list entry.
            // Only VAR, INDEX-OFFSET, SUBINDEX, MENUITEM and attributes M or U are allowed with
            // it.
            if (this.mirrorParameter && useInParaList)
            {
                errorMessage = ResourceLxd.LxdErrorNotAllowedAttributesForMirrorParameter;
                return false;
            }

            // An extended parameter (attribute U) may not carry items that mark the extended list.
            // VALUE, MIN, MAX, ENUMINFO and BITCODING are still allowed, because those set only
            // useInParaList.
            if (this.extendedParameter && useInExtendedParaList)
            {
                errorMessage = ResourceLxd.LxdErrorNotAllowedAttributesForExtendedParamter;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check the other attributes.
        /// </summary>
        /// <param name="attributeName">Attribute name.</param>
        /// <param name="strValue">String value of the attribute.</param>
        /// <param name="nvp">Name and value pair.</param>
        /// <param name="errorMessage">Error message in case of an error.</param>
        /// <returns>Returns true in case of no errors.</returns>
        protected virtual bool CheckOtherAttributes(string attributeName, string strValue, LxdGeneratorHelpFunctions.NameValuePair nvp, ref string errorMessage)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Gets the variable info.
        /// </summary>
        /// <param name="compileContext">The compiling context.</param>
        /// <param name="variableName">The variable name.</param>
        /// <param name="errorMessage">Error message if an error occur.</param>
        /// <returns>Returns true if the variable is found.</returns>
        internal bool GetVariable(ICompileContext compileContext, string variableName, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (this.allVariablesOfFB == null)
            {
                return true;
            }

            IVariable varval = null;
            // variableName is recorded before the lookup, so VariableName shows the requested name
            // even when the lookup fails.
            this.variableName = variableName;
            VarTypeAndIndex varTypeAndIndex = this.GetVariableType(variableName);
            // The dictionary is looked up with the upper-cased first segment. Its keys must
            // therefore be upper-case for a match.
            if (this.allVariablesOfFB.TryGetValue(varTypeAndIndex.NameSegment, out varval))
            {
                switch (varTypeAndIndex.Class)
                {
                    case TypeClass.ARRAY:
                        this.Variable = this.GetArrayVariableInfo(variableName, varval, varTypeAndIndex.Index);
                        break;
                    case TypeClass.USERDEF:
                        this.Variable = this.GetUserDefVariableInfo(variableName, varval, varTypeAndIndex.Index);
                        break;
                    default:
                        this.variableHierarchy.Add(new DataLocationHierachyInfo(varval));
                        this.Variable = varval;
                        break;
                }
            }

            // Variable is also null when an array or struct path cannot be resolved, for example a
            // bad index or an unknown member. Every such case reports "not found".
            if (this.Variable == null)
            {
                errorMessage = string.Format(ResourceLxd.LxdErrorVariableNotFound, variableName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Calculate unit factor.
        /// </summary>
        /// <param name="unitFactorItemName">UNITFACTOR attribute name.</param>
        /// <param name="strValue">UNITFACTOR attribute value.</param>
        /// <param name="errorMessage">Error message in case of an error.</param>
        /// <returns>Returns true in case of no error.</returns>
        private bool CalculateUnitFactor(string unitFactorItemName, string strValue, out string errorMessage)
        {
            errorMessage = null;
            // UNITFACTOR accepts "n" or "n/d". For example, "3/4" gives Numerator 3 and
            // Denorminator 4, and "5" gives 5/1. "1/2/3" has three parts, so the whole string goes
            // to uint.TryParse and fails. A denominator of 0 is accepted.
            string[] values = strValue.Split('/');
            uint num = 1;
            uint den = 1;
            if (values.Length != 2)
            {
                if (!uint.TryParse(strValue, out num))
                {
                    errorMessage = LxdGeneratorHelpFunctions.CreateErrorValueMessage(unitFactorItemName, ResourceLxd.LxdErrorParseValue);
                    return false;
                }
            }
            else
            {
                if (!uint.TryParse(values[0], out num))
                {
                    errorMessage = LxdGeneratorHelpFunctions.CreateErrorValueMessage(unitFactorItemName, ResourceLxd.LxdErrorParseValue);
                    return false;
                }

                if (!uint.TryParse(values[1], out den))
                {
                    errorMessage = LxdGeneratorHelpFunctions.CreateErrorValueMessage(unitFactorItemName, ResourceLxd.LxdErrorParseValue);
                    return false;
                }
            }

            this.Numerator = num;
            this.Denorminator = den;

            return true;
        }

        /// <summary>
        /// Calculate the data location.
        /// </summary>
        /// <returns>Returns true in case of no error.</returns>
        internal bool CalculateDataLocation()
        {
            // The offset is the sum of each level's member offset plus the element offset for
            // array levels. Example: a struct at 100, an array at member offset 8 with index 2 and
            // element size 4, gives 100 + 8 + 2*4 = 116.
            int totalOffset = 0;
            foreach (DataLocationHierachyInfo info in this.variableHierarchy)
            {
                // Any level without a data location aborts the calculation, and DataLocationOffset
                // keeps its previous value, -1 initially.
                if (info.Variable.DataLocation == null)
                {
                    return false;
                }

                // Index 0 (first element) adds no element offset, so it shares the branch for
                // non-array levels.
                if (info.ArrayIndex > 0)
                {
                    // The element size is computed in the scope of this template's signature, not
                    // the member's own signature.
                    int elementSize = info.Variable.OriginalType.BaseType.Size(this.compileContext.CreateIScope(this.signature.Id));
                    totalOffset += info.Variable.DataLocation.Offset +
                        (info.ArrayIndex * elementSize);
                }
                else
                {
                    totalOffset += info.Variable.DataLocation.Offset;
                }
            }

            this.DataLocationOffset = totalOffset;

            return true;
        }

        /// <summary>
        /// Set fix32 overload attribute.
        /// </summary>
        /// <param name="fix32OverloadAttribute">Fix32 overload attribute.</param>
        /// <param name="errorMessage">Error message in case of an error.</param>
        /// <returns>Returns true in case of no error.</returns>
        public bool SetFix32OverloadAttribute(Fix32OverloadAttribute fix32OverloadAttribute, out string errorMessage)
        {
            errorMessage = null;
            this.Fix32OverloadAttribute = fix32OverloadAttribute;
            if (this.Fix32OverloadAttribute.DefaultValueInPragma && this.Fix32OverloadAttribute.DefaultValue != null)
            {
                object convertedDefaultValue;
                string errMessage;
                if (this.ConvertStringValue(this.Fix32OverloadAttribute.DefaultValue, out convertedDefaultValue, out errMessage))
                {
                    this.DefaultValue = convertedDefaultValue;
                }
                else
                {
                    errorMessage = errMessage;
                    return false;
                }
            }

            if (this.Fix32OverloadAttribute.MinValueInPragma || this.Fix32OverloadAttribute.MaxValueInPragma)
            {
                string min = this.Fix32OverloadAttribute.MinValueInPragma ? this.Fix32OverloadAttribute.MinValue : this.strMinParse;
                string max = this.Fix32OverloadAttribute.MaxValueInPragma ? this.Fix32OverloadAttribute.MaxValue : this.strMaxParse;
                if (!this.CheckAndSetLimits(min, max, out errorMessage))
                {
                    return false;
                }
            }

            if (this.Fix32OverloadAttribute.UnitFactorInPragma)
            {
                return this.CalculateUnitFactor(
                    this.Fix32OverloadAttribute.UnitFactorItemName,
                    this.Fix32OverloadAttribute.UnitFactor,
                    out errorMessage);
            }

            return true;
        }

        /// <summary>
        /// Get select list.
        /// </summary>
        /// <param name="nvp">Name and value pair.</param>
        /// <param name="content">String value containing the selection list.</param>
        /// <param name="selectList">Output. Select list entry.</param>
        /// <param name="errorMessage">Error messae in case of an error.</param>
        /// <returns>Returns true in case of no error.</returns>
        private bool GetSelectList(LxdGeneratorHelpFunctions.NameValuePair nvp, string content, List<SelectListEntry> selectList, out string errorMessage)
        {
            errorMessage = null;
            string[] elements = content.Split(';');
            foreach (string element in elements)
            {
                if (element == string.Empty)
                {
                    continue;
                }

                // An entry containing AutoCodeDevID marks the axis selection parameter. Its text
                // is the part after '=' up to the first ',', and an optional third '=' part is
                // appended with spaces removed. The value is always 0.
                if (element.IndexOf(AxisSelectionParameterEnuminfoItem, StringComparison.Ordinal) != -1)
                {
                    this.AxisSelectionParameter = true;
                    SelectListEntry entry = new SelectListEntry();
                    string[] asSetup = element.Split('=');
                    if (asSetup.Length < 2)
                    {
                        errorMessage = string.Format(ResourceLxd.LxdErrorShowAttribute, nvp.Name) + " " + string.Format(ResourceLxd.LxdErrorAxisSelection, element);
                        return false;
                    }

                    string[] asValues = asSetup[1].Split(',');
                    // String.Split always returns at least one element, so this test never fails.
                    if (asValues.Length < 1)
                    {
                        errorMessage = string.Format(ResourceLxd.LxdErrorShowAttribute, nvp.Name) + " " + string.Format(ResourceLxd.LxdErrorAxisSelection, element);
                        return false;
                    }

                    if (asSetup.Length == 3)
                    {
                        entry.Text = string.Format("{0},{1}", asValues[0], asSetup[2].Replace(" ", string.Empty));
                    }
                    else
                    {
                        entry.Text = asValues[0];
                    }

                    entry.Value = 0;
                    selectList.Add(entry);
                }
                else
                { 
                    // Entries have the form "value:text". "false" and "true" stand for 0 and 1,
                    // and a ':' inside the text makes the entry invalid.
                    string[] nameValuePair = element.Split(':');
                    if (nameValuePair.Length != 2)
                    {
                        errorMessage = this.CreateErrorValueMessageEnumInfoElement(nvp, element);
                        return false;
                    }

                    string numberValue = nameValuePair[0];
                    switch (nameValuePair[0].Trim().ToLower())
                    {
                        case "false":
                            numberValue = "0";
                            break;
                        case "true":
                            numberValue = "1";
                            break;
                    }

                    long numParsed;
                    if (long.TryParse(numberValue, out numParsed))
                    {
                        SelectListEntry entry = new SelectListEntry();
                        entry.Value = numParsed;
                        entry.Text = nameValuePair[1].Trim();
                        selectList.Add(entry);
                    }
                    else
                    {
                        errorMessage = this.CreateErrorValueMessageEnumInfoElement(nvp, element);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Get a list of bit codings.
        /// </summary>
        /// <param name="nvp">Name and value pair.</param>
        /// <param name="content">Attribute content.</param>
        /// <param name="bitCodedList">Output. List of bit codings.</param>
        /// <param name="errorMessage">Error message in case of an error.</param>
        /// <returns>Returns true in case of no error.</returns>
        private bool GetBitCodedList(LxdGeneratorHelpFunctions.NameValuePair nvp, string content, out List<BitCodedListEntry> bitCodedList, out string errorMessage)
        {
            errorMessage = null;
            bitCodedList = new List<BitCodedListEntry>();
            string[] elements = content.Split(';');
            foreach (string element in elements)
            {
                if (element == string.Empty)
                {
                    continue;
                }

                string[] nameValuePair = element.Split(':');
                if (nameValuePair.Length != 2)
                {
                    errorMessage = this.CreateErrorValueMessageEnumInfoElement(nvp, element);
                    return false;
                }

                short parsedValue = 0;
                // The bit number is parsed as short. A negative bit number passes here and is
                // rejected by the range check in CheckBitCoded.
                if (short.TryParse(nameValuePair[0], out parsedValue))
                {
                    BitCodedListEntry entry = new BitCodedListEntry(parsedValue, nameValuePair[1].Trim(), true);
                    bitCodedList.Add(entry);
                }
                else
                {
                    errorMessage = this.CreateErrorValueMessageEnumInfoElement(nvp, element);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check and set limits.
        /// </summary>
        /// <param name="strMin">Min value as string. It can be null if no min value is defined.</param>
        /// <param name="strMax">Max value as string. It can be null if no max value is defined.</param>
        /// <param name="errorMessage">Error message.</param>
        /// <returns>Returns true in case of no error.</returns>
        private bool CheckAndSetLimits(string strMin, string strMax, out string errorMessage)
        {
            errorMessage = null;
            // STRING parameters may not have MIN or MAX, and they skip the range checks.
            if (this.dataType == TypeClass.STRING)
            {
                // this datatype does not support limits
                if (strMax != null || strMin != null)
                {
                    errorMessage = string.Format(ResourceLxd.LxdErrorWrongDataTypeForLinearValue, this.Variable.CompiledType.BaseType.Class.ToString());
                    return false;
                }
            }

            if (this.dataType == TypeClass.STRING)
            {
                // this datatype does not support limits
                return true;
            }

            double minTypeValue = 0;
            double maxTypeValue = 0;

            if (this.Variable == null)
            {
                errorMessage = string.Format(ResourceLxd.LxdErrorLimitsForDataType, "unknown");
                return false;
            }

            if (!this.GetLimitsOfVariableType(out minTypeValue, out maxTypeValue, this.Variable.CompiledType.BaseType.Class))
            {
                errorMessage = string.Format(ResourceLxd.LxdErrorLimitsForDataType, this.Variable.CompiledType.BaseType.Class.ToString());
                return false;
            }

            double minValue = minTypeValue;
            double maxValue = maxTypeValue;

            if (strMin != null)
            {
                switch (strMin.Trim().ToLower())
                {
                    case "false":
                        strMin = "0";
                        break;
                    case "true":
                        strMin = "1";
                        break;
                }
                
                if (!double.TryParse(strMin, NumberStyles.Any, LxdGeneratorHelpFunctions.CultureInfoEnUs, out minValue))
                {
                    errorMessage = string.Format(ResourceLxd.LxdErrorWrongMinValue, strMin);
                    return false;
                }
            }

            if (strMax != null)
            {
                switch (strMax.Trim().ToLower())
                {
                    case "false":
                        strMax = "0";
                        break;
                    case "true":
                        strMax = "1";
                        break;
                }

                if (!double.TryParse(strMax, NumberStyles.Any, LxdGeneratorHelpFunctions.CultureInfoEnUs, out maxValue))
                {
                    errorMessage = string.Format(ResourceLxd.LxdErrorWrongMaxValue, strMax);
                    return false;
                }
            }

            if (minValue < minTypeValue)
            {
                errorMessage = string.Format(ResourceLxd.LxdErrorWrongMinValue, strMin);
                return false;
            }

            if (maxValue > maxTypeValue)
            {
                errorMessage = string.Format(ResourceLxd.LxdErrorWrongMaxValue, strMax);
                return false;
            }

            if (minTypeValue != minValue || maxTypeValue != maxValue)
            {
                if (this.dataType == TypeClass.REAL || this.dataType == TypeClass.LREAL)
                {
                    this.MinValue = minValue;
                    this.MaxValue = maxValue;
                }
                else
                {
                    // Convert.ToInt64 rounds to the nearest even integer, so MIN "1.5" becomes 2
                    // and MIN "2.5" also becomes 2. The limits lie within the type range here, so
                    // the conversion does not overflow.
                    this.MinValue = Convert.ToInt64(minValue);
                    this.MaxValue = Convert.ToInt64(maxValue);
                }
            }

            double defaultValue = 0;
            if (this.DefaultValue != null)
            {
                defaultValue = Convert.ToDouble(this.DefaultValue);
            }

            if (defaultValue < minTypeValue || defaultValue > maxTypeValue)
            {
                errorMessage = string.Format(ResourceLxd.LxdErrorDefaultValueOutsideLimits, defaultValue);
                return false;
            }

            this.ParameterType = ParamType.Linear;

            return true;
        }

        /// <summary>
        /// Check allowed list.
        /// </summary>
        /// <param name="errorMessage">Error message in case of an error.</param>
        /// <returns>Returns true in case of no error.</returns>
        private bool CheckSelectionList(out string errorMessage)
        {
            errorMessage = null;

            // Axis selection lists skip all type and default checks.
            if (!this.AxisSelectionParameter)
            {
                if (this.dataType == TypeClass.STRING || this.dataType == TypeClass.REAL || this.dataType == TypeClass.LREAL)
                {
                    errorMessage = string.Format(ResourceLxd.LxdErrorWrongDataTypeForSelectionList, this.Variable.CompiledType.BaseType.Class.ToString());
                    return false;
                }

                long defaultValue = 0;

                try
                {
                    // A non-numeric default, such as a double that does not fit in a long, reports
                    // "not in selection list". A REAL cannot reach this point, because REAL and
                    // LREAL are rejected above.
                    defaultValue = Convert.ToInt64(this.DefaultValue);
                }
                catch
                {
                    errorMessage = string.Format(ResourceLxd.LxdErrorDefaultValueNotInSelectionList, this.DefaultValue);
                    return false;
                }

                // When both languages exist they must have the same count, and the values must
                // match pairwise in order.
                if (this.selectTextList.Count != 0 && this.selectTextList_DE.Count != 0)
                {
                    if (this.selectTextList.Count != this.selectTextList_DE.Count)
                    {
                        errorMessage = string.Format(ResourceLxd.LxdErrorDifferentCountInSeletionLists, this.selectTextList.Count, this.selectTextList_DE.Count);
                        return false;
                    }

                    // Values english and german must be the same
                    int pos = 0;
                    bool defaultValueFound = false;
                    foreach (var entry in this.selectTextList)
                    {
                        if (entry.Value != this.selectTextList_DE[pos].Value)
                        {
                            errorMessage = string.Format(ResourceLxd.LxdErrorSelectionListEntryDiffers, pos);
                            return false;
                        }

                        // The loop stops at the first match of the default value. English and
                        // German values after that position are not compared.
                        if (defaultValue == entry.Value)
                        {
                            defaultValueFound = true;
                            break;
                        }

                        pos++;
                    }

                    // Is it a mirror parameter or an extended parameter?
                    if (!defaultValueFound && !this.HasMirrorOrExtendedParameterAttribute())
                    {
                        errorMessage = string.Format(ResourceLxd.LxdErrorDefaultValueNotInSelectionList, this.DefaultValue);
                        return false;
                    }
                }
                else
                {
                    List<SelectListEntry> selectList = this.selectTextList.Count > 0 ? this.selectTextList : this.selectTextList_DE;

                    bool defaultValueFound = false;
                    foreach (var entry in selectList)
                    {
                        if (defaultValue == entry.Value)
                        {
                            defaultValueFound = true;
                        }
                    }

                    if (!defaultValueFound && !this.mirrorParameter && !this.extendedParameter)
                    {
                        errorMessage = string.Format(ResourceLxd.LxdErrorDefaultValueNotInSelectionList, this.DefaultValue);
                        return false;
                    }
                }
            }

            this.ParameterType = ParamType.AllowedList;
            return true;
        }

        /// <summary>
        /// Create an error message for an enum info element.
        /// </summary>
        /// <param name="nvp">Name and value pair containing ENUMINFO and its value.</param>
        /// <param name="value">The string value of the element.</param>
        /// <returns>Return the error message.</returns>
        private string CreateErrorValueMessageEnumInfoElement(LxdGeneratorHelpFunctions.NameValuePair nvp, string value)
        {
            return string.Format(ResourceLxd.LxdErrorShowAttribute, nvp.Name) + " " + string.Format(ResourceLxd.LxdErrorEnumInfoElement, value);
        }

        /// <summary>
        /// Check bit coded list.
        /// </summary>
        /// <param name="bitCodedListTemp">The bit coded list from the pragma attribute.</param>
        /// <param name="bitCodedListTemp_DE">The bit coded list from the pragma attribute german.</param>
        /// <param name="errorMessage">Error message in case of an error.</param>
        /// <returns>Returns true in case of no error.</returns>
        private bool CheckBitCoded(List<BitCodedListEntry> bitCodedListTemp, List<BitCodedListEntry> bitCodedListTemp_DE, out string errorMessage)
        {
            errorMessage = null;

            int count = -1;
            if (this.dataType == TypeClass.BYTE ||
                this.dataType == TypeClass.USINT)
            {
                count = 8;
            }
            else if (
                this.dataType == TypeClass.WORD ||
                this.dataType == TypeClass.UINT)
            {
                count = 16;
            }
            else if (
                this.dataType == TypeClass.DWORD ||
                this.dataType == TypeClass.UDINT)
            {
                count = 32;
            }
            else
            {
                errorMessage = string.Format(ResourceLxd.LxdErrorWrongDataTypeForBitCodedPara, this.Variable.CompiledType.BaseType.Class.ToString());
                return false;
            }

            this.bitCodedTextList = new BitCodedListEntry[count];
            this.bitCodedTextList_DE = new BitCodedListEntry[count];
            for (int i = 0; i < count; i++)
            {
                this.bitCodedTextList[i] = new BitCodedListEntry(i, "Reserved", false);
                this.bitCodedTextList_DE[i] = new BitCodedListEntry(i, "Reserviert", false);
            }

            if (bitCodedListTemp != null)
            {
                foreach (BitCodedListEntry entry in bitCodedListTemp)
                {
                    if (entry.Bit < 0 || entry.Bit >= count)
                    {
                        errorMessage = string.Format(ResourceLxd.LxdErrorWrongCountOfBitsForBitCodedDataType, entry.Bit, this.Variable.CompiledType.BaseType.Class.ToString());
                        return false;
                    }

                    this.bitCodedTextList[entry.Bit] = entry;
                }
            }

            if (bitCodedListTemp_DE != null)
            {
                foreach (BitCodedListEntry entry in bitCodedListTemp_DE)
                {
                    if (entry.Bit < 0 || entry.Bit >= count)
                    {
                        errorMessage = string.Format(ResourceLxd.LxdErrorWrongCountOfBitsForBitCodedDataType, entry.Bit, this.Variable.CompiledType.BaseType.Class.ToString());
                        return false;
                    }

                    this.bitCodedTextList_DE[entry.Bit] = entry;
                }
            }

            this.ParameterType = ParamType.BitCoded;

            return true;
        }

        /// <summary>
        /// Convert IEC type to lxd data type.
        /// </summary>
        /// <param name="typeClass">IEC typeclass.</param>
        /// <returns>Returns the lxd string or null if the type could not convert.</returns>
        private string ConvertIecTypeToLxdType(TypeClass typeClass)
        {
            switch (typeClass)
            {
                case TypeClass.BOOL:
                    return "BOOLEAN";
                case TypeClass.USINT:
                case TypeClass.BYTE:
                    return "UNSIGNED_8";
                case TypeClass.UINT:
                case TypeClass.WORD:
                    return "UNSIGNED_16";
                case TypeClass.UDINT:
                case TypeClass.DWORD:
                    return "UNSIGNED_32";
                case TypeClass.SINT:
                    return "INTEGER_8";
                case TypeClass.INT:
                    return "INTEGER_16";
                case TypeClass.DINT:
                    return "INTEGER_32";
                case TypeClass.REAL:
                    return "FLOAT_32";
                case TypeClass.STRING:
                    return VisibleString;
                case TypeClass.LREAL:
                    return "FLOAT_64";
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Convert the string type to IEC type.
        /// </summary>
        /// <param name="type">String IEC type. e.g. UDINT.</param>
        /// <returns>Return enum TypeClass. UNDEFINED if the conversion failed.</returns>
        private TypeClass ConvertStringToIecType(string type)
        {
            // USINT, UINT and UDINT map to BYTE, WORD and DWORD. Both map to the same LXD type, so
            // this makes no difference for TYPE. An unknown name gives UNDEFINED, which yields a
            // null LXD type and an error.
            switch (type.ToUpper())
            {
                case "BOOL":
                    return TypeClass.BOOL;
                case "BYTE":
                case "USINT":
                    return TypeClass.BYTE;
                case "WORD":
                case "UINT":
                    return TypeClass.WORD;
                case "DWORD":
                case "UDINT":
                    return TypeClass.DWORD;
                case "SINT":
                    return TypeClass.SINT;
                case "INT":
                    return TypeClass.INT;
                case "DINT":
                    return TypeClass.DINT;
                case "REAL":
                    return TypeClass.REAL;
                case "LREAL":
                    return TypeClass.LREAL;
                case "STRING":
                    return TypeClass.STRING;
                default:
                    break;
            }

            return TypeClass.UNDEFINED;
        }

        /// <summary>
        /// Get the default value of the typeclass.
        /// </summary>
        /// <param name="typeClass">Type class. IEC-type</param>
        /// <returns>Returns the default value for the type class as string.</returns>
        private string GetIecTypeDefaultValue(TypeClass typeClass)
        {
            // Strings default to empty and BOOL to "false". Every other type, including REAL,
            // defaults to "0".
            switch (typeClass)
            {
                case TypeClass.BOOL:
                    return "false";
                case TypeClass.STRING:
                    return string.Empty;
            }

            return "0";
        }

        /// <summary>
        /// Get the maximum and minimum values of an enum value. 
        /// </summary>
        /// <param name="minTypeValue">Output. Minimum value of the type.</param>
        /// <param name="maxTypeValue">Output. Maximum value of the type.</param>
        /// <param name="typeClass">Type class. IEC-type</param>
        /// <returns>Returns true in case of no error.</returns>
        private bool GetLimitsOfVariableType(out double minTypeValue, out double maxTypeValue, TypeClass typeClass)
        {
            switch (typeClass)
            {
                case TypeClass.BOOL:
                    minTypeValue = 0;
                    maxTypeValue = 1;
                    break;
                case TypeClass.USINT:
                case TypeClass.BYTE:
                    minTypeValue = 0;
                    maxTypeValue = 255;
                    break;
                case TypeClass.WORD:
                case TypeClass.UINT:
                    minTypeValue = 0;
                    maxTypeValue = 65535;
                    break;
                case TypeClass.DWORD:
                case TypeClass.UDINT:
                    minTypeValue = 0;
                    maxTypeValue = 4294967295;
                    break;
                case TypeClass.SINT:
                    minTypeValue = -128;
                    maxTypeValue = 127;
                    break;
                case TypeClass.INT:
                    minTypeValue = -32768;
                    maxTypeValue = 32767;
                    break;
                case TypeClass.DINT:
                    minTypeValue = -2147483648;
                    maxTypeValue = 2147483647;
                    break;
                case TypeClass.REAL:
                    // REAL uses the double range rather than the float range, so a REAL limit
                    // above float range is not rejected here.
                    minTypeValue = double.MinValue;
                    maxTypeValue = double.MaxValue;
                    break;
                case TypeClass.LREAL:
                    minTypeValue = double.MinValue;
                    maxTypeValue = double.MaxValue;
                    break;
                default:
                    minTypeValue = 0;
                    maxTypeValue = 0;
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Convert the string value in intern value.
        /// </summary>
        /// <param name="strValue">The string value to convert.</param>
        /// <param name="convertedValue">Output. The converted value.</param>
        /// <param name="errorMessage">Output. Error message in case of an error.</param>
        /// <returns>Returns true in case of no error.</returns>
        public bool ConvertStringValue(string strValue, out object convertedValue, out string errorMessage)
        {
            // A null input returns true with a null value. The caller can then leave DefaultValue
            // unchanged.
            convertedValue = null;
            errorMessage = null;

            if (strValue != null)
            {
                // The conversion depends on dataType, so it only gives correct results after the
                // variable type has been resolved in Parse.
                if (this.dataType == TypeClass.STRING)
                {
                    convertedValue = strValue;
                }
                else if (this.dataType == TypeClass.REAL || this.dataType == TypeClass.LREAL)
                {
                    double doubleValue = 0;
                    if (!double.TryParse(strValue, NumberStyles.Any, LxdGeneratorHelpFunctions.CultureInfoEnUs, out doubleValue))
                    {
                        errorMessage = string.Format(ResourceLxd.LxdErrorWrongDefaultValue, strValue);
                        return false;
                    }

                    convertedValue = doubleValue;
                }
                else if (this.dataType == TypeClass.BOOL)
                {
                    string lowerStrValue = strValue.ToLower();
                    if (lowerStrValue == "true")
                    {
                        // BOOL values are stored as longs, 1 or 0. Numeric text is also accepted,
                        // so a value such as "5" is converted and not limited to 0 or 1.
                        convertedValue = 1L;
                    }
                    else if (lowerStrValue == "false")
                    {
                        convertedValue = 0L;
                    }
                    else
                    {
                        long longValue = 0;
                        if (!long.TryParse(strValue, out longValue))
                        {
                            errorMessage = string.Format(ResourceLxd.LxdErrorWrongDefaultValue, strValue);
                            return false;
                        }

                        convertedValue = longValue;
                    }
                }
                else
                {
                    long longValue = 0;
                    if (!long.TryParse(strValue, out longValue))
                    {
                        errorMessage = string.Format(ResourceLxd.LxdErrorWrongDefaultValue, strValue);
                        return false;
                    }

                    convertedValue = longValue;
                }
            }

            return true;
        }

        /// <summary>
        /// Class for storage of variable type and index.
        /// </summary>
        private class VarTypeAndIndex
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="VarTypeAndIndex"/> class.
            /// </summary>
            /// <param name="index">Index of the hierarchy element.</param>
            /// <param name="theClass">The type class.</param>
            /// <param name="nameSegment">Nam segment.</param>
            public VarTypeAndIndex(int index, TypeClass theClass, string nameSegment)
            {
                this.Index = index;
                this.Class = theClass;
                this.NameSegment = nameSegment.ToUpper();
            }

            /// <summary>
            /// Gets or sets index.
            /// </summary>
            public int Index { get; set; }

            /// <summary>
            /// Gets or sets type class.
            /// </summary>
            public TypeClass Class { get; set; }

            /// <summary>
            /// Gets or sets name segment.
            /// </summary>
            public string NameSegment { get; set; }
        }

        /// <summary>
        /// Gets variable type and index.
        /// </summary>
        /// <param name="varName">Name of the variable.</param>
        /// <returns>Returns class containing the information about index and type.</returns>
        private VarTypeAndIndex GetVariableType(string varName)
        {
            // The name is split at the first '.' or '['. The index is the position of that
            // character. For example, "A[3].B" gives ARRAY, index 1 and segment "A", and a plain
            // name gives index -1.
            int index = 0;
            char[] tokens = varName.ToCharArray();
            foreach (char token in tokens)
            {
                if (token == '.')
                {
                    return new VarTypeAndIndex(index, TypeClass.USERDEF, varName.Substring(0, index));
                }

                if (token == '[')
                {
                    return new VarTypeAndIndex(index, TypeClass.ARRAY, varName.Substring(0, index));
                }

                index++;
            }

            return new VarTypeAndIndex(-1, TypeClass.ANY, varName.Substring(0, index));
        }

        /// <summary>
        /// Recursive function for getting the info of an array variable.
        /// </summary>
        /// <param name="variableName">Variable name including any subsequent segments.</param>
        /// <param name="variable">The variable. Can be an array.</param>
        /// <param name="indexFirstBracket">The index of the first bracket.</param>
        /// <returns>IVariable</returns>
        private IVariable GetArrayVariableInfo(string variableName, IVariable variable, int indexFirstBracket)
        {
            // Only the first array dimension is evaluated. The index in brackets must lie within
            // its bounds.
            if (variable.OriginalType.Class == TypeClass.ARRAY && ((IArrayType)variable.OriginalType.DeRefType).Dimensions.Length != 0)
            {
                IArrayDimension dimension = ((IArrayType)variable.OriginalType.DeRefType).Dimensions[0];
                IScope scope = this.compileContext.CreateIScope(this.signature.Id);
                int indexSecondBracket = variableName.IndexOf(']', indexFirstBracket + 1);
                if (indexSecondBracket == -1)
                {
                    return null;
                }

                int index = 0;

                if (!int.TryParse(variableName.Substring(indexFirstBracket + 1, indexSecondBracket - indexFirstBracket - 1), out index))
                {
                    return null;
                }
                
                bool valueOk = false;
                int lowerBound = dimension.LowerBorderInt(out valueOk, scope);

                if (!valueOk || lowerBound > index)
                {
                    return null;
                }

                int upperBound = dimension.UpperBorderInt(out valueOk, scope);

                if (!valueOk || upperBound < index)
                {
                    return null;
                }

                // The stored index is relative to the lower bound. For example, ARRAY[1..10] with
                // index 3 gives position 2.
                this.variableHierarchy.Add(new DataLocationHierachyInfo(variable, index - lowerBound));

                string nextPart = variableName.Substring(indexSecondBracket + 1).ToUpper();
                if (nextPart.Length == 0)
                {
                    return variable;
                }

                // After ']' only end of name or '.member' is accepted. A second index such as
                // "[1][2]" fails.
                if (nextPart[0] != '.')
                {
                    return null;
                }

                IUserdefType typeDef = variable.OriginalType.BaseType as IUserdefType;

                if (typeDef == null)
                {
                    return null;
                }

                ISignature signatureDef = this.compileContext.GetSignatureById(typeDef.SignatureId);
                if (signatureDef == null)
                {
                    return null;
                }

                string newVariableName = nextPart.Substring(1);
                VarTypeAndIndex varTypeAndIndexSub = this.GetVariableType(newVariableName);
                return this.FindVariableInSignature(signatureDef, newVariableName, varTypeAndIndexSub);
            }

            return null;
        }

        private IVariable FindVariableInSignature(ISignature signature, string nextPart, VarTypeAndIndex varTypeAndIndex)
        {
            foreach (IVariable varDecl in signature.All)
            {
                // CompareTo compares by the current culture. NameSegment is upper-case, so members
                // match only when declared upper-case.
                if (varTypeAndIndex.NameSegment.CompareTo(varDecl.Name) == 0)
                {
                    switch (varTypeAndIndex.Class)
                    {
                        case TypeClass.ARRAY:
                            return this.GetArrayVariableInfo(nextPart, varDecl, varTypeAndIndex.Index);
                        case TypeClass.USERDEF:
                            return this.GetUserDefVariableInfo(nextPart, varDecl, varTypeAndIndex.Index);
                        default:
                            this.variableHierarchy.Add(new DataLocationHierachyInfo(varDecl));
                            return varDecl;
                    }
                }
            }

            // USERDEFINED STATE FB uses the signature of the USERDEFINED function block.
            // That is the reason for the next lines.
            if (signature.BaseSignatureId != -1)
            {
                return this.FindVariableInSignature(this.compileContext.GetSignatureById(signature.BaseSignatureId), nextPart, varTypeAndIndex);
            }

            return null;
        }

        /// <summary>
        /// Check the parameter has mirror parameter or extended parameter attribute.
        /// </summary>
        /// <returns>Returns true if the has the parameter.</returns>
        private bool HasMirrorOrExtendedParameterAttribute()
        {
            foreach (ParAttributes attr in this.Attributes)
            {
                if (attr == ParAttributes.MirrorParameter || attr == ParAttributes.ExtendedParameter)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Dump information for test.
        /// </summary>
        /// <param name="sw">StreamWriter for writing information.</param>
        public void Dump(StreamWriter sw, ICompileContext compileContext)
        {
            sw.Write("\t\t\t TEMPL " + this.Variable.OrgName + ": \n");
        }
    }
}
