using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
namespace PELTELOR.ElreVia.CrossReferenceView
{
	#region BrowseCrossReference command

	/// <summary>
	/// Standard command to search for cross references of selected declaration or implementation
	/// </summary>
	[TypeGuid("{2D499D13-AF93-43b4-AFDA-E98349935B51}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_browse_cross_references.htm")]
	[AssociatedOnlineHelpTopic("core.CrossReferenceView.View.chm::/Cross_Reference_View.htm")]
	public class BrowseCrossReferences: AbstractBrowseCrossReferencesCommand, IStandardCommand
	{
		#region Private Methods

		//Check whether the selected object is an expression type that can be browsed.
		//We only allow exactly 4 types of expressions here, 
		//other possible derived interfaces like IBraceExpression have been removed from the check intentionally
		private bool IsSupportedExpressionSelected(out IExpression6 expFound, out string stringExpression, out Guid objectGuid)
		{
			IIdentifierInfo[] identifierInfos = null;
			Common.GetSelection(out expFound, out stringExpression, out objectGuid, out identifierInfos);
			// A selection only counts when all three parts are present; a missing Guid rejects it
			// even if an expression was found.
			if (expFound == null || string.IsNullOrEmpty(stringExpression) || objectGuid == Guid.Empty)
				return false;

			bool isExpression = expFound is IVariableExpression ||
			                    expFound is IIndexAccessExpression ||
			                    expFound is ICompoAccessExpression ||
			                    expFound is IDeRefAccessExpression;
			// On rejection all three outputs are cleared, so callers never see a partial selection
			// from this method.
			if (!isExpression)
			{
				expFound = null;
				stringExpression = null;
				objectGuid = Guid.Empty;
			}

			return isExpression;
		}
		
		//Return a string that has no more than 50 chars
		private string GetTruncatedDisplayString(string stringExpression)
		{
			const int maxDisplayLength = 50;
			const string middleCommentToken = " (* ... *) ";
			// With 50 and an 11-character token this is (50 - 11) / 2 = 19, so the result is at
			// most 19 + 11 + 19 = 49 characters.
			int maxHalfLength = (maxDisplayLength - middleCommentToken.Length) / 2;
			// Strings of 50 characters or fewer are returned unchanged.
			if (maxDisplayLength < stringExpression.Length)
			{
				//we'll display a string with at most maxDisplayLength characters 
				int halfLength = stringExpression.Length / 2;
				string firstExpressionPart = stringExpression.Substring(0, halfLength);
				string secondExpressionPart = stringExpression.Substring(halfLength, stringExpression.Length - halfLength);
				if (maxHalfLength < firstExpressionPart.Length)
					firstExpressionPart = firstExpressionPart.Substring(0, maxHalfLength);
				if (maxHalfLength < secondExpressionPart.Length)
					secondExpressionPart = secondExpressionPart.Substring(secondExpressionPart.Length - maxHalfLength);
				stringExpression = firstExpressionPart + middleCommentToken + secondExpressionPart;
			}

			return stringExpression;
		}

		#endregion

		#region IStandardCommand implementation
		/// <summary>
		/// Name that should be shown in UI.
		/// </summary>
		public override string Name
		{
			get
			{
				IExpression6 expFound;
				string stringExpression;
				Guid objectGuid;
				// The name depends on the current selection and is rebuilt on every read.
				if (IsSupportedExpressionSelected(out expFound, out stringExpression, out objectGuid))
				{
					//join multi-line strings into one line to try to make output shorter
					if (stringExpression.Contains("\n"))
					{
						string[] lines = stringExpression.Split(new string[] { "\n" }, StringSplitOptions.None);
						stringExpression = string.Join(" ", lines);
					}
					stringExpression = GetTruncatedDisplayString(stringExpression);

					return string.Format(Strings.BrowseCrossReferencesCommandTemplate, stringExpression);
				}

				return Strings.BrowseCrossReferencesCommandName;
			}
		}

		/// <summary>
		/// Description, mainly used in UI.
		/// </summary>
		public string Description
		{
			get { return Strings.BrowseCrossReferencesCommandDescription; }
		}
		#endregion

		#region ICommand implementation


		/// <summary>
		/// Boolean value, true, if command is visible in UI
		/// </summary>
		public override bool IsVisible(bool bContextMenu)
		{
			//always display in the toolbar
			if (!bContextMenu)
				return true;
			//display selected expression or empty string if "Browse References" without more specific information is to be displayed
			IExpression6 expFound;
			string stringExpression;
			Guid objectGuid;
			if (IsSupportedExpressionSelected(out expFound, out stringExpression, out objectGuid))
				return true;
			//try to find out if any easier type of object was selected (like a POU or similar):
			if (expFound != null)
				return true;
			else if (!string.IsNullOrEmpty(stringExpression))
				return true;
			else
				return false;
		}

		#endregion

		#region IBatchCommand

		private static readonly string[] BATCH_COMMAND =
		{
			"browse", "crossreferences",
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
			// The batch form takes no arguments and needs an open frame.
			ValidateBatchArguments(arguments);

			// Works on whatever is selected in the frame at the time of the call.
			Common.UpdateContextInformationForCurrentSelection(Common.GUID_CROSSREFERENCEVIEW, false);
		}
		#endregion
	}
	#endregion

	
}
