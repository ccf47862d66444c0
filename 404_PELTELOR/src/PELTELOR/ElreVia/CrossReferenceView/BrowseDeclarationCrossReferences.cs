using System;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
namespace PELTELOR.ElreVia.CrossReferenceView
{
	#region BrowseDeclarationCrossReference command

	/// <summary>
	/// Standard command to search for cross references (usages) of a local declaration,
	/// i.e. a named expression in a POU declaration like in case of Method.VAR_INPUT.inputVal
	/// </summary>
	[TypeGuid("{DA4F9F18-E708-412D-8FB0-A8BBD6BD242F}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_browse_cross_references.htm")]
	[AssociatedOnlineHelpTopic("core.CrossReferenceView.View.chm::/Cross_Reference_View.htm")]
	public class BrowseDeclarationCrossReferences: AbstractBrowseCrossReferencesCommand, IStandardCommand
	{
		/// <summary>
		/// Returns "Signature.Variable" built from the original names, or null when the selection
		/// does not resolve to both.
		/// </summary>
		private string GetCrossRefDeclaration()
		{
			ISignature signature;
			IVariable variable;
			if (GetSignatureAndVariable(out signature, out variable))
			{
				// With signature MyFb and variable inputVal this gives "MyFb.inputVal".
				return string.Format("{0}.{1}", signature.OrgName, variable.OrgName);
			}
			else
				return null;
		}

		#region IStandardCommand implementation

		/// <summary>
		/// Name that should be shown in UI.
		/// </summary>
		public override string Name
		{
			get
			{
				string localExpressionName = GetCrossRefDeclaration();
				if (!string.IsNullOrEmpty(localExpressionName))
				{
					// Reuses the general browse template with the qualified declaration name in
					// place of the expression.
					return string.Format(Strings.BrowseCrossReferencesCommandTemplate, localExpressionName);
				}
				return Strings.BrowseDeclarationCrossReferencesCommandName;
			}
		}

		/// <summary>
		/// Description that should be shown in UI.
		/// </summary>
		public string Description
		{
			get { return Strings.BrowseDeclarationCrossReferencesCommandDescription; }
		}
		#endregion

		#region ICommand implementation


		/// <summary>
		/// Boolean value, true, if command is visible in UI
		/// </summary>
		public override bool IsVisible(bool bContextMenu)
		{
			IExpression6 expFound;
			string stringExpression;
			Guid objectGuid;
			IIdentifierInfo[] identifierInfos;
			Common.GetSelection(out expFound, out stringExpression, out objectGuid, out identifierInfos);
			IIdentifierInfo firstIdentifierInfo = identifierInfos != null ? identifierInfos.FirstOrDefault() : null;
			// Hidden when the selection gives no identifier info.
			if (firstIdentifierInfo == null)
			{
				return false;
			}
			else
			{
				if ((firstIdentifierInfo.Signature == null) || (firstIdentifierInfo.Variable	== null))
					return false;
				else if (Operator.Implementation == firstIdentifierInfo.Signature.POUType)
					return false;
				else
					return !string.IsNullOrEmpty(stringExpression) && stringExpression.Contains(".");
			}
		}

		#endregion

		#region IBatchCommand

		private static readonly string[] BATCH_COMMAND =
		{
			"browse", "declarationcrossreferences"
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

			//search for actual declaration 
			IExpression6 expFound;
			string stringExpression;
			Guid objectGuid;
			IIdentifierInfo[] identifierInfos;
			Common.GetSelection(out expFound, out stringExpression, out objectGuid, out identifierInfos);
			// Both casts must succeed before a SearchEntry can be built; any other result takes
			// the fallback below.
			if (identifierInfos != null && identifierInfos.Any() && identifierInfos.First().Signature is ISignature6 &&
				identifierInfos.First().Variable is IVariable4)
			{
				SearchEntry entry = new SearchEntry((ISignature6)identifierInfos.First().Signature, (IVariable4)identifierInfos.First().Variable);
				var crossRefView = APEnvironment.Engine.Frame.OpenView(Common.GUID_CROSSREFERENCEVIEW) as CrossReferenceView;
				// When the view is not a CrossReferenceView no search runs, and the early return
				// still skips the fallback.
				crossRefView?.ShowCrossReferences(new [] {entry});
				return;
			}

			// Failure
			Common.UpdateContextInformationForCurrentSelection(Common.GUID_CROSSREFERENCEVIEW, false);
		}
		#endregion
	}
	#endregion

	
}
