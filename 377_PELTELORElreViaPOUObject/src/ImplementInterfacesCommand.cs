using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// This command automatically creates skeleton code for all methods of the extended interfaces.
	/// </summary>
	[TypeGuid("{33A0DD76-F43A-4e2c-BBC6-113810643A0A}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_implementing_interface.htm")]
    [AssociatedOnlineHelpTopic("core.ObjectCommands.Objects.chm::/Implement_interfaces.htm")]
    public class ImplementInterfacesCommand : 
		IStandardCommand2
	{
		private static readonly string[]	BATCH_COMMAND					= new string[] {
																				"object",
																				"implementinterfaces" };
		
		/// <summary>
		/// The category the command belongs to in the form of a Guid. The semantic of the category is, that there can only be one command with 
		/// the same category instance active. This guid is used to identify different categories. <see cref="Category"/>
		/// </summary>
		private static readonly Guid		GUID_OBJECTCOMMANDCATEGORY		= new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}");

		#region IStandardCommand Members

		/// <summary>
		/// This method is called when the command will be added to the UI. Use this method for
		/// initializations which need the object interface for the UI. This method is not called
		/// if the commands are loaded in a batch mode!
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// This method is called when the command will be removed from the UI. Note that is methods is
		/// not called in batch-mode.
		/// </summary>
		public void RemovedFromUI()
		{
		}
		/// <summary>
		/// Return the batch command name as used in the SCI.
		/// </summary>
		public string[] BatchCommand 
		{ 
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Return the category this command belongs to.
		/// </summary>
		public Guid Category
		{
			get
			{
				return GUID_OBJECTCOMMANDCATEGORY;
			}
		}

		/// <summary>
		/// Return the description of this command.
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_ImplementInterfaces_Description");
			}
		}

		/// <summary>
		/// Execute this command in a batch.
		/// </summary>
		/// <param name="arguments">The parameters for the specified command as strings. The command name itself is not part of this array.</param>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}

			// Exactly one argument is accepted: the context-menu flag produced by
			// CreateBatchArguments.
			if (arguments.Length < 1)
			{
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			}
			else if (arguments.Length > 1)
			{
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
			}

			bool	bInvokedFromContextMenu = false;
			try
			{
				// bool.Parse accepts only "True"/"False" in any case with surrounding whitespace,
				// which matches what bool.ToString writes in CreateBatchArguments.
				bInvokedFromContextMenu = bool.Parse(arguments[0]);
			}
			catch
			{
				throw new BatchWrongArgumentTypeException(BatchCommand, 0, typeof(bool).FullName);
			}

			// The command opens a dialog, so it cannot run without a main frame.
			if (APEnvironment.Engine.Frame == null)
			{
				throw new BatchInteractiveException(BatchCommand);
			}

			// Called with false, the command validates its argument and then does nothing.
			if (bInvokedFromContextMenu)
			{
				IMetaObjectStub mos = CurrentPOUMetaObjectStub;
				if (mos != null)
				{
					SelectImplementationLanguageDialog dialog = new SelectImplementationLanguageDialog(false);
					// Cancelling the dialog or leaving the factory unset ends the command without
					// changes and without a message.
					if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK && dialog.Factory != null)
					{
						// A false result means no methods were generated, and the user is told so
						// instead of seeing nothing happen.
						if (!InterfaceHelper.CompleteInterfaceMethods(null, dialog.Factory, mos))
						{
							string	strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoMethodsFound");
							APEnvironment.MessageService.Information(strText, "NoMethodsFound");
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Return a large icon presentation for this command. Return null if this command doesn't
		/// support icons.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// <summary>
		/// Return the name of this command.
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_ImplementInterfaces_Name");
			}
		}

		/// <summary>
		/// Return a small icon presentation for this command. Return null if this command doesn't
		/// support icons.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Return the tool tip text for this command.
		/// </summary>
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Return if this command is in the enabled state.
		/// </summary>
		public bool Enabled
		{
			get
			{
				IMetaObjectStub mos = CurrentPOUMetaObjectStub;
				if (mos != null)
				{
					ISignature2	signature = GetPOUSignature(mos);
					// Enabled only for function blocks that implement at least one interface or
					// extend a base block, because nothing else has methods to complete.
					if (signature != null && signature.POUType == Operator.function_block)
					{
						// An empty interface array counts the same as a null one.
						if ((signature.InterfaceExpressions != null && signature.InterfaceExpressions.Length > 0) || signature.BaseExpression != null)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Return if this command is in the visible state.
		/// </summary>
		/// <param name="bContextMenu">True if the command is displayed from within the context menu.</param>
		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
			{
				// Unlike Enabled, this check does not require a function block, so the entry can
				// be visible while disabled.
				ISignature2	signature = GetPOUSignature(CurrentPOUMetaObjectStub);
				if (signature != null)
				{
					if (signature.InterfaceExpressions != null && signature.InterfaceExpressions.Length > 0 || signature.BaseExpression != null)
					{
						return true;
					}
				}
			}
			// The command never appears outside the context menu.
			return false;
		}

		/// <summary>
		/// Create the batch argument used for calling this command from the SCI.
		/// Note that this method is not called for commands without arguments or where the arguments
		/// could not be specified, so returning null could cause runtime errors.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return CreateBatchArguments(false);
		}

		/// <summary>
		/// Create the batch argument used for calling this command from the SCI.
		/// Note that this method is not called for commands without arguments or where the arguments
		/// could not be specified, so returning null could cause runtime errors.
		/// </summary>
		/// <param name="bInvokedFromContextMenu"></param>
		/// <returns>An array containing the arguments needed to call this command from the SCI</returns>
		public string[] CreateBatchArguments(bool bInvokedFromContextMenu)
		{
			// Writes "True" or "False", which ExecuteBatch reads back with bool.Parse.
			return new string[] { bInvokedFromContextMenu.ToString() };
		}

		#endregion

		/// <summary>
		/// Only the first selected node is considered, and folders and non-POU objects yield null.
		/// </summary>
		private IMetaObjectStub CurrentPOUMetaObjectStub
		{
			get
			{
				IProject	project = APEnvironment.Engine.Projects.PrimaryProject;
				if (project == null)
				{
					return null;
				}
				ISVNode[]	svNodes = project.SelectedSVNodes;
				if (svNodes == null || svNodes.Length == 0)
				{
					return null;
				}
				ISVNode		svNode = svNodes[0];
				if (svNode.IsFolder)
				{
					return null;
				}

				IMetaObjectStub	mos = svNode.GetMetaObjectStub();
				// Assumes a non-folder node always has a meta object stub.
				if (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType))
				{
					return mos;
				}

				return null;
			}
		}

        private ISignature2 GetPOUSignature(IMetaObjectStub mos)
        {
            if (mos != null)
			{
				if (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType))
				{
					// A POU that is not directly under an application or PLC logic object falls
					// back to the empty Guid context.
					Guid		applicationGuid = Guid.Empty;
					if (mos.ParentObjectGuid != Guid.Empty)
					{
						IMetaObjectStub		parentMos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
						System.Diagnostics.Debug.Assert(parentMos != null);
						// Application and PLC logic parents both supply the precompile context the
						// signature is looked up in.
						if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(parentMos.ObjectType))
                        {
							applicationGuid = parentMos.ObjectGuid;
                        }
                        else if (typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).IsAssignableFrom(parentMos.ObjectType))
                        {
                            applicationGuid = parentMos.ObjectGuid;
                        }

                    }

                    // The signature comes from the precompile context, so it can be null until the
                    // POU has been precompiled.
                    IPreCompileContext       preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);
					if (preCompileContext != null)
                    {
                        // Signatures that are not ISignature2 yield null, which leaves the command
                        // disabled.
                        return preCompileContext.GetSignature(mos.ObjectGuid) as ISignature2;
                    }
				}
			}

            return null;
        }
    }
}
