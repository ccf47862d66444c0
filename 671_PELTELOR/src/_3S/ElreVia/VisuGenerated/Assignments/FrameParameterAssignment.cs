using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using VisuUtilities;

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    /// <summary>
    /// Holds one "name := value" assignment for a frame parameter; the value ends up either as a
    /// string in Value or as a structure in ObjectValue, depending on what the type node carried.
    /// </summary>
    [TypeGuid("{3E641C15-AD94-4728-B784-C6D02FB6A5ED}")]
    internal class FrameParameterAssignment : IFrameParameterAssignment3, IFrameParameterAssignment2, IFrameParameterAssignment
    {
        #region Fields

        // Generated local name
        private string _stParameter;

        // Generated value
        private string _stValue;

        // IEC type name (for Visu.Parameters.Values)
        private string _stType = string.Empty;

        /// <summary>
        /// Stays Unknown unless the four-argument Initialize or SetTypeClass sets it.
        /// </summary>
        private TypeClass _typeClass = TypeClass.Unknown;

        // Generated BasicTypeNode type (for Visu.StaticData) (simple type node only)
        private BasicTypeNodeFlags _parameterType;

        // Generated already qualified (for Visu.StaticData)
        private bool _bAlreadyQualified;

        /// <summary>
        /// Stays -1 when built from plain strings, because only the type node constructors assign
        /// it.
        /// </summary>
        private readonly long _lTypeNodeCRCId = -1;

        /// <summary>Type node ID number</summary>
        private readonly short _sTypeNodeId;

        /// <summary>
        /// Referenced element, can be null.
        /// Required to get te required information about text visibility from the source element
        /// </summary>
        private readonly IVisualElem _referencingElem;

        #endregion

        /// <summary>
        /// Leaves every field at its default, so Initialize must be called before the assignment is
        /// used.
        /// </summary>
        public FrameParameterAssignment()
        {
        }

        /// <summary>
        /// Create new frame parameter assignment <c>(name = value)</c>
        /// </summary>
        /// <param name="btn">typenode to be used for the name and the value</param>
        /// <param name="createArguments">Additional user specific settings / arguments, can be null</param>
        /// <param name="referencingElem">Element referencing the <paramref name="btn"/>, can be null</param>
        internal FrameParameterAssignment(IBasicTypeNode2 btn, VisualisationFactoryCreateArguments createArguments, IVisualElem referencingElem)
        {
            if (btn == null)
            {
                throw new ArgumentNullException("btn");
            }
            // Must be set before CollectNameAndValue runs, because the text parameter branch reads
            // it.
            _referencingElem = referencingElem;

            string stName, stValue;

            // Name and value are collected first so that Initialize can normalise the value
            // afterwards.
            CollectNameAndValue(btn, btn.Value, createArguments, out stName, out stValue);
            Initialize(stName, stValue, btn.Flags);
            _lTypeNodeCRCId = ((ITypeNode)btn).CRCIdNumber;
            _sTypeNodeId = ((ITypeNode)btn).IdNumber;
        }

        /// <summary>
        /// Create new frame parameter assignment <c>(name = value)</c>
        /// </summary>
        /// <param name="stn">structured typenode to be used for the name and the value</param>
        /// <param name="createArguments">Additional user specific settings / arguments, can be null</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="stn"/> is null reference</exception>
        internal FrameParameterAssignment(IStructuredTypeNode stn, VisualisationFactoryCreateArguments createArguments)
        {
            if (stn == null)
            {
                throw new ArgumentNullException("stn");
            }
 
            string stName, stValue;

            var stnHasValue = stn as IStructuredTypeNodeHasValue;
            // When the structured node carries no value, nothing is initialised: Parameter stays
            // null and both type node IDs keep their defaults.
            if (stnHasValue != null)
            {                
                // Special for FontDescriptions: The value is stored in the parent structured type node.
                // The child VisuStructFont node may contain a node setting the font to INHERITED (which is no VisuStructFont node)
                // The code would result in Generation of 
                // FontDescription := (Value := VisuFbComboBoxArray)

                object valueChild = stnHasValue.Value; 
                // Falls back to the value of a single child only when the parent holds no value
                // itself.
                var childHasValue = (stnHasValue.Value == null && stn.ChildCount == 1) ? stn.GetChild(0) as IStructuredTypeNodeHasValue : null;
                if (childHasValue != null)
                {
                    valueChild = childHasValue.Value;
                }

                // Only the first entry of the list is used. This indexing throws if the list is
                // empty.
                if (valueChild is ArrayList && ((ArrayList)valueChild)[0] is IFontDescription)
                {
                    valueChild = ((ArrayList)valueChild)[0];
                }
                var childStn = stn.GetChild(0) as IStructuredTypeNode;
                // If the value is neither a constant expression nor a font description, a font
                // description is built from the font child so that a font structure is generated.
                if (childStn != null && childStn?.Type?.Name == IecStructureNames.Font)
                {
                    if (!(valueChild is IConstantWithOptionalExpression) && !(valueChild is IFontDescription))
                    {                      
                        valueChild = StructuredTypeFontDescription.FillFontDescription(childStn, APEnvironment.CreateFontDescription);
                    }
                }

                CollectNameAndValue(stn, valueChild, createArguments, out stName, out stValue);

                // Always flagged as an expression, because structured values are emitted as
                // generated code and not as literals.
                Initialize(stName, stValue, BasicTypeNodeFlags.Expression);
                _lTypeNodeCRCId = ((ITypeNode)stn).CRCIdNumber;
                _sTypeNodeId = ((ITypeNode)stn).IdNumber;
            }
        }

        /// <summary>
        /// Create new frame parameter assignment <c>(stParameter = stValue)</c>
        /// </summary>
        /// <param name="stParameter">name on the left side</param>
        /// <param name="stValue">value on the right side</param>
        /// <param name="parameterType">type of BasicTypeNode</param>
        internal FrameParameterAssignment(string stParameter, string stValue, BasicTypeNodeFlags parameterType)
        {
            Initialize(stParameter, stValue, parameterType);
        }

        /// <summary>
        /// Create new frame parameter assignment <c>(stParameter = stValue)</c>
        /// </summary>
        /// <param name="stParameter">name on the left side</param>
        /// <param name="stValue">value on the right side</param>
        /// <param name="parameterType">type of BasicTypeNode</param>
        /// <param name="stType">atomic IEC data type, i.e. data type on bottom hierarchy level</param>
        internal FrameParameterAssignment(string stParameter, string stValue, BasicTypeNodeFlags parameterType, string stType)
        {
            Initialize(stParameter, stValue, parameterType, stType);
        }

        #region Methods

        /// <summary>
        /// The order of the checks decides the result: a constant expression wins, then a named
        /// color, then a font, then text, then the plain value.
        /// </summary>
        private void CollectNameAndValue(ITypeNode typeNode, object value, VisualisationFactoryCreateArguments createArguments, out string stName, out string stValue)
        {
            stName = typeNode.Name;
            // A non-empty VariableNameToGenerate attribute replaces the type node name; an empty
            // value keeps the name.
            if (typeNode.Attributes.HasAttribute(VisuGenerated.TypeNodeAttributes.VariableNameToGenerate))
            {
                var stVariableToGenerate = typeNode.Attributes.GetAttributeValue(VisuGenerated.TypeNodeAttributes.VariableNameToGenerate);
                if (!string.IsNullOrEmpty(stVariableToGenerate))
                {
                    stName = stVariableToGenerate;
                }                    
            }

            stValue = string.Empty;
            var constantWithExpr = value as IConstantWithOptionalExpression;
            if (constantWithExpr != null)
            {
                stValue = constantWithExpr.Expression;
                return;
            }

            var namedStyleColor = value as INamedStyleColor;

            if (namedStyleColor != null)
            {
                var rt = Utilities.DetermineNamedColorAssignmentValue(namedStyleColor, createArguments, out var usedColorName);
                stValue = rt.ToString();
                return;
            }

            var fd = value as IFontDescription;
            if (fd != null)
            {
                // Fonts leave stValue empty and are carried only in ObjectValue.
                ObjectValue = new FontParameterStructure(fd, true);
                return;
            }

            // A text parameter always returns with an empty string value, even when no text ID
            // member exists and ObjectValue is therefore left unset.
            if (TextParameterStructure.IsTextFrameInterfaceParameter(typeNode) && _referencingElem != null)
            {
                var visuTextIdMember = _referencingElem.GetVisualElemMember(typeNode.CompletePath + TextParameterStructure.TEXT_ID_SUFFIX);
                string visuTextIdMemberStringValue = visuTextIdMember?.Value?.ToString();
                if (visuTextIdMemberStringValue != null && visuTextIdMemberStringValue.Length >= 1)
                {
                    // A non-empty text ID gets a leading dot, so "abc" becomes ".abc".
                    visuTextIdMemberStringValue = "." + visuTextIdMemberStringValue;
                }

                if (visuTextIdMember != null)
                {
                    ObjectValue = new TextParameterStructure(value.ToString(), visuTextIdMemberStringValue);                    
                }
                return;
            }

            stValue = GetTypeNodeValue(typeNode, value);
        }

        /// <summary>
        /// Returns null when the value is null.
        /// </summary>
        private static string GetTypeNodeValue(ITypeNode typeNode, object value)
        {
            string stValue = value?.ToString();

            // IEC Textlist Fix 3.5.14.40 special DynamicTextList is a textlist used in a IEC text widget.
            // In this case, if the stored value is a text-id it only contains language independent part of the textid.
            // Prepend the language dependent part.
            // Note: This is a static "fix", it does not work if the language is exchanged during runtime.
            bool isDynamicTextList = typeNode.Attributes.HasAttribute(Attributes.EditorType) && typeNode.Attributes.GetAttributeValue(Attributes.EditorType) == "DynamicTextList";

            // Inserts a dot after the opening quote, so 'X' becomes '.X'.
            if (!string.IsNullOrEmpty(stValue) && stValue.StartsWith("'") && isDynamicTextList)
            {
                stValue = stValue.Insert(1, ".");
            }

            return stValue;
        }

        /// <summary>
        /// Converts this instance to a string.
        /// </summary>
        /// <returns>The string representation of this instance.</returns>
        public override string ToString()
        {
            string stValue = _stValue;
            // Null and empty values both print as "(null)" for diagnostics.
            if (String.IsNullOrEmpty(_stValue))
            {
                stValue = "(null)";
            }
            return String.Format("{0} := {1} ({2})", _stParameter, stValue, _parameterType);
        }
        #endregion

        #region IFrameParameter Member

        ///<inheritdoc />
        public string Parameter
        {
            get { return _stParameter; }
        }

        ///<inheritdoc />
        public string Value
        {
            get { return _stValue; }
            set { _stValue = value; }
        }

        ///<inheritdoc />
        public object ObjectValue { get; set; }

        ///<inheritdoc />
        public BasicTypeNodeFlags Type
        {
            get { return _parameterType; }
        }
        ///<inheritdoc />
        public string IECType
        {
            get { return _stType; }
        }

        /// <summary> Data type class, e.g. Common (COMMON signed Integer) </summary>
        internal TypeClass Class
        {
            get { return _typeClass; }
            set { _typeClass = value; }
        }

        /// <summary> Flag, if the given value <see cref="Value"/> has already been qualified according to the data type </summary>
        internal bool AlreadyQualified
        {
            get { return _bAlreadyQualified; }
            set { _bAlreadyQualified = value; }
        }

        #endregion

        /// <inheritdoc />
        public void Initialize(string stName, string stValue, BasicTypeNodeFlags type)
        {
            _stParameter = stName;

            //IECCheck code checks child.UnqualifiedExpression.ToUpper() == "TRUE",lower case"true" cannot pass the check
            if (stValue == "True" || stValue == "False")
            {
                stValue = stValue.ToUpperInvariant();
            }
            _stValue = stValue;
            _parameterType = type;
        }

        /// <inheritdoc />
        public void Initialize(string stName, string stValue, BasicTypeNodeFlags type, string stType)
        {
            _stParameter = stName;
            _stValue = stValue;
            _parameterType = type;
            _stType = stType;
            // The long IEC date and time names are mapped to the TypeClass enum names; every other
            // type keeps its given text.
            switch (stType)
            {
                case "TIME_OF_DAY": _stType = TypeClass.Time_Of_Day.ToString(); break;
                case "LTIME_OF_DAY": _stType = TypeClass.LTOD.ToString(); break;
                case "DATE_AND_TIME": _stType = TypeClass.Date_And_Time.ToString(); break;
                case "LDATE_AND_TIME": _stType = TypeClass.LDT.ToString(); break;
            }

            // Uses the original stType, not the mapped _stType.
            _typeClass = VisualisationParameters.DetermineType(stType);
        }

        /// <inheritdoc />
        public void SetValue(string stValue)
        {
            _stValue = stValue;
        }

        /// <inheritdoc />
        public void SetTypeClass(TypeClass typeClass)
        {
            _typeClass = typeClass;
        }

        /// <inheritdoc />
        public long TypeNodeCRCId
        {
            get { return _lTypeNodeCRCId; }
        }

        /// <inheritdoc />
        public short TypeNodeId
        {
            get { return _sTypeNodeId; }
        }
    }
}
