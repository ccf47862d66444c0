/*
 * Tree-table cell editor for image names. It wraps the input assistant image constant-or-variable
 * editor, and on each validation it searches the image pools, including the global pool and
 * libraries, for the typed name. When no pool matches, it shows an image-not-found error.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    internal class InputAssistantImagesTextBoxTreeTableViewEditor : InputAssistentTreeTableViewEditorBase
    {
        private readonly Guid _gdObject;
        private readonly int _nProj;

        /// <summary>
        /// The assistant editor is created for the edited object and does the actual editing. This
        /// class only adds validation.
        /// </summary>
        internal InputAssistantImagesTextBoxTreeTableViewEditor(int nProj, Guid objectGuid, ErrorProviderPositionConfiguration errorProvider)
            : base(errorProvider)
        {
            IPropertyViewEditorFactory factory = APEnvironment.CreateInputAssistantImageConstantOrVariableEditorFactory();
            _assistantEditor = factory.CreatePropertyViewEditor(objectGuid);
            _gdObject = objectGuid;
            _nProj = nProj;
        }

        protected override void OnBeginEdit(TextBox textBox, Control panel, Controls.Controls.TreeTableViewNode node, int nColumnIndex)
        {
            _errorProviderHelper.SetControl(textBox);
        }

        protected override void UpdateErrors(TextBox tb)
        {
            _errorProviderHelper.SetControl(tb);
            string stImageName = tb.Text;

            PELTELOR.ElreVia.VisualElem.IImagePoolSearcher2 imagePoolSearcher = APEnvironment.CreateImagePoolSearcher();
            // The third argument is whether CollectorUtils finds a parent application for the
            // object.
            imagePoolSearcher.Initialize(_nProj, _gdObject, CollectorUtils.GetParentApplicationIf(_nProj, _gdObject) != null);
            imagePoolSearcher.LookInGlobalImagePool = true;
            imagePoolSearcher.LookInLibraries = true;

            // Any non-null pool counts as found; the pool itself is not used further.
            object pool = imagePoolSearcher.SearchForImagePool(stImageName);

            if (pool != null)
                _errorProviderHelper.UpdateErrorText(string.Empty);
            else
            {
                string errorText = string.Format(Strings.Err_ImageNotFound, stImageName);
                _errorProviderHelper.UpdateErrorText(errorText);
            }
        }
    }
}
