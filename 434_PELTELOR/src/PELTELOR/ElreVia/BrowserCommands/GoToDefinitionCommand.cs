/*
 * Resolves the identifier under the current editor selection to its declaring signature and, when
 * the application is online, to a monitoring instance path, then opens an editor there.
 * ExecuteBatch delegates to ExecuteBatchWithoutOpen, which reads the selection, finds identifier
 * info, and runs a chain of use-case handlers. The handlers share a by-ref "processed" flag, so
 * once one sets it the later ones do nothing. The THIS/SUPER handler supplies a missing signature,
 * the two online handlers build the instance path, and the last handler falls back to the combined
 * selection path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Project;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compiler;

namespace PELTELOR.ElreVia.BrowserCommands
{
	/// <summary>
	/// Jump to declaration or implementation of the selected word.
	/// </summary>
	[TypeGuid("{d19a9182-fc62-4ea5-bd01-cad58e092281}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_goto_definition.htm")]
	[AssociatedOnlineHelpTopic("core.BrowserCommands.BrowseProject.chm::/go_to_definition_crossref.htm")]
	public class GoToDefinitionCommand : AbstractGoToCommand, IStandardCommand
	{
		#region const

		/// <summary>
		/// Words under which the command is reachable in batch mode; also passed to the batch
		/// exceptions so their messages name the command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "browse", "gotodefinition" };

		#endregion

		#region ICommand Members

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings)
																	, "GoToDefinitionCommandName");
			}
		}

		public override string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(
						   typeof(Strings),
						   "GoToDefinitionCommandDescription");
			}
		}

		public override string ToolTipText
		{
			get { return Name; }
		}

		public override Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
					"PELTELOR.ElreVia.BrowserCommands.Resources.GoToDefinitionSmall.ico");
			}
		}

		public override bool Enabled
		{
			get
			{
				// Reuses the context-menu check, so the command is enabled only when the selection
				// resolves to expression text, an object and a precompile context.
				return IsVisible(true);
			}
		}

		/// <summary>
		/// Outside a context menu the command is always shown. In a context menu it needs a primary
		/// project, a frame and an active view, plus a selection with non-empty text, a non-empty
		/// object guid and a precompile context; otherwise it returns false.
		/// </summary>
		public override bool IsVisible(bool bContextMenu)
		{
			if (!bContextMenu)
				return true;

			if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.ActiveView != null)
			{
				IExpression6 exp;
				string stExpr;
				Guid objectHandle;
				IPreCompileContext pouContext;
				GetSelection(out exp, out stExpr, out objectHandle, out pouContext);
				if (string.IsNullOrEmpty(stExpr) || objectHandle == Guid.Empty || pouContext == null)
					return false;
				else
					return true;
			}
			else
				return false;
		}

		#endregion

		#region IBatchCommand Members

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Opens an editor only when resolution succeeds; a false result leaves the editor
		/// untouched and reports nothing.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			int projectHandle;
			Guid selectedObjectGuid;
			string instancePath;
			IIdentifierInfo identInfo;
			ISignature sign;
			if (ExecuteBatchWithoutOpen(arguments, out projectHandle, out selectedObjectGuid, out instancePath, out identInfo, out sign))
			{
				OpenEditorHelper.OpenEditor(ActiveApplication
										   , projectHandle
										   , selectedObjectGuid
										   , instancePath
										   , identInfo
										   , sign);
			}
		}

		/// <summary>
		/// Throws on null arguments, on any argument at all, or with no frame. Returns false when
		/// the selection is incomplete or no identifier info is found. Returns true otherwise, even
		/// if no handler produced an instance path, in which case stInstancePath stays "".
		/// </summary>
		public bool ExecuteBatchWithoutOpen(
			string[] arguments,
			out int iProjectHandle,
			out Guid selectedObjectGuid,
			out string stInstancePath,
			out IIdentifierInfo identinfo,
			out ISignature sign)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			string stExpression;
			IPreCompileContext pouContext;
			IExpression6 exp;
			string combinedApplicationName = null;
			GetSelection(out exp, out stExpression, out iProjectHandle, out selectedObjectGuid, out pouContext, out combinedApplicationName);

			// The outs must be assigned before the early returns, and the handlers below update
			// stInstancePath by ref, so it starts empty rather than null.
			stInstancePath = "";
			identinfo = null;
			sign = null;
			if (string.IsNullOrEmpty(stExpression) || selectedObjectGuid == Guid.Empty || pouContext == null)
				return false;

			if (exp != null)
				identinfo = exp.IdentifierInfo;

			// Fallback when the parsed expression has no identifier info: a name lookup in the POU
			// context, keeping only the first match; the null-conditional also covers a null
			// result list.
			if (identinfo == null)
			{
				identinfo = pouContext.GetIdentifierInfo(selectedObjectGuid, stExpression)?.FirstOrDefault();
			}
				
			if (identinfo == null)
				return false;

			bool bSignatureFound = false;
			// A null signature here is the only case in which the THIS/SUPER handler does any
			// work.
			sign = identinfo.Signature;

			//UsecaseThisSuper
			ProcessUsecaseThisSuper(ref bSignatureFound, stExpression, selectedObjectGuid, ref sign);

			//UsecaseIOMapping
			if (identinfo.Variable != null)
			{
				// Only variables can be resolved through the IO mapping path.
				ProcessUsecaseIOMappingOnline(ref bSignatureFound, stExpression, sign, ref stInstancePath);
			}
			//UsecaseInstanceMember
			if (identinfo.Variable != null || identinfo.Signature?.POUType == Operator.fbinstance)
			{
				// Also covers function block instances. It is skipped when the IO mapping handler
				// already set the flag.
				ProcessUsecaseInstanceMemberOnline(ref bSignatureFound, stExpression, selectedObjectGuid, ref stInstancePath);
			}

			//If from last expression from combined expression (i.e. a.b.c) a compile path was determined but not all parts of the expression could be identified as part of the compile path (i.e. d will not be found in a.b.c.d)
			//this part of the algortihm ensures that the combined instancepath will be selected (a.b.c.d). The selected part within the messsage (d) which 
			//shall be navigated by doubleclick in the message window then can be navigated within the external tool - i.e. visualcode.
			ProcessUsecaseCompleteInstancePathAvilable(ref bSignatureFound, combinedApplicationName, ref stInstancePath);

			return true;
		}

		/// <summary>
		/// Runs only when no signature was found and nothing is processed yet. If the selected
		/// object's signature is not a method, it moves to the precompile parent when the parent id
		/// is non-negative. THIS/THIS^ yields that signature. SUPER/SUPER^ yields its base
		/// signature, and stays null when the base id is negative.
		/// </summary>
		private void ProcessUsecaseThisSuper(ref bool bUsecaseProcessed, string stExpression, Guid objectGuid, ref ISignature sign)
		{
			if (sign == null && !bUsecaseProcessed)
			{
				IPreCompileContext pouContext = null;
				ISignature6 declaringSignature = APEnvironment.LanguageModelMgr.FindSignature(objectGuid, out pouContext) as ISignature6;
				if (declaringSignature != null)
				{
					if (declaringSignature.POUType != Operator.method)
					{
						int parentID = declaringSignature.PrecompileParentId;
						if (parentID >= 0)
							declaringSignature = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(parentID);
					}

					if (stExpression.Equals("THIS", StringComparison.InvariantCultureIgnoreCase) ||
						stExpression.Equals("THIS^", StringComparison.InvariantCultureIgnoreCase))
					{
						bUsecaseProcessed = true;
						sign = declaringSignature;
					}
					else if (stExpression.Equals("SUPER", StringComparison.InvariantCultureIgnoreCase) ||
						stExpression.Equals("SUPER^", StringComparison.InvariantCultureIgnoreCase))
					{
						// The flag is set before the base check, so even without a base signature
						// the later handlers are skipped and sign remains null.
						bUsecaseProcessed = true;
						int baseID = declaringSignature.PrecompileBaseSignatureId;
						if (baseID >= 0)
							sign = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(baseID);
					}
				}
			}
		}

		/// <summary>
		/// Parses the expression in the active application with -1 instead of a declaring signature
		/// id. The right-most declaring path is prefixed with the qualified application name, e.g.
		/// "App" and "PLC_PRG.x" give "App.PLC_PRG.x".
		/// </summary>
		private void ProcessUsecaseIOMappingOnline(ref bool bUsecaseProcessed, string stExpression, ISignature declaringSign, ref string stInstancePath)
		{
			if (ApplicationIsOnline() && this.ActiveApplication != Guid.Empty && !bUsecaseProcessed)
			{
				string stQualifiedApplicationName = this.QualifiedApplicationName;
				ICompileContext applicationContext = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(this.ActiveApplication);
				if (applicationContext != null)
				{
					IEnumerable<IMessage> cache2;
					var expression =
						APEnvironment.LanguageModelUtilities.
						CompileUtils.ParseAndTypifyExpression(this.ActiveApplication,
															  stExpression,
															  -1,
															  out cache2);
					// A parse failure leaves both the flag and the path unchanged, so the
					// instance-member handler may still try.
					if (expression == null)
						return;

					var resultInstancePath =
						RightMostDeclaringSignatureFinder.Instance.
						GetRightMostDeclaringSignatureInstancePath(expression,
																   declaringSign,
																   applicationContext);
					stInstancePath = stQualifiedApplicationName + "." + resultInstancePath;
					bUsecaseProcessed = true;
				}
			}
		}

		/// <summary>
		/// Strips THIS^./SUPER^. prefixes and parses the expression in the scope of the selected
		/// object's signature. It rejects paths with non-constant indices, then builds the path
		/// from the active view's online instance path. The resolved member part is appended when
		/// resolution stopped early or the type needs it.
		/// </summary>
		private void ProcessUsecaseInstanceMemberOnline(ref bool bUsecaseProcessed, string stExpression, Guid objectGuid, ref string stInstancePath)
		{
			if (ApplicationIsOnline() && this.ActiveApplication != Guid.Empty && !bUsecaseProcessed)
			{
				RemoveThisAndSuperIfNeeded(ref stExpression);

				string stQualifiedApplicationName = this.QualifiedApplicationName;
				ICompileContext applicationContext = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(this.ActiveApplication);
				if (applicationContext != null)
				{
					bool addDerefSign = false;
					ISignature declaringSignature = applicationContext.GetSignature(objectGuid);
					if (declaringSignature != null)
					{
						IEnumerable<IMessage> cache;

						var expression =
							APEnvironment.LanguageModelUtilities.CompileUtils.
							ParseAndTypifyExpression(ActiveApplication,
													 stExpression,
													 declaringSignature.Id, out cache);
						var scope = APEnvironment.LanguageModelMgr.CreateScope(declaringSignature, ActiveApplication);

						// Returning here leaves the flag unset, which lets the complete-path
						// fallback apply.
						if (!IsValidInstancePath(expression, scope))
							return;

						if (expression != null)
						{

							var resultInstancePath =
								RightMostDeclaringSignatureFinder.Instance.
								GetRightMostDeclaringSignatureInstancePath(expression,
																		   declaringSignature,
																		   applicationContext);
							//We try to prevent resolving the complete path using the following assumptions
							//i.e. using the definition of the 
							//function block (A) as member for another fb (B) or t_plc_var (when in st code there is a member declaration of type fb(A)) 
							//than we stop resolving members(i.e add signature names) because a jump condition exists
							//using the definition of the 
							//function (A) within an instance path ending with a local or userdef type or a member declaration,method or program we stop resolving members because a jump condition exists
							bool bPathShortened = resultInstancePath.Length < stExpression.Length; //i.e. INSTANCE.INSTANCE2.VAR
							stExpression = resultInstancePath;
							addDerefSign = bPathShortened;
							if (!addDerefSign)
							{
								// Not shortened: the path is still appended when the expression's
								// type is a user-defined type whose signature is a function block
								// instance or a function.
								addDerefSign = (expression.Type != null) && (expression.Type is IUserdefType);
								if (addDerefSign)
								{
									ISignature typeSignature = applicationContext.GetSignatureById(((IUserdefType)expression.Type).SignatureId);
									if (typeSignature != null)
									{
										addDerefSign = typeSignature.POUType == Operator.fbinstance ||
											typeSignature.POUType == Operator.function;
									}
								}
							}
						}

						string tempInstancePath = stQualifiedApplicationName;

						IHasOnlineMode olView = APEnvironment.Engine.Frame.ActiveView as IHasOnlineMode;

						// Without an online-capable view the path is the application name plus the
						// declaring signature's name, e.g. "App.FB_A".
						if (olView == null)
						{
							stInstancePath = tempInstancePath + "." + declaringSignature.OrgName;
						}
						else
						{
							// With a view "App.PLC_PRG.fb1", Substring(3 + 1) gives "PLC_PRG.fb1",
							// which is reparsed and resolved against the declaring signature with
							// the extra true flag. A view path without the "App." prefix is kept
							// as is.
							stInstancePath = olView.OnlineState.InstancePath;
							if (stInstancePath?.StartsWith(tempInstancePath + ".") == true)
							{
								string tempOlPath = stInstancePath.Substring(tempInstancePath.Length + 1);
								IExpression tempExp = APEnvironment.LanguageModelUtilities.CompileUtils.
									ParseAndTypifyExpression(ActiveApplication,
															 tempOlPath,
															 -1, 
															 out cache);

								if (tempExp != null)
								{
									var path =
										RightMostDeclaringSignatureFinder.Instance.
										GetRightMostDeclaringSignatureInstancePath(tempExp,
																				   declaringSignature,
																				   applicationContext, true);
									stInstancePath = tempInstancePath + "." + path;
								}
							}
						}

						// For example, "App.PLC_PRG.fb1" plus "inst" gives "App.PLC_PRG.fb1.inst".
						if (addDerefSign)
						{
							stInstancePath = stInstancePath + "." + stExpression;
						}
						bUsecaseProcessed = true;
					}
				}
			}
		}

		/// <summary>
		/// Applies only if no handler set the flag, a combined path exists and the instance path is
		/// still empty. The combined name replaces the path, so an unresolved trailing part such as
		/// d in a.b.c.d stays in it.
		/// </summary>
		private void ProcessUsecaseCompleteInstancePathAvilable(ref bool bUsecaseProcessed, string stLastFoundCompleteInstancePath, ref string stInstancePath)
		{
			if(bUsecaseProcessed == false && string.IsNullOrEmpty(stLastFoundCompleteInstancePath) == false && string.IsNullOrEmpty(stInstancePath) == true)
			{
				stInstancePath = stLastFoundCompleteInstancePath;
				bUsecaseProcessed = true;
			}
		}

		/// <summary>
		/// Recursive check. A compound access is valid only if both sides are. An index access is
		/// valid if its base is valid and every index evaluates in scope to an integer literal, so
		/// arr[2] passes and an index without a literal value fails. THIS/SUPER and plain variables
		/// pass, and any other expression kind fails.
		/// </summary>
		private bool IsValidInstancePath(IExpression exp, IScope scope)
		{
			var compoExp = exp as ICompoAccessExpression;
			var indexExp = exp as IIndexAccessExpression;
			var varExp = exp as IVariableExpression;

			if (compoExp != null)
			{
				return IsValidInstancePath(compoExp.Left, scope) && IsValidInstancePath(compoExp.Right, scope);
			}
			else if (indexExp != null)
			{
				if (!IsValidInstancePath(indexExp.Var, scope))
					return false;

				foreach (var e in indexExp.Accesses)
				{
					var literal = e.Literal(scope);
					int i;
					if (literal == null)
						return false;
					if (literal.GetInt(out i) == false)
						return false;
				}

				return true;
			}
			else if ((exp as IBaseExpression) != null || (exp as IThisExpression) != null)
			{
				return true;
			}

			return varExp != null;
		}

		/// <summary>
		/// String.Replace removes every occurrence, and Contains/Replace compare case-sensitively,
		/// so only the upper-case forms with a trailing dot are stripped.
		/// </summary>
		void RemoveThisAndSuperIfNeeded(ref string stExpression)
		{
			if (stExpression.Contains("THIS^."))
			{
				stExpression = stExpression.Replace("THIS^.", string.Empty);
			}
			if (stExpression.Contains("SUPER^."))
			{
				stExpression = stExpression.Replace("SUPER^.", string.Empty);
			}
		}

		#endregion

		protected override void OnOnlineVarRefTempVarChanged(IOnlineVarRef onlineVarRef)
		{
		}

		/// <summary>
		/// Reports every selection as invalid to the base class.
		/// </summary>
		protected override bool CurrentSelectionIsValid()
		{
			return false;
		}
	}
}
