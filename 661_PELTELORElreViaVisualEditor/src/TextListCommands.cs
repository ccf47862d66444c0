/*
 * Two text-list commands that check or update text ids in visualizations, from the UI or from
 * batch. Both are visible whenever a text list editor is current, and enabled only when that
 * editor's object is named exactly "GlobalTextList". Each saves all editors before handing off its
 * work. The check command calls TextListCommandUtils.CheckTextIdsInVisualizations. The update
 * command calls the visualization textlist service's UpdateTextIds. The check command takes an
 * optional application guid. The update command takes an optional project handle and object guid.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor
{
	#region Definition of CheckTextIds-command

	[TypeGuid("{297B936C-BA12-438c-AE3F-D65E24B1E369}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_check_visualization_text_ids.htm")]
	[AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/check_visualization_text_ids.htm")]
	public class CheckTextIdsCommand : IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "checktextids" };

		/// <summary>
		/// An empty argument array leads ExecuteBatch to the path that uses the current text list
		/// editor.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return (TextListCommandUtils.CurrentTextListEditor != null);
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return Strings.TextListCheckTextIds_Description; }
		}

		public string Name
		{
			get { return Strings.TextListCheckTextIds_Name; }
		}

		public bool Enabled
		{
			get
			{
				ITextListEditor textListEditor = TextListCommandUtils.CurrentTextListEditor;
				if (textListEditor != null)
				{
					IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(textListEditor.ProjectHandle, textListEditor.ObjectGuid);
					// string.Equals is ordinal and case-sensitive, so only the exact name enables
					// the command.
					if (metaObjectStub.Name.Equals("GlobalTextList"))
					{
						return true;
					}
				}
				return false;
			}
		}

		public void ExecuteBatch(string[] arguments)
		{
			Guid appGuid = Guid.Empty;
			ITextListEditor2 textListEditor = null;
			ITextListObject tlo = null;
			IMetaObject metaObject = null;

			if (arguments == null) { throw new ArgumentNullException("arguments"); }
			if (arguments.Length > 1) { throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0); }

			if (arguments.Length == 0)
			{
				// If the current editor does not implement ITextListEditor2, this yields null and
				// the command does nothing.
				textListEditor = TextListCommandUtils.CurrentTextListEditor as ITextListEditor2;
			}
			if (arguments.Length == 1)
			{
				// An unparsable argument such as "abc" becomes Guid.Empty, so the condition below
				// is false and the command returns without action.
				try
				{
					appGuid = new Guid(arguments[0]);
				}
				catch
				{
					appGuid = Guid.Empty;
				}
			}
			if ((appGuid != Guid.Empty) || textListEditor != null)
			{
				if (textListEditor == null)
				{
					if (appGuid != Guid.Empty)
					{
						// The guid is looked up only in the primary project. If its type is not a
						// text list, tlo and metaObject stay null and are passed on as such.
						IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
						if (typeof(ITextListObject).IsAssignableFrom(metaObjectStub.ObjectType))
						{
							metaObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
							tlo = (ITextListObject)metaObject.Object;
						}
					}
				}
				else
				{
					// In the editor path, both the text list and the meta object come from the
					// open editor.
					tlo = textListEditor.CurrentTextList;
					metaObject = textListEditor.GetObjectToRead();
				}

				// Saving happens on both paths, before the check is called.
				APEnvironment.Engine.EditorManager.SaveAllEditors(true);
				TextListCommandUtils.CheckTextIdsInVisualizations(tlo, metaObject);
			}
		}

		#region	ICommand Members

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.VisualEditor.Resources.ImportTextListSmall.ico");
			}
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return TextListCommandUtils.TextListCommandCategory; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
		#endregion
	}

	#endregion

	#region Definition of UpdateTextIds-command

	[TypeGuid("{808087AD-CAFF-4c87-9D7A-EC417B14F904}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_textlist_update_visualization_text_ids.htm")]
	[AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/update_visualization_text_ids.htm")]
	public class UpdateTextIdsCommand : IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "updatetextids" };

		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return (TextListCommandUtils.CurrentTextListEditor != null);
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return Strings.TextListUpdateTextIds_Description; }
		}

		public string Name
		{
			get { return Strings.TextListUpdateTextIds_Name; }
		}

		public bool Enabled
		{
			get
			{
				ITextListEditor textListEditor = TextListCommandUtils.CurrentTextListEditor;
				if (textListEditor != null)
				{
					IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(textListEditor.ProjectHandle, textListEditor.ObjectGuid);
					if (metaObjectStub.Name.Equals("GlobalTextList"))
					{
						return true;
					}
				}
				return false;
			}
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null) { throw new ArgumentNullException("arguments"); }
			if (arguments.Length > 2) { throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1); }

			// -1 means no project. With no arguments and no primary project it stays -1, and
			// nothing runs.
			int projectHandle = -1;
			Guid objectGuid = Guid.Empty;
			if (arguments.Length == 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
				projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			// For example, ["3"] gives handle 3 with objectGuid left as Guid.Empty for the
			// service, while ["x"] throws.
			if (arguments.Length > 0 && !int.TryParse(arguments[0], out projectHandle))
				throw new ArgumentException("Invalid argument for the project handle.");
			if (arguments.Length > 1 && !Guid.TryParse(arguments[1], out objectGuid))
				throw new ArgumentException("Invalid argument for the application guid.");

			// An explicitly given negative handle such as "-1" also skips saving and updating.
			if (projectHandle >= 0)
			{
				APEnvironment.Engine.EditorManager.SaveAllEditors(true);
				APEnvironment.CreateVisualizationTextlistService().UpdateTextIds(projectHandle, objectGuid);
			}
		}

		#region	ICommand Members

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				// Both commands load the same embedded icon resource.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.VisualEditor.Resources.ImportTextListSmall.ico");
			}
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return TextListCommandUtils.TextListCommandCategory; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
		#endregion
	}

	#endregion
}
