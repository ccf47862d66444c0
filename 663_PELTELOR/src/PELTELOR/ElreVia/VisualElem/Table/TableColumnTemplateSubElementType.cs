/*
 * Lazily creates one shared instance that reports a fixed enum member name and value pair.
 * TableColumnTemplateInitData uses it as its sub-element type.
 */
using PELTELOR.ElreVia.VisualElem.Table.TableModel;

namespace PELTELOR.ElreVia.VisualElem.Table
{
    class TableColumnTemplateSubElementType : ISubElementType
    {

        private static TableColumnTemplateSubElementType _instance;

        private TableColumnTemplateSubElementType()
        {
            // singleton
        }

        internal static TableColumnTemplateSubElementType GetInstance()
        {
            if (_instance == null)
            {
                _instance = new TableColumnTemplateSubElementType();
            }

            return _instance;
        }

        #region ISubElementType Members

        /// <summary>
        /// Both properties return constant strings, so every caller gets the same member name and
        /// value pair.
        /// </summary>
        public string EnumMemberName
        {
            get
            {
                return "m_StaticType";
            }
        }

        public string EnumValue
        {
            get
            {
                return "VISU_ST_RECTANGLE";
            }
        }

        #endregion
    }
}
