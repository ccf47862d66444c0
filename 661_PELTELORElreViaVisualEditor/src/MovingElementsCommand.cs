/*
 * Moves the elements of the current visual editor into a rectangle sized from the back image
 * limits of the visual manager's view settings. GetVisManagerObject resolves the visual manager
 * through a chain of steps: the editor, then its application GUID, the manager GUID, the metadata
 * stub and finally the readable object. A failure at any step yields null. IsVisible and
 * ExecuteBatch both go through this lookup; visibility additionally needs a non-empty back image
 * with BackImageLimit set. Enabled depends only on the open editor being inside a compound element
 * offline.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
    #region MovingElementsCommand
    /// <summary>
    /// Moves the elements of the open editor into the rectangle given by the back image limits
    /// of the visual manager's view settings.
    /// 
    /// The command is only enabled if a compound element (visu/image pool/map list) is open in edit mode.
    /// </summary>

    [TypeGuid("{8C240874-F956-4B77-8158-C3991459254C}")]
    public class MovingElementsCommand : IStandardCommand
    {
        /// <summary>
        /// Shared static array, returned directly by BatchCommand.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "movetocontentarea" };

        #region IStandardCommand Members

        public string Name
        {
            get { return Strings.MovingElements_Name; }
        }
        public string Description
        {
            get { return Strings.MovingElements_Description; }
        }

        public string ToolTipText
        {
            // Unlike the hierarchical commands, the tooltip uses Name rather than Description.
            get { return Name;   }
        }
        public Icon SmallIcon
        {
            get
            {
                IResourceManager resManager = APEnvironment.Engine.ResourceManager;
                return resManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.MoveElements.ico");
            }
        }
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }
        #endregion

        #region ICommand Members

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }
        public bool IsVisible(bool bContextMenu)
        {
            bool bIsVisible = VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
            if(bIsVisible)
            {
                // Reset to false so that every failed lookup below, from a missing manager to a
                // missing back image, hides the command.
                bIsVisible = false;
                IVisualManagerObject visManager = GetVisManagerObject();
                if (visManager != null)
                {
                    var prop = visManager.ViewSettings as IVisualManagerViewSettings17;
                    if (prop != null)
                    {
                        if (!string.IsNullOrEmpty(prop.BackImage))
                        {
                            bIsVisible = prop.BackImageLimit;
                        }
                    }
                }

            }
            return bIsVisible;
        }

        public bool Enabled
        {
            get
            {
                return VisualCommandHelper.IsCurrentOpenVisualEditorWithinCompoundOffline();
            }
        }

        public void AddedToUI()
        {
            
        }

        public void RemovedFromUI()
        {
           
        }

        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }

        public virtual void ExecuteBatch(string[] arguments)
        {
            // The arguments are neither validated nor used.
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (editor != null)
            {
                IVisualManagerViewSettings17 viewSetting = GetVisManagerObject()?.ViewSettings as IVisualManagerViewSettings17;
                if (viewSetting != null)
                {
                    // Starting from Rectangle.Empty keeps the origin at (0,0); only the size comes
                    // from the limits. For example, left 10, right 810, top 20 and bottom 620 give
                    // a rectangle of (0,0,800,600).
                    Rectangle rect = Rectangle.Empty;
                    rect.Width = viewSetting.BackImageRight - viewSetting.BackImageLeft;
                    rect.Height = viewSetting.BackImageBot - viewSetting.BackImageTop;
                    // Zero or inverted limits produce a non-positive size, and in that case
                    // nothing is moved.
                    if (rect.Width > 0 && rect.Height > 0)
                    {
                        editor.MoveElemsWithinRectangle(rect);
                    }
                }
            }
        }
        #endregion
        private IVisualManagerObject GetVisManagerObject()
        {
            IVisualManagerObject visManager = null;
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (editor != null)
            {
                // Guid.Empty serves as the not-found result at each lookup step.
                Guid guidApplication = Utilities.GetApplicationGuid(editor.ProjectHandle, editor.ObjectGuid);
                if (guidApplication != Guid.Empty)
                {
                    Guid guidVisManager = Utilities.FindVisualManager(editor.ProjectHandle, guidApplication);
                    if (guidVisManager != Guid.Empty)
                    {
                        IMetaObjectStub visManagerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, guidVisManager);
                        if (visManagerStub != null)
                        {
                            // If the object read yields null or is not an IVisualManagerObject,
                            // the result stays null.
                            visManager = APEnvironment.ObjectMgr.GetObjectToRead(editor.ProjectHandle, visManagerStub.ObjectGuid)?.Object as IVisualManagerObject;
                        }
                    }
                }
            }
            return visManager;
        }

    }
    #endregion
}
