using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>
    /// Class containing information about the source position the user selected with the mouse
    /// </summary>
    internal sealed class Selection
	{
		#region Constructors	
		public Selection(IExpression6 expFound, string expression, int iProjectHandle,
			Guid objectGuid, IPreCompileContext pcc) : this(expFound, expression, iProjectHandle, objectGuid, pcc, null)
		{
		}

		public Selection(IExpression6 expFound, string expression, int iProjectHandle,
			Guid objectGuid, IPreCompileContext pcc, string fullInstancePath)
		{
			// FullInstancePath stays null when the short constructor is used, meaning the
			// expression is anchored at its POU.
			ExpFound = expFound;
			Expression = expression;
			ProjectHandle = iProjectHandle;
			ObjectGuid = objectGuid;
			Pcc = pcc;
			FullInstancePath = fullInstancePath;
		}
		#endregion  Constructors

		#region Properties
		/// <summary>
		/// Represents the original expression found under the mouse position
		/// </summary>
		public IExpression6 ExpFound { get; }

		/// <summary>
		/// String representing the expression that represents the selection
		/// This expression may be a subexpression of the original one.
		/// </summary>
		public string Expression { get; }

		/// <summary>
		/// The guid of the project object containing the expression found under the mouse position
		/// </summary>
		public Guid ObjectGuid { get; }

		/// <summary>
		/// Handle of the project containing the expression
		/// </summary>
		internal int ProjectHandle { get; }

		/// <summary>
		/// The pre-compile context of the object containing the expression
		/// </summary>
		public IPreCompileContext Pcc { get; }

		/// <summary>
		/// The full instance path to be used to access the Expression with monitoring
		/// Not required in most cases as the selected expression is anchored at the POU,
		/// but needed in the case the selected variable/expression is accessed through multiple levels
		/// of FBs. It is not used to handles ilx.st.
		/// </summary>
		public string FullInstancePath { get; }
		#endregion  Properties
	}
}
