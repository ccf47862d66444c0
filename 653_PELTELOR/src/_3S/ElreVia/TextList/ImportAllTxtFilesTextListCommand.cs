using System;
using System.Collections;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TextList
{
    /// <summary>
    /// A command to import all text lists having the extension *.txt.
    /// </summary>
    [TypeGuid("{79F702F4-A03F-4a0d-B7EA-D0F50C0F3113}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_f_development_system_introduction.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/Import_all_Unicode_txt_Text_List_Files.htm")]
    public class ImportAllTxtFilesTextListCommand : IStandardCommand
    {
        #region Private fields

        /// <summary>Batch command name.</summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "importalltxtfiles" };

        #endregion


        #region IStandardCommand Members

        /// <summary>
        /// Get this command's arguments for batch mode.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// Get the command's tooltip
        /// </summary>
        public string ToolTipText
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Query whether or not the command should be visible in menus or toolbars
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return TextListCommandHelper.TextListEditorActive;
        }

        /// <summary>
        /// Get the large icon
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        /// <summary>
        /// Get the localized description of this command (e.g. for menu help/status bar/tool tips)
        /// </summary>
        public string Description
        {
            get { return Strings.TextListImportAllTxt_Description; }
        }

        /// <summary>
        /// Get the localized name of this command
        /// </summary>
        public string Name
        {
            get { return Strings.TextListImportAllTxt_Name; }
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// Command enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return APEnvironment.Engine.Projects.PrimaryProject != null;
            }
        }

        /// <summary>
        /// Executes the command in batch mode.
        /// </summary>
        /// <param name="arguments">A string[] containing the arguments to the command.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null) throw new ArgumentNullException("arguments");
            if (arguments.Length != 0) throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            // PrimaryProject is dereferenced without a null check; this relies on Enabled having
            // required a primary project.
            int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // get object ids for all objects in current project
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(nPrimaryProjectHandle);

            // Errors are collected across all lists so that one failing list does not stop the
            // others.
            ArrayList xmlExportErrorList = new ArrayList();
            // A null result means there are no objects, so nothing is imported and no error is
            // shown.
            if (guids != null)
            {
                foreach (Guid currentObjectGuid in guids)
                {
                    IMetaObjectStub currentMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrimaryProjectHandle, currentObjectGuid);
                    // Only text lists and text list containers are imported; every other object
                    // type is skipped.
                    if (   typeof(ITextListObject).IsAssignableFrom(currentMetaObjectStub.ObjectType)
                        || typeof(ITextListObjectContainer).IsAssignableFrom(currentMetaObjectStub.ObjectType))
                    {
                        // Get current object
                        IMetaObject currentMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(
                            currentMetaObjectStub.ProjectHandle, currentMetaObjectStub.ObjectGuid);

                        // Calculate filename for the current object
                        string txtFilepath = Utilities.GetGlobalTextListFilePath(currentMetaObject.Name + ".txt", false);
                        // The import reads Unicode text files. Each file is looked up by the
                        // object's name plus ".txt", e.g. "System" becomes "System.txt".
                        TextListFileType fileType = TextListFileType.UnicodeTextFile;

                        // Switches to a writable copy only when the object read is not one
                        // already, because the import changes it.
                        if (!APEnvironment.ObjectMgr.IsObjectToModify(currentMetaObject))
                        {
                            currentMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(nPrimaryProjectHandle, currentObjectGuid);
                        }

                        ImportExportCommon.Import(currentMetaObject, nPrimaryProjectHandle, currentObjectGuid, false, fileType, xmlExportErrorList);

                        // Stores the modified object back into the project. It is saved only when
                        // it is still writable after the import.
                        if (currentMetaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(currentMetaObject))
                        {
                            APEnvironment.ObjectMgr.SetObject(currentMetaObject, true, this);
                            currentMetaObject = null;
                        }
                    }
                }
            }

            // show error message
            if (xmlExportErrorList.Count > 0)
            {
                // The message is built from the collected errors. The value 10 is passed as a
                // limit on the list shown.
                string strMsg = TextListCommandHelper.BuildMessageBoxText(xmlExportErrorList, Strings.ImportAllTxtFilesFailed, 10);
                APEnvironment.MessageService.Error(strMsg, "TextList_ImportAllTxtFilesFailed");
            }
        }
        #endregion

        #region IEditorCommand Members

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.TextList.Resources.ImportSmall.ico"); }
        }

        public void RemovedFromUI()
        {
        }

        #endregion

        #region IAssignedCommand Members

        public Guid Category
        {
            get { return TextListCommandCategory.Guid; }
        }

        /// <summary>
        /// Gets the primary batch to execute this command (or null if this is not relevant).
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion
    }
}
