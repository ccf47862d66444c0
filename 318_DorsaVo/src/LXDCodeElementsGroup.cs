/*
 * Serves as the common base for a code entry's child elements. It creates the typed child for each
 * known element name, finds named properties, and exposes direct children such as DataType, Limits
 * or Unit through typed getters. The Get methods add template inheritance on top of this: each
 * first uses this element's own child, and only when that is missing and the parent is an
 * LXDCodeList does it look up each RefTemplate by name in that list. Nothing is cached, so edits
 * to the children show up on the next call.
 */
namespace DorsaVo
{
    public class LXDCodeElementsGroup : LXDElement
    {
        /// <summary>
        /// Default and Actual are child elements whose text lives in their Value attribute, and
        /// Unit is read as a localized element.
        /// </summary>
        public const string LXD_REFTEMPLATE        = "RefTemplate";
        public const string LXD_UNIT               = "Unit";
        public const string LXD_DEFAULT            = "Default";
        public const string LXD_VALUE              = "Value";
        public const string LXD_NAME               = "Name";
        public const string LXD_ACTUAL             = "Actual";


        public LXDCodeElementsGroup(LXDElement parentLXDElement)
        : base(parentLXDElement)
        {
        } // LXDCodeElementsGroup



        /// <summary>
        /// Maps a child element name to the class that represents it, passing this element as the
        /// parent. Names not matched here go to the base CreateChild.
        /// </summary>
        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement result;

            switch (childElementName)
            {
                case LXDParameterType.LXD_PARAMETERTYPE:
                    result = new LXDParameterType(this);
                    break;

                case LXDCodeAttributes.LXD_ATTRIBUTES:
                    result = new LXDCodeAttributes(this);
                    break;

                case LXDBitTextList.LXD_BITTEXTLIST:
                    result = new LXDBitTextList(this);
                    break;

                case LXDDataType.LXD_DATATYPE:
                    result = new LXDDataType(this);
                    break;

                case LXDDisplayFactor.LXD_DISPLAYFACTOR:
                    result = new LXDDisplayFactor(this);
                    break;

                case LXDLimits.LXD_LIMITS:
                    result = new LXDLimits(this);
                    break;

                case LXDPostChangeFunction.LXD_POSTCHANGEFUNCTION:
                    result = new LXDPostChangeFunction(this);
                    break;

                case LXDSelectList.LXD_SELECTLIST:
                    result = new LXDSelectList(this);
                    break;

                // Unit has no class of its own. It is built as a generic localized element, which
                // is what UnitElement later casts to.
                case LXD_UNIT:
                    result = new LXDLocalizedElement(this);
                    break;
                    
                case LXDProperty.LXD_PROPERTY:
                    result = new LXDProperty(this);
                    break;

                default:
                    result = base.CreateChild(childElementName);
                    break;
            } // switch (childElementName)

            return result;
        } // CreateChild


        /// <summary>
        /// Searches linearly in child order with exact, case-sensitive string comparison. The first
        /// LXDProperty with a matching Name wins and null means none matched, so a duplicate name
        /// after the first is never returned.
        /// </summary>
        public LXDProperty GetProperty(string propertyName)
        {
            foreach (LXDElement childElement in _childList)
            {
                LXDProperty propertyChildLXDElement = childElement as LXDProperty;
                if (propertyChildLXDElement != null)
                {
                    if (propertyChildLXDElement.Name == propertyName)
                        return propertyChildLXDElement;
                }
            } // foreach (LXDElement childElement in _childList)

            return null;
        } // GetProperty

        /// <summary>
        /// Same search as GetProperty, but returns the Value. A null result cannot tell a missing
        /// property from one whose Value is null.
        /// </summary>
        public string GetPropertyValue(string propertyName)
        {
            foreach (LXDElement childElement in _childList)
            {
                LXDProperty propertyChildLXDElement = childElement as LXDProperty;
                if (propertyChildLXDElement != null)
                {
                    if (propertyChildLXDElement.Name == propertyName)
                        return propertyChildLXDElement.Value;
                }
            } // foreach (LXDElement childElement in _childList)

            return null;
        } // GetPropertyValue

        /// <summary>
        /// Builds a new LXDProperty with this element as parent and sets Name, then Value. It does
        /// not look for an existing property with the same name first.
        /// </summary>
        public void AddProperty(string propertyName, string propertyValue)
        {
    		LXDProperty propertyLXDElement = new LXDProperty(this);
			propertyLXDElement.Name = propertyName;
			propertyLXDElement.Value = propertyValue;
        } // AddProperty

        /// <summary>
        /// Resolution order is this element's own DataType child first, then the templates. Every
        /// referenced template is visited, and a later one with a DataType replaces an earlier
        /// match: with RefTemplates A then B both defining one, the result is B's. Names that
        /// GetCodeTemplate cannot resolve are skipped, and if the parent is not an LXDCodeList no
        /// template is consulted.
        /// </summary>
        public LXDDataType GetDataType()
        {
            // LXDCodeAttribute of LXDCode may inherit DataType via LXDCodeTemplate
            LXDDataType result = DataType;
            // RefTemplates returns a list that may be empty. An empty list leaves result null, so
            // inheritance depends only on what the loop finds.
            if ((result == null) && (RefTemplates != null))
            {
                LXDCodeList codeList = this.Parent as LXDCodeList;
                if (codeList != null)
                {
                    foreach (LXDRefTemplate refTemplate in RefTemplates)
                    {
                        LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
                        if ((codeTemplate != null) && (codeTemplate.DataType != null))
                            result = codeTemplate.DataType;
                    } // foreach (LXDRefTemplate refTemplate in RefTemplates)
                }
            }

            return result;
        } // GetDataType


        /// <summary>
        /// Same rule as GetDataType, applied to the Default text: the own value comes first,
        /// otherwise the last referenced template that has one.
        /// </summary>
        public string GetDefault()
        {
            // LXDCodeAttribute of LXDCode may inherit Default via LXDCodeTemplate
            string result = Default;
            if ((result == null) && (RefTemplates != null))
            {
                LXDCodeList codeList = this.Parent as LXDCodeList;
                if (codeList != null)
                {
                    foreach (LXDRefTemplate refTemplate in RefTemplates)
                    {
                        LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
                        if ((codeTemplate != null) && (codeTemplate.Default != null))
                            result = codeTemplate.Default;
                    } // foreach (LXDRefTemplate refTemplate in RefTemplates)
                }
            }

            return result;
        } // GetDefault


        /// <summary>
        /// Same own-then-last-template resolution, applied to the Actual text.
        /// </summary>
        public string GetActual()
        {
            // LXDCodeAttribute of LXDCode may inherit Actual via LXDCodeTemplate
            string result = Actual;
            if ((result == null) && (RefTemplates != null))
            {
                LXDCodeList codeList = this.Parent as LXDCodeList;
                if (codeList != null)
                {
                    foreach (LXDRefTemplate refTemplate in RefTemplates)
                    {
                        LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
                        if ((codeTemplate != null) && (codeTemplate.Actual != null))
                            result = codeTemplate.Actual;
                    } // foreach (LXDRefTemplate refTemplate in RefTemplates)
                }
            }

            return result;
        } // GetActual


        /// <summary>
        /// The factor is inherited as a whole element. If this element has no DisplayFactor, then
        /// Numerator, Denominator and Decimals all come from the same template rather than being
        /// merged field by field.
        /// </summary>
        public LXDDisplayFactor GetDisplayFactor()
        {
            // LXDCodeAttribute of LXDCode may inherit DisplayFactor via LXDCodeTemplate
            LXDDisplayFactor result = DisplayFactor;
            if ((result == null) && (RefTemplates != null))
            {
                LXDCodeList codeList = this.Parent as LXDCodeList;
                if (codeList != null)
                {
                    foreach (LXDRefTemplate refTemplate in RefTemplates)
                    {
                        LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
                        if ((codeTemplate != null) && (codeTemplate.DisplayFactor != null))
                            result = codeTemplate.DisplayFactor;
                    } // foreach (LXDRefTemplate refTemplate in RefTemplates)
                }
            }

            return result;
        } // GetDisplayFactor


        /// <summary>
        /// As with DisplayFactor, LowLimit, HighLimit and Step are taken together from one source
        /// and are never mixed between the own element and a template.
        /// </summary>
        public LXDLimits GetLimits()
        {
            // LXDCodeAttribute of LXDCode may inherit Limits via LXDCodeTemplate
            LXDLimits result = Limits;
            if ((result == null) && (RefTemplates != null))
            {
                LXDCodeList codeList = this.Parent as LXDCodeList;
                if (codeList != null)
                {
                    foreach (LXDRefTemplate refTemplate in RefTemplates)
                    {
                        LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
                        if ((codeTemplate != null) && (codeTemplate.Limits != null))
                            result = codeTemplate.Limits;
                    } // foreach (LXDRefTemplate refTemplate in RefTemplates)
                }
            }

            return result;
        } // GetLimits


        /// <summary>
        /// Same rule for the select list. The chosen list is used with all of its entries; entries
        /// from several templates are not combined.
        /// </summary>
        public LXDSelectList GetSelectList()
        {
            // LXDCodeAttribute of LXDCode may inherit SelectList via LXDCodeTemplate
            LXDSelectList result = SelectList;
            if ((result == null) && (RefTemplates != null))
            {
                LXDCodeList codeList = this.Parent as LXDCodeList;
                if (codeList != null)
                {
                    foreach (LXDRefTemplate refTemplate in RefTemplates)
                    {
                        LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
                        if ((codeTemplate != null) && (codeTemplate.SelectList != null))
                            result = codeTemplate.SelectList;
                    } // foreach (LXDRefTemplate refTemplate in RefTemplates)
                }
            }

            return result;
        } // GetSelectList

        /// <summary>
        /// The template is tested on its Unit text but its UnitElement is returned. A template
        /// whose Unit element has no text is therefore passed over, while this element's own
        /// UnitElement is taken even without text.
        /// </summary>
        public LXDLocalizedElement GetUnit()
        {
            // LXDCodeAttribute of LXDCode may inherit Unit via LXDCodeTemplate
            LXDLocalizedElement result = UnitElement;
            if ((result == null) && (RefTemplates != null))
            {
                LXDCodeList codeList = this.Parent as LXDCodeList;
                if (codeList != null)
                {
                    foreach (LXDRefTemplate refTemplate in RefTemplates)
                    {
                        LXDCodeTemplate codeTemplate = codeList.GetCodeTemplate(refTemplate.Name);
                        if ((codeTemplate != null) && (codeTemplate.Unit != null))
                            result = codeTemplate.UnitElement;
                    } // foreach (LXDRefTemplate refTemplate in RefTemplates)
                }
            }

            return result;
        } // GetUnit


        /// <summary>
        /// Builds a new list on every call holding the LXDRefTemplate children in child order. It
        /// is never null, only empty, and its order decides which template wins in the Get methods.
        /// </summary>
        public System.Collections.Generic.ICollection<LXDRefTemplate> RefTemplates
        {
            get
            {
                System.Collections.Generic.List<LXDRefTemplate> resultList = new System.Collections.Generic.List<LXDRefTemplate>(_childList.Count);
                foreach (LXDElement childElement in _childList)
                {
                    LXDRefTemplate propertyChildLXDElement = childElement as LXDRefTemplate;
                    if (propertyChildLXDElement != null)
                        resultList.Add(propertyChildLXDElement);
                } // foreach (LXDElement childElement in _childList)

                return resultList;
            }
        }


        /// <summary>
        /// The typed getters return the first child found under the given element name. The as cast
        /// yields null when that child is not of the expected class.
        /// </summary>
        public LXDParameterType ParameterType
        { get { return                      GetFirstChildWith(LXDParameterType.LXD_PARAMETERTYPE) as LXDParameterType;
        } } // ParameterType

        public LXDDataType DataType
        { get { return                      GetFirstChildWith(LXDDataType.LXD_DATATYPE) as LXDDataType;
        } } // DataType

        public LXDDisplayFactor DisplayFactor
        { get { return                      GetFirstChildWith(LXDDisplayFactor.LXD_DISPLAYFACTOR) as LXDDisplayFactor;
        } } // DisplayFactor

        public LXDLimits Limits
        { get { return                      GetFirstChildWith(LXDLimits.LXD_LIMITS) as LXDLimits;
        } } // Limits

        public LXDSelectList SelectList
        { get { return                      GetFirstChildWith(LXDSelectList.LXD_SELECTLIST) as LXDSelectList;
        } } // SelectList

        /// <summary>
        /// Checks HasChild first so that a missing Default gives null; when the child is present,
        /// the text comes from its Value attribute.
        /// </summary>
        public string Default
        { get {
                if (!HasChild(LXD_DEFAULT))
                    return null;

                return                      GetFirstChildWith(LXD_DEFAULT).GetAttributeValue(LXD_VALUE);
        } } // Default

        /// <summary>
        /// Same as Default, applied to the Actual child; templates are not consulted here, only in
        /// GetActual.
        /// </summary>
        public string Actual
        { get {
                if (!HasChild(LXD_ACTUAL))
                    return null;

                return                      GetFirstChildWith(LXD_ACTUAL).GetAttributeValue(LXD_VALUE);
        } } // Actual

        /// <summary>
        /// Returns the text content of the Unit element, or null when there is no Unit child. It
        /// does not consult templates; GetUnit does that.
        /// </summary>
        public string Unit
        { get { LXDLocalizedElement unitElement = UnitElement;
                if (unitElement == null)
                    return null;

                return unitElement.CDATA;
        } } // Unit

        public LXDLocalizedElement UnitElement
        { get { return                      GetFirstChildWith(LXD_UNIT) as LXDLocalizedElement;
        } } // UnitElement


        public LXDBitTextList BitTextList
        { get { return                      GetFirstChildWith(LXDBitTextList.LXD_BITTEXTLIST) as LXDBitTextList;
        } } // BitTextList

        public LXDPostChangeFunction PostChangeFunction
        { get { return                      GetFirstChildWith(LXDPostChangeFunction.LXD_POSTCHANGEFUNCTION) as LXDPostChangeFunction;
        } } // PostChangeFunction

        /// <summary>
        /// Looks up the child by the literal Attributes, which is the same text as
        /// LXDCodeAttributes.LXD_ATTRIBUTES.
        /// </summary>
        public LXDCodeAttributes CodeAttributes
        { get { return                      GetFirstChildWith("Attributes") as LXDCodeAttributes;
        } } // CodeAttributes


        /// <summary>
        /// Gathers all LXDProperty children, in child order, into a new list on each call.
        /// </summary>
        public System.Collections.Generic.ICollection<LXDProperty> Properties
        { get {
                System.Collections.Generic.List<LXDProperty> resultList = new System.Collections.Generic.List<LXDProperty>();
                foreach (LXDElement childElement in _childList)
                {
                    LXDProperty propertyChildLXDElement = childElement as LXDProperty;
                    if (propertyChildLXDElement != null)
                        resultList.Add(propertyChildLXDElement);
                } // foreach (LXDElement childElement in _childList)

                return resultList;
        } } // Properties


    } // class LXDCodeElementsGroup
}
