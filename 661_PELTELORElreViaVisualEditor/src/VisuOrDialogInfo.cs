/*
 * Decides once, at construction, whether a visual object counts as a dialog. It reads the object's
 * visual property from a project handle and GUID, from a meta object, or from the property passed
 * in directly.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Helper to store if the object is a visualization or a dialog
    /// </summary>
    internal class VisuOrDialogInfo
    {
        private bool _isDialog;

        internal VisuOrDialogInfo(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

            CheckProperty(stub.GetProperty(Guids.VisualPropertyGuid));
        }

        internal VisuOrDialogInfo(IMetaObject mo)
        {
            Debug.Assert(mo != null, "mo != null");
            CheckProperty(mo.GetProperty(Guids.VisualPropertyGuid));
        }

        internal VisuOrDialogInfo(IVisualProperty prop)
        {
            CheckProperty(prop);
        }

        internal bool IsDialog => _isDialog;

        private void CheckProperty(IObjectProperty property)
        {
            // A property that is not an IVisualProperty becomes null here and is therefore classed
            // as not a dialog.
            CheckProperty(property as IVisualProperty);
        }

        private void CheckProperty(IVisualProperty visualProp)
        {
            // Dialog, keyboard dialog and container block usage types count as dialogs; a missing
            // property or any other usage gives false.
            _isDialog = visualProp != null &&
                        (visualProp.UsageType == VisualUsageType.Dialog ||
                         visualProp.UsageType == VisualUsageType.KeyboardDialog ||
                         visualProp.UsageType == VisualUsageType.ContainerBlock);
        }
    }
}
