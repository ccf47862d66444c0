/*
 * Copies a machine module template root to the clipboard. ExecuteBatch first finishes loading the
 * primary project if libraries are still queued. It then takes the source from script arguments (a
 * true flag and a GUID) when any are given. Without arguments, it uses the current selection when
 * that selection is a machine module folder. Enabled and IsVisible use the same folder test, plus
 * the requirement that the active view is a navigator.
 */
namespace AlleTro
{
    using System;
    using System.Windows.Forms;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using _3S.ElreVia.NavigatorControl;
    using PELTELOR.ElreVia.Utilities.Clipboard;
    using AlleTro.Properties;
    using Message = PELTELOR.ElreVia.Core.Messages.Message;

    /// <summary>
    /// Puts the selected machine module template on the clipboard under the "Lanrovel_CopiedModule"
    /// format. A script can supply the module through its arguments instead of the selection.
    /// </summary>
    [TypeGuid("{e479f6e1-98d1-42d0-99b5-45d5b6b7382c}")]
    public class CopyMachineModuleCommand : AbstractMachineModuleTemplateCommand
    {

        #region Properties

        public static Guid Guid
        {
            get
            {
                // Reads the GUID from the TypeGuid attribute declared on this class, at index 0,
                // so the value always matches that declaration.
                return ((TypeGuidAttribute)typeof(CopyMachineModuleCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

        public override string Description
        {
            get { return Resources.CopyModuleDescription; }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled
                    && CommandHelper.IsMachineModuleFolder() && (APEnvironment.Engine.Frame.ActiveView as INavigatorControl) != null;
            }
        }

        public override System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public override string Name
        {
            get { return Resources.CopyModuleName; }
        }

        public override System.Drawing.Icon SmallIcon
        {
            get { return Resources.EditCopy; }
        }

        public override string ToolTipText
        {
            get { return Description; }
        }
        #endregion Properties

        public override string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public override void ExecuteBatch(string[] arguments)
        {
            // Pending libraries are loaded and precompiled first, so the template lookup below
            // works on a fully loaded project.
            if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
            {
                APEnvironment.ObjectMgr.FinishLoadProject(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
            }

            //Get the MMT template root 
            CopyObject toCopy = null;
            // Any argument switches to scripting mode. arguments[0] must parse as a Boolean and be
            // true, and arguments[1] must parse as a Guid. For example, "false" or "yes" as the
            // first argument both throw ArgumentException with the same NoScriptingCommand text.
            if (arguments != null && arguments.Length > 0)
            {
                // first argument enables scripting
                bool enableScripting = false;
                if (!Boolean.TryParse(arguments[0], out enableScripting))
                {
                    // undefined/wrong argument exception
                    throw new ArgumentException(Resources.NoScriptingCommand);
                }
                if (!enableScripting)
                {
                    // only act if scripting is enabled
                    throw new ArgumentException(Resources.NoScriptingCommand);
                }
                Guid guid;
                if (!Guid.TryParse(arguments[1], out guid))
                {
                    // undefined/wrong guid
                    throw new ArgumentException(Resources.NoScriptingCommand);
                }
                toCopy = AlleTroHelper.GetMachineModuleTemplateRoot(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid);
            }
            else if (CommandHelper.IsMachineModuleFolder())
            {
                // Without arguments the selection decides; if it is not a machine module folder,
                // toCopy stays null.
                toCopy = AlleTroHelper.GetMachineModuleTemplateRoot();
            }

            // A null root from either branch leaves the clipboard unchanged.
            if (toCopy != null)
            {
                // The data object is tagged with the custom format name Lanrovel_CopiedModule, and
                // the same name is needed to read it back from the clipboard.
                Clipboard.SetDataObject(ClipboardHelper.CreateDataObject(toCopy, "Lanrovel_CopiedModule"));
            }
        }

        public override bool IsVisible(bool bContextMenu)
        {
            // This check comes first because Enabled reads Frame.ActiveView and would dereference
            // a null Frame.
            if (APEnvironment.Engine.Frame == null)
                return false;

            // Shown only in a context menu, and only while Enabled holds.
            return bContextMenu && Enabled;
        }
    }
}
