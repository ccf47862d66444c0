/*
 * Implements the auto-declare editor command. IsVisible decides whether the front editor shows an
 * object that auto-declare applies to, and Enabled blocks the command while the application is
 * online. ExecuteBatch checks its arguments, reads the selection, optionally moves the start back
 * by one, and hands the range to an IAutoDeclareService. Name and Description come from the
 * Strings resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AutoDeclare
{
	#region The AutoDeclare commands

	[PELTELOR.ElreVia.Core.Components.TypeGuid("{A0D49995-418D-4935-BF03-7803E7D1EC06}")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_declare_variable.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.AutoDeclare.SmartCoding.chm::/autodeclare.htm")]
	public class AutoDeclareCommand : PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region ICommand Members

		public void AddedToUI()
		{
			Debug.Assert(APEnvironment.Engine.Frame != null);
		}

		public void RemovedFromUI()
		{
            Debug.Assert(APEnvironment.Engine.Frame != null);
		}

		public string[] CreateBatchArguments()
		{
			// An empty string is not "-1", so ExecuteBatch leaves the selection start unchanged
			// for these arguments.
			return new string[] { "" };
		}

		public string[] ConsiderAfterWordBatchArguments()
		{
			// The "-1" argument makes ExecuteBatch step the start position back by one before
			// invoking the service.
			return new string[] { "-1" };
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		#endregion //ICommand Members

		#region IStandardCommand Members

		public Icon LargeIcon
		{
			// SmallIcon returns null, so both icons are null.
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AutoDeclareCommandDescription"); }
		}

		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
			{
				return false;
			}
            
			IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
            // Covers both a missing front view and a view without an editor. Either one hides the
            // command.
            if (editorView?.Editor == null)
			{
				return false;
			}

            // in this command the invokedby object might be incorrectly used if the function is called with the wrong context
            IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
			if (metaObject == null)
			{
				return false;
			}
			Type type = metaObject.ObjectType;
			// IDUTObject implements IPOUObject but addstruct and others are not meant to use AutoDeclare:
			if(typeof(DUTObject.IDUTObject).IsAssignableFrom(type))
			{
				// DUT objects count only when a precompiled signature exists and it is neither an
				// IEC interface nor a method collection. Every other object type that has a meta
				// object is visible.
				ISignature signature = APEnvironment.LMServiceProvider.PreCompileService.FindSignature(metaObject.ObjectGuid, out _);
				if(signature == null)
				{
					return false;
				}
				if(signature.GetFlag(SignatureFlag.IsIEC1131Interface) ||
					signature.GetFlag(SignatureFlag.IsMethodCollection))
				{
					return false;
				}
			}
			return true;
		}

		public string Name
		{
			get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AutoDeclareCommandName");
            }
		}

		public bool Enabled
		{
            // False when no frame exists, when no editor is in front, or while the application is
            // online.
            get { return APEnvironment.Engine.Frame?.EditorViewInFront != null && !ApplicationInfo.ApplicationIsOnline(); }
		}

		public void ExecuteBatch(string[] arguments)
        {
			if (arguments == null)
			{
				throw new System.ArgumentNullException("arguments");
			}
			// At most one argument is accepted. An empty array is allowed and behaves like no
			// shift.
			if (arguments.Length >1)
			{
				throw new PELTELOR.ElreVia.Core.Commands.BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);
			}
			// Without a frame there is no editor view to read, so the call is rejected with a
			// BatchInteractiveException.
			if(APEnvironment.Engine.Frame == null)
			{
				throw new BatchInteractiveException(BatchCommand);
			}
            IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
            Debug.Assert(editorView != null);
            // Re-checks visibility, so a batch call on an unsuitable object does nothing instead
            // of throwing.
            if (!IsVisible(false))
			{
				return;
			}

			// exec command
            editorView.GetSelection(out long startpos, out int endpos);
            if (arguments.Length > 0 && arguments[0] == "-1")
            {
                long l1;
                short s1;
                // Example: if the start splits into (l1, s1) = (4, 7), s1 becomes 6 and the
                // recombined position is one step earlier. endpos stays as read.
                PositionHelper.SplitPosition(startpos, out l1, out s1);
                s1--;
                startpos = PositionHelper.CombinePosition(l1, s1);
            }

            IAutoDeclareService service = null;
            // An editor view can supply its own service. If it returns null, the default
            // AutoDeclareService is used.
            if (editorView is IHasCustomizedAutoDeclareService hcadse)
            {
                service = hcadse.GetCustomizedAutoDeclareService();
            }
            if (service == null)
            {
                service = new AutoDeclareService();
            }

            service.Invoke(editorView, startpos, endpos, true, null);
        }

		public Icon SmallIcon
		{
			get { return null; }
		}

		public Guid Category
		{
			get { return GUID_SMARTCODINGCOMMANDCATEGORY; }
		}

		private static readonly string[] BATCH_COMMAND = new string[] {"autodeclare"};
		private static readonly Guid GUID_SMARTCODINGCOMMANDCATEGORY = new Guid("{EF2C3A50-5BA7-4f7d-A0E1-E702DF97C610}");

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
		#endregion //IStandardCommand Members

		public static Guid TypeGuid
		{
			// Reads the guid from this class's TypeGuid attribute through reflection on each
			// access.
			get { return ((PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)typeof(AutoDeclareCommand).GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0]).Guid; }
		}
	}

	#endregion // The AutoDeclare commands
}
