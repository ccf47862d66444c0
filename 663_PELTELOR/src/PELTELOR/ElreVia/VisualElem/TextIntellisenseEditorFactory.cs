using System;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Enables intellisense for texts from the standard text file in the property view.
    /// </summary>
    public class TextIntellisenseEditorFactory : IPropertyViewEditorFactory
    {
        private TextIntellisenseTreeTableViewEditor _editor;

        public TextIntellisenseEditorFactory(int nProjectHandle, Guid owningObjectGuid, string stStandardTextFile)
        {
            _editor = new TextIntellisenseTreeTableViewEditor(nProjectHandle, owningObjectGuid, stStandardTextFile);
        }

        #region IPropertyViewEditorFactory

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;
        }

        #endregion
    }
}
