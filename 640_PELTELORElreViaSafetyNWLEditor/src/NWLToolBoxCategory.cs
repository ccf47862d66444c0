/*
 * A fixed set of categories for the NWL toolbox. Each one is a static read-only instance holding a
 * description and a display text taken from resource strings. The constructor is private, so other
 * classes cannot create further categories. The static check tells whether a given toolbox
 * category is of this class.
 */
using System;

using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.ToolBox;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Categories for the NWL toolbox
    /// </summary>
    [Serializable]
    public class NWLToolBoxCategory : IToolBoxCategory
    {
        public static readonly NWLToolBoxCategory General = new NWLToolBoxCategory(
            Strings.NWLGeneralCategory_Description, Strings.NWLGeneralCategory_Name);

        public static readonly NWLToolBoxCategory BooleanOperators = new NWLToolBoxCategory(
            Strings.NWLBooleanOperatorsCategory_Description, Strings.NWLBooleanOperatorsCategory_Name);

        public static readonly NWLToolBoxCategory LadderElements = new NWLToolBoxCategory(
            Strings.NWLLadderElementsCategory_Description, Strings.NWLLadderElementsCategory_Name);

        public static readonly NWLToolBoxCategory MathOperators = new NWLToolBoxCategory(
            Strings.NWLMathOperatorsCategory_Description, Strings.NWLMathOperatorsCategory_Name);

        public static readonly NWLToolBoxCategory OtherOperators = new NWLToolBoxCategory(
            Strings.NWLOtherOperatorsCategory_Description, Strings.NWLOtherOperatorsCategory_Name);

        /// <summary>
        /// Unlike the others, this entry takes its texts from AdStrings instead of Strings.
        /// </summary>
        public static readonly NWLToolBoxCategory FunctionBlocks = new NWLToolBoxCategory(
            AdStrings.FunctionBlocksCategoryDescription, AdStrings.FunctionBlocksCategoryName);

        public static readonly NWLToolBoxCategory POUs = new NWLToolBoxCategory(
            Strings.NWLPOUsCategory_Description, Strings.NWLPOUsCategory_Name);

        public static readonly NWLToolBoxCategory StandardFBs = new NWLToolBoxCategory(
            Strings.NWLStandardFBsCategory_Description, Strings.NWLStandardFBsCategory_Name);

        private string _stDescription;
        private string _stText;

        /// <summary>
        /// The parameter order is description first, then text. Every field above passes its
        /// arguments in that order.
        /// </summary>
        private NWLToolBoxCategory(string stDescription, string stText)
        {
            this._stDescription = stDescription;
            this._stText = stText;
        }

        #region IToolBoxCategory Members

        public string Description
        {
            get
            {
                return _stDescription;
            }
        }

        public string Text
        {
            get
            {
                return _stText;
            }
        }

        public static bool IsNWLToolBoxCatecory(IToolBoxCategory category)
        {
            // True when NWLToolBoxCategory can be assigned to the runtime type of category, which
            // holds for instances of this class. An unrelated IToolBoxCategory implementation
            // gives false. A null argument throws NullReferenceException at GetType.
            return category.GetType().IsAssignableFrom(typeof(NWLToolBoxCategory));
        }

        #endregion
    }
}
