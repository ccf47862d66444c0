/*
 * Holds one fixed name behind IMultipleSelectionItem; DataSourceMultipleSelectionProvider creates
 * one of these for each entry it finds.
 */
using PELTELOR.ElreVia.ObjectCommands;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
    internal sealed class DataSourceMultipleSelectionItem : IMultipleSelectionItem
    {
        #region Fields
        private string _stName;
        #endregion
        /// <summary>
        /// The name is stored once here and never changes afterwards.
        /// </summary>
        internal DataSourceMultipleSelectionItem(string stName)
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
