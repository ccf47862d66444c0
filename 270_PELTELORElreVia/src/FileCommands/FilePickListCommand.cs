#region using

using System;
using System.Drawing;
using System.Resources;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

#endregion

namespace PELTELOR.ElreVia.FileCommands
{
    /// <summary>
    /// Provides the implementation of 'Recent Projects' command.
    /// </summary>
    [TypeGuid("{6CD635DE-B047-4402-8EF2-973AA9C415DF}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_recent_projects.htm")]
    [AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/recent_projects.htm")]
    public class FilePickListCommand : IListCommand
    {
		#region IStandardCommand Members

        /// <summary>
		/// Notifies the command that the UI is created and shown.
		/// Use this method to initialize UI dependent things like checking the menu item.
		/// </summary>
		public void AddedToUI()
		{
            // The handlers added here must be removed in RemovedFromUI; otherwise the engine and
            // object manager keep calling into a command that is no longer in the UI.
            APEnvironment.Engine.UIReady += new EngineStateHandler(OnEngineUIReady);
            ((IObjectManager2)APEnvironment.ObjectMgr).PromptEncryptionPassword += new PromptEncryptionPasswordEventHandler(OnPromptEncryptionPassword);
		}

        /// <summary>
        /// Notifies the command that the UI is removed.
        /// </summary>
        public void RemovedFromUI()
        {
            APEnvironment.Engine.UIReady -= new EngineStateHandler(OnEngineUIReady);
            ((IObjectManager2)APEnvironment.ObjectMgr).PromptEncryptionPassword -= new PromptEncryptionPasswordEventHandler(OnPromptEncryptionPassword);
        }

        #endregion

        #region IListCommand Members

	    public string[] CreateBatchArguments (int nIndex)
	    {
            return new string [] {nIndex.ToString()};
	    }

	    ///<summary>
		/// The diplayed text of subcommands.
		///</summary>
		///<remarks>
	    /// Can be localized dynamically in depency of the subcommand.
		/// <br/>
		/// It is the responsibility of the command to localize and update this property according to the current culture.
		///</remarks>
		public string[] Subcommands
		{
			get 
			{
				// One entry per recent project. The first nine get mnemonics &1 to &9, the tenth
				// gets "1&0" so that 0 is its access key, and later entries get none. For example,
				// index 9 shows as "1&0   " followed by its path.
				string[] asSubCmd = new string[OptionsHelper.PickList.Count]; 
				for(int i = 0; i < asSubCmd.Length; i++)
				{
                    if (i < 9)
                    {
                        asSubCmd[i] = "&" + (i + 1).ToString();
                    }
                    else if (i == 9)
                    {
                        asSubCmd[i] = "1&0";
                    }
                    else
                    {
                        asSubCmd[i] = (i + 1).ToString();
                    }
                    asSubCmd[i] += "   "; //Padding between shortcut and sub command item

					asSubCmd[i] += OptionsHelper.PickList.GetPath(i);
				}
				return asSubCmd;
			}
		}

		///<summary>
		///Returns the text that appears when the mouse pointer is positioned over the command
		///in the <i>Device Configuration</i> window.
		///</summary>
		public string ToolTipText
		{
			get { return Name; } 
		}

		///<summary>
		///Returns a description of the command, e.g. as context help.
		///</summary>
		public string Description
		{
			get
			{
                return Properties.Resources.FilePickListDescription;
			}
		}	

		///<summary>
		///Returns the icon that is used when the command is shown in a ToolBar etc.
		///</summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		///<summary>
		///Indicates if the command shuld be shown in the user interface
		///</summary>
		///Implement this method to control where the command is visible.
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		#endregion

		#region IMenuItemCommand Members

		///<summary>
		///The name of the command
		///</summary>
		public string Name
		{
			get 
			{
                return Properties.Resources.FilePickListName; 
			}
		}

		///<summary>
		///Indicates if the command is enabled.
		///</summary>
		public bool Enabled
		{
            get { return true; }
        }

        ///<summary>
        ///Executes the command in batch.
        ///</summary>
        ///<param name="arguments">the argument as batch string</param>
        ///<exception cref="System.ArgumentNullException">The arguments array is null.</exception>
        ///<exception cref="BatchTooFewArgumentsException">The arguments array has too few entries.</exception>
        ///<exception cref="BatchTooManyArgumentsException">The arguments array has too many entries.</exception>
        public void ExecuteBatch(string[] arguments)
        {
            // check the argument
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            else if (arguments.Length < 1)
            {
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
            }
            else if (arguments.Length > 1)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
            }

            string path;
            bool readOnly;

			// is the argument an index?
			int nIndex;
            // A numeric argument is read as a pick-list index, which lets the menu and start-up
            // code pass positions. Any other text is treated as a project path and opened
            // writable.
            if (int.TryParse(arguments[0], out nIndex))
            {
                path = OptionsHelper.PickList.GetPath(nIndex);
                readOnly = OptionsHelper.PickList.IsReadOnly(nIndex);

                if (readOnly)
                {
                    // YES keeps read-only, NO opens the project writable, and CANCEL aborts
                    // without opening anything.
                    PromptResult result = APEnvironment.MessageService.Prompt(Properties.Resources.PromptOpenReadOnly, PromptChoice.YesNoCancel, PromptResult.YES, "PromptOpenReadOnly");
                    switch (result)
                    {
                        case PromptResult.NO:
                            readOnly = false;
                            break;
                        case PromptResult.YES:
                            break;
                        case PromptResult.Cancel:
                            return;
                    }
                }
            }
            else
            {
                path = arguments[0];
                readOnly = false;
            }


			
            FileCommandHelper.OpenProject(path, readOnly, Guid.Empty);
			// Runs after the open, so the project is re-added to the pick list with the read-only
			// choice actually used. When OpenProject throws, the list stays unchanged.
			OptionsHelper.PickList.Add(path, readOnly);

        }

        ///<summary>
        ///The icon that is used when the command is shown in a ToolBar etc.
        ///</summary>
        public Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Gets a <see cref="System.Guid"/> that specifies the category of the command.
        /// </summary>
        public Guid Category
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Gets the full name of the command. The array elements are separated with a '/' character.
        /// E.g. if <b>BatchCommand</b> is defined as "Build/Build All", you can run the command in a batch file by calling "Build/Build All".
        /// </summary>
        public string[] BatchCommand
        {
            get { return null; }
        }

        private void OnEngineUIReady()
        {
            // ***** Open the most recent project according to the "At start-up" setting
            if (APEnvironment.Engine.Frame != null)
            {
                AtStartup2 atStartup = FileCommandHelper.GetEffectiveAtStartup();

                // Index 0 is the most recent entry; the Count check keeps an empty list from being
                // indexed.
                if (    atStartup == AtStartup2.LoadLastLoadedProject
                     && OptionsHelper.PickList.Count > 0)
                {
                    string[] arguments = this.CreateBatchArguments(0);
                    if (arguments != null)
                    {
                        try
                        {
                            this.ExecuteBatch(arguments);
                        }
                        catch (SilentOperationCancelledException)
                        { /* Do nothing */ }
                        catch (Exception)
                        {
                            APEnvironment.MessageService.Error(Properties.Resources.OpenProjectFailed2, "OpenProjectFailed");
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Answers the object manager's password request for an encrypted project. Every path calls
        /// exactly one of Proceed or Cancel, so the waiting open operation always gets a result.
        /// </summary>
        private void OnPromptEncryptionPassword(object sender, PromptEncryptionPasswordEventArgs e)
        {
            EncryptedProjectDialog dialog = new EncryptedProjectDialog();
            dialog.Initialize(e);
            if (dialog.ShowDialog(APEnvironment.FrameForm) == System.Windows.Forms.DialogResult.OK)
            {
                e.Proceed(dialog.Password);
            }
            else
            {
                // Cancelling with CancelledByUserException separates a user choice from a wrong or
                // failed password.
                e.Cancel(new CancelledByUserException());
            }
        }

        #endregion
    }
}
