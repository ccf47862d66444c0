using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
namespace PELTELOR.ElreVia.CrossReferenceView
{
	#region BrowseGlobalCrossReference command

	/// <summary>
	/// Standard command to search for cross references (usages) of a global variable
	/// </summary>
	[TypeGuid("{41FB3BEF-9268-4671-9964-193FE5427DCA}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_browse_global_cross_references.htm")]
	[AssociatedOnlineHelpTopic("core.CrossReferenceView.View.chm::/Cross_Reference_View.htm")]
	public class BrowseGlobalCrossReferences: AbstractBrowseCrossReferencesCommand, IStandardCommand
	{
		#region IStandardCommand implementation

		/// <summary>
		/// The Name that should be shown in UI.
		/// </summary>
		public override string Name
		{
			get
			{
				ISignature signature;
				IVariable variable;
				// Shows the variable's original name once the selection resolves to a signature
				// and a variable.
				if (GetSignatureAndVariable(out signature, out variable))
					return string.Format(Strings.BrowseGlobalCrossReferencesCommandTemplate, variable.OrgName);
				
				return Strings.BrowseGlobalCrossReferencesCommandName;
			}
		}

		/// <summary>
		/// The Description, which is mainly used in UI.
		/// </summary>
		public string Description 
		{
			// Description reuses the plain command name, not a separate description string.
			get { return Strings.BrowseGlobalCrossReferencesCommandName; }
		}
		#endregion

		#region ICommand implementation
		/// <summary>
		/// Specifies, if the command should be visible in UI
		/// </summary>
		public override bool IsVisible(bool bContextMenu)
		{
			ISignature signature;
			IVariable variable;
			string stringExpression;
			// Also requires selected text, so a resolved variable without text keeps the command
			// hidden.
			return GetSignatureAndVariable(out signature, out variable, out stringExpression) &&
				signature != null && variable != null && !string.IsNullOrEmpty(stringExpression);
		}
		#endregion

		#region IBatchCommand

		private static readonly string[] BATCH_COMMAND =
		{
			"browse", "globalcrossreferences"
		};

		/// <summary>
		/// Returns a valid batch command for this command.
		/// </summary>
		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Executes this command. The command should decide what best to do with the arguments.
		/// If the command is not able to deal with the arguments it should throw an exception.
		/// Streams can be accessed through parameters or through the Filesystem directly.
		/// Streams must not be closed.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			ValidateBatchArguments(arguments);

			bool success = false;

			//search for actual global variable 
			ISignature signature;
			IVariable variable;
			string stringExpression;
			if (GetSignatureAndVariable(out signature, out variable, out stringExpression))
			{
				// Opening the view by variable name needs the newer interfaces; if either cast
				// fails, the fallback below runs instead.
				ISignature6 actSignature = signature as ISignature6;
				IVariable4 actVariable = variable as IVariable4;
				if (actSignature != null && actVariable != null)
				{
					//browse it's name:
					IView cVView = APEnvironment.Engine.Frame.OpenView(Common.GUID_CROSSREFERENCEVIEW);
					var crossRefView = cVView as CrossReferenceView;
					// If the opened view is not a CrossReferenceView nothing is shown, but success
					// is still set and the fallback is skipped.
					crossRefView?.ShowCrossReferences(actVariable.OrgName);
					success = true;
				}
			}

			// If we didn't find anything, fall back to the normal cross-reference browsing
			if (!success) //no global variable selected? then offer at least a normal cross-reference
			{
				Common.UpdateContextInformationForCurrentSelection(Common.GUID_CROSSREFERENCEVIEW, false);
			}
		}
		#endregion
	}
	#endregion

	
}
