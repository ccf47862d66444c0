using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;

namespace _3S.ElreVia.TextList
{
    /// <summary>
    /// A command to add a 'System' TextList to a project.
    /// </summary>
    [TypeGuid("{82C0C3FC-24FA-48CC-9895-A528315B4E66}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_struct_localization.htm")]
    public class CreateSystemTextListCommand : IStandardCommand
    {
        #region Private fields
        
        /// <summary>
        /// Fixed object GUID of the system text list; the existence check and the creation both use
        /// it, so it must stay the same for projects that already hold the list.
        /// </summary>
        private static readonly Guid GUID_SYSTEMTEXTLISTOBJECT = new Guid("{D6B0A62F-1F38-4065-A2E6-8D4878245E18}");

        /// <summary>Batch command name.</summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "createsystemtextlist" };
        #endregion


        #region IStandardCommand Members

        /// <summary>
        /// Get this command's arguments for batch mode.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            // Takes no batch arguments; ExecuteBatch rejects any array that is not empty.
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
            // Never shown in menus or toolbars, so this command only runs through its batch name.
            return false;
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
            get { return Strings.CreateSystemTextlist_Description; }
        }

        /// <summary>
        /// Get the localized name of this command
        /// </summary>
        public string Name
        {
            get { return Strings.CreateSystemTextList_Name; }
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
            if(arguments == null) throw new ArgumentNullException("arguments");
            if(arguments.Length != 0) throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            // check, whether the system textlist is allowed for the concerning project
            if(Utilities.GetNoPoolObjectsProjectSpecific(0, false))
            {
                return;
            }
            // Becomes -1 without a primary project; the assert flags that only in debug builds,
            // and release builds go on with the handle -1.
            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
            Debug.Assert(iProjectHandle >= 0);
            // check, whether the system textlist does already exist
            try
            {
                // This call is only an existence probe: if it returns, the list is already there
                // and nothing happens. Any exception is treated as "not present".
                APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, CreateSystemTextListCommand.GUID_SYSTEMTEXTLISTOBJECT);
            }
            catch
            {
                // meta stub not available in project, so create new system textlist
                try
                {
                    // The list is filled before AddObject, so it enters the project already
                    // holding all rows.
                    TextListObject systemTextlist = new TextListObject(false);
                    this.AddRowsToTextlist(systemTextlist);
                    // Guid.Empty is passed as the parent, so the list is added at the top level
                    // with the name "System".
                    APEnvironment.ObjectMgr.AddObject(iProjectHandle, Guid.Empty, CreateSystemTextListCommand.GUID_SYSTEMTEXTLISTOBJECT,
                        systemTextlist, "System", -1);
                }
                catch
                {
                    // AddObject failed
                    string sMessage = Strings.GlobalTextListNotAvailable;
                    // Any failure while building or adding the list ends up here, and the
                    // exception detail is dropped.
                    APEnvironment.MessageService.Error(sMessage, "TextList_CreateSystemTextListCommand_Failed");
                    return;
                }
            }
        }
        #endregion

        #region IEditorCommand Members

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.TextList.Resources.TextListSmall.ico"); }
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

        /// <summary>
        /// Adds the most common months and days to the system textlist object.
        /// </summary>
        /// <param name="obj"></param>
        private void AddRowsToTextlist(TextListObject obj)
        {
            bool bNew;
            obj.AddText("January", "January", out bNew);
            obj.AddText("February", "February", out bNew);
            obj.AddText("March", "March", out bNew);
            obj.AddText("April", "April", out bNew);
            obj.AddText("May", "May", out bNew);

            // The full month name "May" already uses the ID "May", so the short form gets its own
            // ID, "May_3Letter", as a direct row. Because of this, the short-month block below has
            // no "May" entry.
            TextListRow newTextListRow = new TextListRow();
            newTextListRow.ID = "May_3Letter";
            newTextListRow.Default = "May";
            obj.AddRow(newTextListRow);

            obj.AddText("June", "June", out bNew);
            obj.AddText("July", "July", out bNew);
            obj.AddText("August", "August", out bNew);
            obj.AddText("September", "September", out bNew);
            obj.AddText("October", "October", out bNew);
            obj.AddText("November", "November", out bNew);
            obj.AddText("December", "December", out bNew);
            obj.AddText("Jan", "Jan", out bNew);
            obj.AddText("Feb", "Feb", out bNew);
            obj.AddText("Mar", "Mar", out bNew);
            obj.AddText("Apr", "Apr", out bNew);
            obj.AddText("Jun", "Jun", out bNew);
            obj.AddText("Jul", "Jul", out bNew);
            obj.AddText("Aug", "Aug", out bNew);
            obj.AddText("Sep", "Sep", out bNew);
            obj.AddText("Oct", "Oct", out bNew);
            obj.AddText("Nov", "Nov", out bNew);
            obj.AddText("Dec", "Dec", out bNew);
            obj.AddText("Monday", "Monday", out bNew);
            obj.AddText("Tuesday", "Tuesday", out bNew);
            obj.AddText("Wednesday", "Wednesday", out bNew);
            obj.AddText("Thursday", "Thursday", out bNew);
            obj.AddText("Friday", "Friday", out bNew);
            obj.AddText("Saturday", "Saturday", out bNew);
            obj.AddText("Sunday", "Sunday", out bNew);
            obj.AddText("Mon", "Mon", out bNew);
            obj.AddText("Tue", "Tue", out bNew);
            obj.AddText("Wed", "Wed", out bNew);
            obj.AddText("Thu", "Thu", out bNew);
            obj.AddText("Fri", "Fri", out bNew);
            obj.AddText("Sat", "Sat", out bNew);
            obj.AddText("Sun", "Sun", out bNew);

            // Ends the list with an empty row after the 19 month rows and 14 weekday rows.
            obj.AddEmptyRow();
        }
    }
}
