using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System.Resources;
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Engine;


#pragma warning disable
namespace PELTELOR.ElreVia.TextList
{
    #region CreateGlobalTextListCommand

    [TypeGuid("{3B079581-EC53-400c-88CB-79E702354D5B}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_create_global_text_list.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/Create_Global_Text_List.htm")]
    public class CreateGlobalTextListCommand : IStandardCommand, ICommand
    {
        /// <summary>
        /// Fixed guid of the global text list; at most one exists per project and it is found by
        /// this guid.
        /// </summary>
        static readonly Guid GUID_GLOBALTEXTLISTOBJECT = new Guid("{B5430773-3042-47d6-A6D3-28650A6CE532}");
        static readonly string [] BATCH_COMMAND = new string[] {"textlist", "createglobaltextlist"};

        #region IBatchableCommand Members
        public string [] CreateBatchArguments()
        {
            return new string[0];
        }
        
        #endregion

        #region ICommand Members
        /// <summary>
        /// Gets the tool tip of this command
        /// </summary>
        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// Determines whether or not this command is visible where it can be used
        /// </summary>
        /// <param name="bContextMenu">true, when the visibility check is for a context menu, false for a menu or toolbar entry.</param>
        /// <returns>Returns true if the command is visible, false otherwise</returns>
        public bool IsVisible(bool bContextMenu)
        {
            return false;
        }

        /// <summary>
        /// Gets the large icon of the ICommand
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        #endregion

        #region IApplicationComponent Members

        /// <summary>
        /// Returns a description string that is one line long
        /// </summary>
        public string Description
        {
            get { return Strings.CreateGlobalTextList_Description; }
        }

        /// <summary>
        /// Returns the name of the ICommand which can be used in the UI
        /// </summary>
        public string Name
        {
            get { return Strings.CreateGlobalTextList_Name; }
        }
        #endregion

        #region IEnablableCommand Members

        /// <summary>
        /// Returns true while a primary project is open.
        /// </summary>
        public bool Enabled
        {
            get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
        }
        #endregion

        #region IBatchableCommand Members

        /// <summary>
        /// After retrieving a valid command with the correct set of arguments from the BatchManager, this method must be called on the command. The command will then proceed with its task.
        /// </summary>
        /// <param name="arguments">The arguments that where read by the batch engine</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new System.ArgumentNullException("arguments");
            }

            // The batch command takes no arguments.
            if(arguments.Length > 0)
            {
                    throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length,  0);
            }

            // When this check returns true, nothing is created.
            if ( Utilities.GetNoPoolObjectsProjectSpecific(
                        0,
                        false))
            {
                return;
            }

            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject != null ? 
                APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;

            // Only checked in debug builds; without a primary project the handle is -1.
            System.Diagnostics.Debug.Assert(nProjectHandle >= 0);

            // Does global text list already exist?
            IMetaObjectStub mo = null;
            // The existence check depends on GetMetaObjectStub throwing for a missing object;
            // creation happens only in the catch block, so an existing list is left unchanged.
            try
            {
                mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, GUID_GLOBALTEXTLISTOBJECT);
            }
            catch
            {
                try
                {
                    IGlobalTextListObject tlo = new GlobalTextListObject();
                    // Added at top level under the fixed guid with the name "GlobalTextList".
                    APEnvironment.ObjectMgr.AddObject(nProjectHandle, Guid.Empty, GUID_GLOBALTEXTLISTOBJECT, tlo, "GlobalTextList", -1);

                    if (nProjectHandle >= 0)
                    {
                        // Editors are saved before listeners are told, so they see the stored
                        // state.
                        APEnvironment.Engine.EditorManager.SaveAllEditors(true);
                        TextListObjectChangeNotifier.Singleton.RaiseGlobalTextListCreatedManually(this,
                                                                                            nProjectHandle,
                                                                                            GUID_GLOBALTEXTLISTOBJECT);
                    }
                }
                catch
                {
                    string stError = Strings.GlobalTextListNotAvailable;
                    APEnvironment.MessageService.Error( stError, "TextList_CreateGlobalTextListCommand_Failed");
                    return;
                }
            }
        }
        #endregion

        #region IStandardCommand members

        /// <summary>
        /// Applications may use this method to do some initialization stuff, e.g. adding extra toolbars, initializing or loading its own info files
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Gets the small icon of the ICommand
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), @"PELTELOR.ElreVia.TextList.Resources.GlobalTextListSmall.ico");           
            }
        }

        /// <summary>
        /// Applications may use this method to do cleanup stuff, e.g. removing extra toolbars or other created things
        /// </summary>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Generic command Guid indicating the category this command corresponds to
        /// </summary>
        public Guid Category
        {
            get { return TextListCommandCategory.Guid; }
        }
        #endregion

        #region IBatchableCommand Members

        /// <summary>
        /// Command verb to identify this command
        /// E.g. a command that adds an POU would return {"add", "pou"}
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion
    }
    #endregion
}
#pragma warning restore
