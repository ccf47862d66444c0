/*
 * Edits the list of editor view factories offered for an object type. For safety applications,
 * tasks, POUs, GVLs, PLC logic, logical I/O and NVL sender or receiver objects, it removes the two
 * build and application info property views. External safety POUs keep the list unchanged.
 */
using System;
using System.Collections; 
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.Safety.GVL;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.ObjectsWin; 
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor; 
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Safety.POU;
using PELTELOR.ElreVia.Safety.LogicalIO;

namespace PELTELOR.ElreVia.Safety.Application
{
    [TypeGuid("{F94C0E86-7F7F-42f2-9702-55096B69F7D9}")]
    public class SafetyEditorViewSelector : ICustomizedEditorViewFactorySelector
    {
        /// <summary>
        /// Factory GUIDs of the two property views that are stripped from the list for the safety
        /// object types.
        /// </summary>
        private static readonly Guid GUID_APPINFOPROPERTYVIEW_FACTORY =
            new Guid("{E28DCB8D-767F-4192-85CA-3C6BE2251051}");
        private static readonly Guid GUID_LMMBUILDPROPERTYVIEW_FACTORY =
            new Guid("{DEA2A43F-00FB-4c1c-AA64-C0FF8278357D}");

        public SafetyEditorViewSelector()
        {
        }

        #region ICustomizedEditorViewFactorySelector Members

        /// <summary>
        /// Modifies the caller's list in place; removing a GUID that is not in the list leaves the
        /// list as it was.
        /// </summary>
        public void EditEditorViewFactoryList(
            IList<Guid> editorViewFactoryGuids, Type objectType, Type[] embeddedObjectTypes)
        {
            // Tested first, so an external POU keeps its list unchanged even if it would also pass
            // one of the type tests in the next branch.
            if (typeof(SafetyExternalPOUObject).IsAssignableFrom(objectType))
            {
                // Don¨t remove the guid of IEC Editor for external implementation pou!   
            }
            else if (typeof(SafetyApplicationObject).IsAssignableFrom(objectType) ||
                     typeof(SafetyTaskObject).IsAssignableFrom(objectType) || 
                     typeof(AbstractSafetyPOUObject).IsAssignableFrom(objectType) ||
                     typeof(SafetyGVLObject).IsAssignableFrom(objectType) ||
                     typeof(PlcLogic.SafetyPlcLogicObject).IsAssignableFrom(objectType) ||
                     typeof(ILogicalObject).IsAssignableFrom(objectType) ||
                     typeof(ISafetyNVLReceiverObject).IsAssignableFrom(objectType)  ||
                     typeof(ISafetyNVLSenderObject).IsAssignableFrom(objectType))
            {
                // cannot be edited in a build info editor
                editorViewFactoryGuids.Remove(GUID_APPINFOPROPERTYVIEW_FACTORY);
                editorViewFactoryGuids.Remove(GUID_LMMBUILDPROPERTYVIEW_FACTORY);
            }
        }

        #endregion
    }
}
