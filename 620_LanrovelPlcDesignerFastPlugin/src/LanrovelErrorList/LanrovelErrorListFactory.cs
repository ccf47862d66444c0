/*
 * Creates new error-list objects for the host and finishes setting them up once the host has
 * stored them. Create gives each object the de-DE language and a text reference id from
 * LanrovelErrorListHelper.GetNewTextRefId. ObjectCreated then sets the object's build property to
 * link always. The constructor hooks the frame's ViewOpening event: when an error-list view for
 * the same project and object is already open, that view is brought to the front and the new one
 * is cancelled. One wizard control is shared by every wizard-page and name-control request.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
    [TypeGuid("{2F3054B9-80DA-4256-B558-46D09C2846D8}")]
    public class LanrovelErrorListFactory :
        IObjectFactory
    {
        #region Members

// ********************************************************************

        private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");

        /// <summary>
        /// A single wizard control is built with the factory, so WizardPage and ObjectNameControl
        /// always hand out the same page and the text box that belongs to it.
        /// </summary>
        private readonly LanrovelErrorListWizardCtrl wizardDialog = new LanrovelErrorListWizardCtrl();

        #endregion Members

        #region constructor

// ********************************************************************

        public LanrovelErrorListFactory()
        {
            // Each factory instance adds its own handler, so with several instances the check runs
            // once per instance for every opening view.
            APEnvironment.Engine.Frame.ViewOpening += Frame_ViewOpening;
        }

        #endregion constructor

        #region events

// ********************************************************************

        private void Frame_ViewOpening(object sender,
            ViewCancelEventArgs e)
        {
            // Only editor views are checked, and views of any other kind open normally.
            var activeView = e.View as IEditorView;
            if (activeView != null)
            {
                foreach (var editViewOpen in APEnvironment.Engine.Frame.GetEditorViews())
                {
                    if (editViewOpen is LanrovelErrorListEditorView)
                    {
                        // A match needs both the same project handle and the same object GUID, so
                        // the same object in another project still gets its own view.
                        if (editViewOpen.Editor.ProjectHandle == activeView.Editor.ProjectHandle)
                        {
                            if (editViewOpen.Editor.ObjectGuid == activeView.Editor.ObjectGuid)
                            {
                                // Any editor view opening for an object that already has an open
                                // error-list view is cancelled, whatever its own type. The loop
                                // does not break, so with several matches the last one ends up in
                                // front.
                                APEnvironment.Engine.Frame.EditorViewInFront = editViewOpen;
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
        }

        #endregion events

        #region IObjectFactory Members

// ********************************************************************

        public IObject Create()
        {
            // de-DE is the only language added here, and the id is the lowest one not used by any
            // text list in the helper's search range.
            var objNew = new LanrovelErrorListObject();
            objNew.AddLanguage("de-DE");
            objNew.TextRefId = LanrovelErrorListHelper.GetNewTextRefId();
            return objNew;
        }

        public void ObjectCreated(int nProjectHandle,
                                    Guid guidObject)
        {
            // The pattern match also covers a null read result, so unknown or non-error-list
            // objects are ignored.
            var tmp = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject);
            if (tmp?.Object is ILanrovelErrorListObject objNew)
            {
                IMetaObject metaProj = null;

                try
                {
                    // The object is taken for modifying from the primary project by the GUID of
                    // the object read above, not from nProjectHandle.
                    metaProj = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle,
                                                                            objNew.MetaObject.ObjectGuid);

                    var prop = metaProj.GetProperty(GUID_BUILDPROPERTY);
                    if (prop == null)
                    {
                        prop = APEnvironment.CreateBuildProperty();
                        metaProj.AddProperty(prop);
                    }

                    // This cast throws if the stored property does not implement IBuildProperty2;
                    // the finally block still writes the object back.
                    var buildProperty = (PELTELOR.ElreVia.Core.LanguageModel.IBuildProperty2)prop;
                    buildProperty.LinkAlways = true;
                }
                finally
                {
                    // SetObject sits in finally so an object taken for modifying is always written
                    // back, even when reading or setting the property throws; it is skipped only
                    // when GetObjectToModify itself failed.
                    if (metaProj != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(metaProj, true);
                    }
                }
            }
        }

        /// <summary>
        /// Batch arguments are ignored, and batch creation yields the same object as interactive
        /// creation.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

// ********************************************************************

        public bool AcceptsParentObject(IObject parentObject)
        {
            return LanrovelErrorListObject.IsParentAllowed(parentObject);
        }

        public Guid Namespace
        {
            get
            {
                return LanrovelErrorListObject.NamespaceGuid;
            }
        }

        public string Name
        {
            get
            {
                return ResourceLanrovelErrorList.Name;
            }
        }

        public string Description
        {
            get
            {
                return ResourceLanrovelErrorList.Description;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return ResourceLanrovelErrorList.ErrorManagementTextListSmall;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return ResourceLanrovelErrorList.ErrorManagementTextListLarge;
            }
        }

        public Control WizardPage
        {
            get
            {
                return wizardDialog;
            }
        }

        public Control ObjectNameControl
        {
            get
            {
                return wizardDialog.NameTextBox;
            }
        }

        public string ObjectBaseName
        {
            get
            {
                return ResourceLanrovelErrorList.ObjectBaseName;
            }
        }

        public Type ObjectType
        {
            get
            {
                return typeof(LanrovelErrorListObject);
            }
        }

        public Type[] EmbeddedObjectTypes
        {
            get
            {
                return null;
            }
        }

        #endregion IObjectFactory Members
    }
}
