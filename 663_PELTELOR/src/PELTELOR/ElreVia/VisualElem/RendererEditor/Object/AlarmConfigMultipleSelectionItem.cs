/*
 * Holds one fixed name behind IMultipleSelectionItem so that a name can appear as an entry in a
 * multiple-selection list.
 */
using PELTELOR.ElreVia.ObjectCommands;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
    internal sealed class AlarmConfigMultipleSelectionItem : IMultipleSelectionItem
    {
        #region Fields
        private string _stName;
        #endregion
        /// <summary>
        /// The name is stored once here and never changes afterwards.
        /// </summary>
        internal AlarmConfigMultipleSelectionItem(string stName)
        {
            _stName = stName;
        }

        #region IMultipleSelectionItem Members

        public string Name
        {
            get
            {
                return _stName;
            }
        }
        #endregion
    }
}
