using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.LanguageModelUtilities;

using IVariable = PELTELOR.ElreVia.Core.LanguageModel.IVariable;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	///<summary>
	/// Scans through visuelement type nodes for elements visible to the user that 
	/// aren't show in every language and outputs them as warnings to the message window
	/// </summary>
	internal class LocalizationChecker : ITypeNodeVisitor
	{
		/// <summary>
		/// Helper class representing all the information necessary for processing a certain tree level
		/// </summary>
		private class StackElem
		{

			private IPreCompileContext _pcc;
			private Guid _gd;
			/// <summary>
			/// -2 marks the handle as not yet looked up, so a lookup result of -1 is cached too and
			/// not retried.
			/// </summary>
			private int _nProjectHandle = -2;

			public StackElem(IPreCompileContext pcc, Guid gd)
			{
				_pcc = pcc;
				_gd = gd;
			}

			public IPreCompileContext CurrentContext { get { return _pcc; } }

			/// <summary>
			/// get and cache projecthandle here, because this takes a bit of time
			/// </summary>
			public int ProjectHandle
			{
				// Resolved lazily on first read, so only levels that actually report an error pay
				// for the project lookup.
				get { if (_nProjectHandle == -2) _nProjectHandle = Utilities.GetProjectById(_pcc.LibraryPath); return _nProjectHandle; }
			} //GetProjectById is expensive, thats why it is cached!

			public Guid CurrentObject { get { return _gd; } }
		}

		private ITypeNodeTree _tnt;
		private ISignature _signRoot;
		/// <summary>
		/// Nesting depth of pushed nodes whose children are hidden; any value above zero makes
		/// every node below count as invisible.
		/// </summary>
		private int _iInvisible;
		/// <summary>
		/// Non-null only while CheckForNecessaryTexts runs; then each resolved text list is
		/// recorded as a reference.
		/// </summary>
		private PersistantTextsTable _textsTable;
		private LocalizationCheckResult _curResult;

		const string DEFAULT_LANGUAGE = "Default";
		/// <summary>
		/// One localizer per library id, shared case-insensitively, so text lists of a library are
		/// loaded once per checker.
		/// </summary>
		private Dictionary<string, TextLocalizationHelper> _dictLibId2Localizer = new Dictionary<string, TextLocalizationHelper>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// stack that contains all the object necessary for recognizing in which tree node we currently are (e.g. for getting the identifier table and  library name)
		/// </summary>							
		Stack<StackElem> _stack = new Stack<StackElem>();

		internal LocalizationChecker(ITypeNodeTree tnt, string stLibraryId, ISignature sign, IPreCompileContext comcon)
		{
			System.Diagnostics.Debug.Assert(tnt != null);
			System.Diagnostics.Debug.Assert(stLibraryId != null);
			System.Diagnostics.Debug.Assert(sign != null);
			_signRoot = sign;
			_tnt = tnt;
			// The bottom stack level is the root signature's object; it is never popped, so
			// TopOfStack always has an element during the walk.
			Push(comcon, sign.ObjectGuid, null);
		}

		internal void CheckForNecessaryTexts(PersistantTextsTable textTableToFill)
		{
			if (textTableToFill == null)
				throw new ArgumentNullException("textTableToFill");

			// Set around Check and cleared afterwards, so a later plain Check call records no
			// references.
			_textsTable = textTableToFill;
			Check();
			_textsTable = null;
		}

		internal LocalizationCheckResult Check()
		{
			// Each run starts with a fresh result; the field is cleared again so messages can only
			// be added during a run.
			_curResult = new LocalizationCheckResult();
			// The root signature is checked before the tree walk, so its messages come first in
			// the result.
			CheckRootSignature();
			_tnt.Accept(this);
			LocalizationCheckResult res = _curResult;
			_curResult = null;
			return res;
		}

		private void CheckRootSignature()
		{
			// A root without a Visible attribute counts as visible, unlike type nodes, which need
			// Visible=true explicitly.
			if (!_signRoot.HasAttribute("Visible") || _signRoot.GetAttributeValue("Visible").Equals("true", StringComparison.OrdinalIgnoreCase))
			{
				CheckRootSignatureForLocalizableAttributes("Name", "NameTextId");
				CheckRootSignatureForLocalizableAttributes("Description", "DescriptionTextId");

				//category checking
				if (_signRoot.HasAttribute("Category") && !_signRoot.HasAttribute("NoLocalization"))
				{
					// The root category is looked up as a single text id, without splitting on '|'
					// and without falling back to parent libraries.
					string stMsg = GetLocalizationErrorMsg(_signRoot.GetAttributeValue("Category"), _signRoot.LibraryPath);
					if (stMsg != null)
						_curResult.AddWarning(stMsg, _signRoot.MessageGuid, Utilities.GetProjectById(_signRoot.LibraryPath), 0, 0, 0);
				}
			}
		}

		private void CheckRootSignatureForLocalizableAttributes(string stAttrCanonical, string stAttributeLocalized)
		{
			CheckSignatureForLocalizableAttributes(stAttrCanonical, stAttributeLocalized, _signRoot);
		}

		private void CheckSignatureForLocalizableAttributes(string stAttrCanonical, string stAttributeLocalized, ISignature sign)
		{
			// The handle is looked up even when no warning follows.
			int nProjHandle = Utilities.GetProjectById(sign.LibraryPath);
			if (sign.HasAttribute(stAttrCanonical) && !String.IsNullOrEmpty(sign.GetAttributeValue(stAttrCanonical)) && !sign.HasAttribute("NoLocalization"))
			{
				// A non-empty canonical text without its text id attribute is reported once, and
				// the text id lookup is skipped.
				if (!sign.HasAttribute(stAttributeLocalized))
				{
					this._curResult.AddWarning(String.Format(Strings.NoLocalizationAttribute, stAttributeLocalized, stAttrCanonical), sign.MessageGuid, nProjHandle, 0, 0, 0);
					return;
				}

				string stMsg = GetLocalizationErrorMsg(sign.GetAttributeValue(stAttributeLocalized), sign.LibraryPath);
				if (stMsg != null)
					this._curResult.AddWarning(stMsg, sign.MessageGuid, nProjHandle, 0, 0, 0);
			}
		}

		private void AcceptChildren(ITypeNode node)
		{
			// Only direct children are visited here; each child's visit method recurses further.
			foreach (ITypeNode ctn in node)
				ctn.Accept(this);
		}

		private bool IsVisible(ITypeNode node)
		{
			//if click-in fbs are place inside an invisible element they shold still be visible
			return this._iInvisible <= 0 && node.Attributes.HasAttribute("Visible") && node.Attributes.GetAttributeValue("Visible").Equals("true", StringComparison.OrdinalIgnoreCase);
		}

		private bool IsVisible(IVariable var)
		{
			System.Diagnostics.Debug.Assert(var != null, "var != null");
			// Enum values without a Visible attribute count as visible.
			if (!var.HasAttribute("Visible"))
				return true;

			return var.GetAttributeValue("Visible").Equals("true", StringComparison.OrdinalIgnoreCase);
		}

		private void CheckNodeForMissingLocalization(ITypeNode node, string textId, string libraryId, string missingErrorPattern, List<string> errors)
		{
			// A null or empty text id is a missing-attribute error unless the node's position
			// allows it; otherwise the id must resolve.
			if (String.IsNullOrEmpty(textId))
			{
				if (!this.IsMissingDisplayTextIdAllowed(node))
					errors.Add(String.Format(missingErrorPattern, node.Name));
			}
			else
			{
				string stMsg = GetLocalizationErrorMsg(textId, libraryId);
				if (stMsg != null)
					errors.Add(stMsg);
			}
		}

		/// <summary>
		/// returns an array of string messages containing localization errors of node; array can be empty; localization errors are:
		/// - *TextId not available though *Text is available and should be localizable -> explamation of the missing localization "NoLocalizationAttribute"
		/// - *TextId is available and textlist/text is not defined resulting in a textlist exception
		/// - category can not be localized and no parent can resolve it
		/// </summary>
		/// <param name="node"></param>
		/// <returns>null if no error was found</returns>
		private IEnumerable<string> GetLocalizationErrorMsg(ITypeNode node)
		{
			ITypeNode3 tn = node as ITypeNode3;
			// Unnamed nodes and nodes without ITypeNode3 information are skipped entirely, giving
			// null rather than an empty list.
			if (String.IsNullOrEmpty(node.Name) || tn == null)
				return null;

			List<string> lstErrors = new List<string>();

			if (tn.LibraryId == null)
			{
				lstErrors.Add("Unexpected missing library id on node '" + node.Name + "'");
				return lstErrors;
			}

			// Name and description are only required for visible nodes; invisible basic nodes skip
			// category and DisplayName checks as well.
			if (IsVisible(node))
			{
				this.CheckNodeForMissingLocalization(node, tn.DisplayTextId, tn.LibraryId, Strings.NoDisplayTextIdAttribute, lstErrors);
				INodeWithDescription tnDescr = node as INodeWithDescription;
				// A node that reuses its parent's description needs no description text id of its
				// own.
				if (tnDescr != null && !tnDescr.UseParentDescription)
				{
					this.CheckNodeForMissingLocalization(node, tnDescr.DescriptionTextId, tn.LibraryId, Strings.NoDescriptionTextIdAttribute, lstErrors);
				}
			}
			else if (node is IBasicTypeNode)
			{
				return null;
			}

			string stCategory = null;
			if (node.Attributes.HasAttribute("Category"))
				stCategory = node.Attributes.GetAttributeValue("Category");

			if (stCategory != null && !node.Attributes.HasAttribute("NoLocalization"))
			{
				//a category is a "|"-seperated string
				foreach (string stSingleCategoryKey in stCategory.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string stCatErrMsg = GetLocalizationErrorMsg(stSingleCategoryKey.Trim(), tn.LibraryId);
					// A category that fails in the node's own library is still accepted if any
					// ancestor's library can resolve it.
					if (stCatErrMsg != null && TrytoDeriveRecursiveCategory(tn, stSingleCategoryKey.Trim()) == null)
						lstErrors.Add(stCatErrMsg);
				}
			}

			SimpleAttributeCheck(node, tn, "DisplayName", "DisplayNameId", lstErrors);

			// An empty list is turned into null, so callers only check for null.
			if (lstErrors.Count > 0)
				return lstErrors;

			return null;
		}

		//search for a parent with a non empty category that can be resolved (within the respective library)
		private string TrytoDeriveRecursiveCategory(ITypeNode3 tn, string stSingleCategoryKey)
		{
			System.Diagnostics.Debug.Assert(tn != null, "tn != null");
			System.Diagnostics.Debug.Assert(stSingleCategoryKey != null, "stSingleCategoryKey != null");
			
			ITypeNode3 tn3Parent = ((ITypeNode)tn).Parent as ITypeNode3;
			if (tn3Parent != null)
			{
				if (tn3Parent.LibraryId != null)
				{
					string stRes = GetLocalization(stSingleCategoryKey, tn3Parent.LibraryId);
					if (stRes != null)
						return stRes;
				}

				return TrytoDeriveRecursiveCategory(tn3Parent, stSingleCategoryKey);
			}

			return null;
		}

		private bool IsMissingDisplayTextIdAllowed(ITypeNode node)
		{
			System.Diagnostics.Debug.Assert(node != null);

			// Elements of arrays, dynamic arrays and pointers take their text from the container,
			// so they need no own text id.
			if (node.Attributes.HasAttribute("NoLocalization"))
				return true;
			else if (node.Parent != null)
			{
				if (node.Parent is IDynamicArrayNode)
					return true;
				else if (node.Parent is IArrayTypeNode)
					return true;
				else if (node.Parent is IPointerTypeNode)
					return true;
				else if (node.Parent.Attributes.HasAttribute("VisuFbAnalyzeNumVar"))
				{
					// Children of a VisuFbAnalyzeNumVar node are exempt only if the grandparent
					// carries DisplayName or DisplayNameId.
					if (node.Parent.Parent != null)
					{
						if (node.Parent.Parent.Attributes.HasAttribute("DisplayName") || node.Parent.Parent.Attributes.HasAttribute("DisplayNameId"))
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// performs a check for every type node attribute according to a given canonical identifier (stAttrCanonical) and
		/// a canonical identifier for the localized text to it (stAttrLocalizable).
		/// 
		/// </summary>
		/// <param name="node">node under which a check for localization is to be performed</param>
		/// <param name="tn3"></param>
		/// <param name="stAttrCanonical">canonical attribute key; e.g. "DisplayName"</param>
		/// <param name="stAttrLocalizable">localized attribute key; e.g. "DisplayNameId"</param>
		/// <param name="lstErrors">attributable list to be filled with the occured errors; each error is represented as one string in the list</param>
		private void SimpleAttributeCheck(ITypeNode node, ITypeNode3 tn3, string stAttrCanonical, string stAttrLocalizable, List<string> lstErrors)
		{
			if (node.Attributes.HasAttribute(stAttrCanonical) && !String.IsNullOrEmpty(node.Attributes.GetAttributeValue(stAttrCanonical)) && !node.Attributes.HasAttribute("NoLocalization"))
			{
				if (!node.Attributes.HasAttribute(stAttrLocalizable))
				{
					lstErrors.Add(String.Format(Strings.NoLocalizationAttribute, stAttrLocalizable, stAttrCanonical));
					return;
				}

				string stTextId = node.Attributes.GetAttributeValue(stAttrLocalizable);
				string stMsg = GetLocalizationErrorMsg(stTextId, tn3.LibraryId);
				if (stMsg != null)
					lstErrors.Add(stMsg);
			}
		}

		private string GetLocalizationErrorMsg(string textId, string stLibraryId)
		{
			LocalizationResult result;
			ITextListObject textList;
			// Always checked against the "Default" language, so only existence of the text id
			// matters, not any particular translation.
			this.GetLocalizer(stLibraryId).GetLocalizedText(textId, DEFAULT_LANGUAGE, out textList, out result);

			switch (result)
			{
				case LocalizationResult.Success:
				// A missing translation is not an error; the entry exists and its default text is
				// used.
				case LocalizationResult.NoLanguageMatch:
				{
					if (this._textsTable != null)
					{
						System.Diagnostics.Debug.Assert(textList != null, "textList != null");
						// Only texts that resolve are recorded, so the table lists the text lists
						// the element depends on.
						this._textsTable.AddReference(stLibraryId, textList.MetaObject.ProjectHandle, textList.MetaObject.ObjectGuid);
					}
					return null;
				}
			}
			// Every other result, such as an unknown list, id or library, becomes a message that
			// names the text id and the result.
			return String.Format(Strings.TextSearchFailed, textId, result);
		}

		private string GetLocalization(string stTextId, string stLibraryId)
		{
			LocalizationResult result;
			return this.GetLocalizer(stLibraryId).GetLocalizedText(stTextId, DEFAULT_LANGUAGE, out result);
		}
		
		private TextLocalizationHelper GetLocalizer(string stLibId)
		{
			TextLocalizationHelper helper;
			// The library id comparison ignores case, so "Lib" and "lib" share one helper.
			if (this._dictLibId2Localizer.TryGetValue(stLibId, out helper))
				return helper;
			helper = new TextLocalizationHelper(stLibId);
			this._dictLibId2Localizer.Add(stLibId, helper);
			return helper;
		}

		#region Implementation of ITypeNodeVisitor
		public void visit(IStructuredTypeNode node)
		{
			IEnumerable<string> sErr = this.GetLocalizationErrorMsg(node);
			if (sErr != null)
				AddVariableLocalizationMessage(node, sErr);

			IIdentifierInfo[] identifierInfoArray = this.TopOfStack.CurrentContext.GetIdentifierInfo(this.TopOfStack.CurrentObject, node.Type.Name);

			// Only an unambiguous match with a signature lets the walk enter the struct's own
			// context; anything else keeps the parent's context.
			if (identifierInfoArray != null && identifierInfoArray.Length == 1 && identifierInfoArray[0].Signature != null)
			{
				//Pushle should go to the struct of the typenode, not the one of the parent!

				this.Push(identifierInfoArray[0].Signature, node);
				CheckSignatureForLocalizableAttributes("DisplayValue", "DisplayValueId", identifierInfoArray[0].Signature);
			}
			else
			{
				_curResult.AddError("Typeinformation for " + node.Type.Name + " not found or ambigous", Guid.Empty, -1, -1, 0, 0);
				// push actmachine to continue
				this.Push(node);
			}

			this.AcceptChildren(node);

			this.Pop(node);
		}

		private void AddVariableLocalizationMessage(ITypeNode node, IEnumerable<string> stLocalizationMsgs)
		{
			foreach (string sErr in stLocalizationMsgs)
				this.AddVariableLocalizationMessage(node.Name, sErr);
		}


		private void AddVariableLocalizationMessage(string stVariableName, string stLocalizationMsg)
		{
			System.Diagnostics.Debug.Assert(stVariableName != null);
			// The variable is resolved in the current stack context, so Push and Pop must stay
			// paired around every child walk.
			IIdentifierInfo[] infoVar = this.TopOfStack.CurrentContext.GetIdentifierInfo(this.TopOfStack.CurrentObject, stVariableName);

			if (infoVar != null && infoVar.Length == 1 && infoVar[0].Variable != null
				&& infoVar[0].Variable.SourcePosition != null && infoVar[0].Signature != null)
			{
				int nVarProjhandle = infoVar[0].Variable.SourcePosition.ProjectHandle;

				//if the visuelement is in a function block, the source position is -1 because the variable is a runtime value
				if (nVarProjhandle < 0)
					nVarProjhandle = Utilities.GetProjectById(infoVar[0].Signature.LibraryPath);

				Guid gdMessageObject = infoVar[0].Variable.SourcePosition.ObjectGuid;
				if (gdMessageObject == Guid.Empty)
					gdMessageObject = infoVar[0].Signature.MessageGuid;

				_curResult.AddWarning(
					stLocalizationMsg, gdMessageObject, nVarProjhandle,
					infoVar[0].Variable.SourcePosition.Position,
					(short)infoVar[0].Variable.SourcePosition.PositionOffset,
					infoVar[0].Variable.SourcePosition.Length);
			}
			else
			{
				// Without a single, positioned variable the message falls back to an error on the
				// current object.
				this._curResult.AddError("Variable information for " + stVariableName + " not found or ambigous; message: " + stLocalizationMsg, this.TopOfStack.CurrentObject, this.TopOfStack.ProjectHandle, 0, 0, 0);
			}
		}

		public void visit(IArrayTypeNode node)
		{
			IEnumerable<string> sErr = this.GetLocalizationErrorMsg(node);
			if (sErr != null)
				AddVariableLocalizationMessage(node, sErr);

			this.Push(node);
			this.AcceptChildren(node);
			this.Pop(node);
		}

		public void visit(IPointerTypeNode node)
		{
			IEnumerable<string> sErr = this.GetLocalizationErrorMsg(node);
			if (sErr != null)
				AddVariableLocalizationMessage(node, sErr);
			
			this.Push(node);
			this.AcceptChildren(node);
			this.Pop(node);
		}

		public void visit(IBasicTypeNode node)
		{
			IEnumerable<string> sErr = GetLocalizationErrorMsg(node);
			if (sErr != null)
				AddVariableLocalizationMessage(node, sErr);

			IBasicTypeNode3 bTn = node as IBasicTypeNode3;
			if (bTn != null && bTn.EnumInfo != null && this.IsVisible(node))
			{
				IIdentifierInfo[] identifierInfoArray = this.TopOfStack.CurrentContext.GetIdentifierInfo(this.TopOfStack.CurrentObject, bTn.Type.Name);

				// Enum values are only checked for visible nodes whose type resolves to exactly
				// one enum signature.
				if (identifierInfoArray != null && identifierInfoArray.Length == 1 && identifierInfoArray[0].Signature != null && identifierInfoArray[0].Signature.GetFlag(SignatureFlag.IsEnum))
				{
					IIdentifierInfo identifierInfo = identifierInfoArray[0];

					//Pushle should go to the struct of the typenode, not the one of the parent!

					this.Push(identifierInfo.Signature, node);
					foreach (IVariable varEnumAttr in identifierInfo.Signature.All)
					{
						string stErrVariableMsg = null;
						if (!varEnumAttr.HasAttribute("DisplayTextId"))
						{
							// An enum value with no DisplayTextId is only reported when visible
							// and not marked NoLocalization.
							if (!varEnumAttr.HasAttribute("NoLocalization") && this.IsVisible(varEnumAttr))
								stErrVariableMsg = String.Format(Strings.NoDisplayTextIdAttribute, varEnumAttr.OrgName);
						}
						else
						{
							stErrVariableMsg = GetLocalizationErrorMsg(varEnumAttr.GetAttributeValue("DisplayTextId"), identifierInfo.Signature.LibraryPath);
						}

						if (stErrVariableMsg != null)
							AddVariableLocalizationMessage(varEnumAttr.Name, stErrVariableMsg);
					}
					// Push and Pop are paired only inside this branch; the else branch pushes
					// nothing.
					this.Pop(node);
				}
				else
				{
					this._curResult.AddError("Signature information for " + bTn.Type.Name + " not found or ambigous", this.TopOfStack.CurrentObject, this.TopOfStack.ProjectHandle, 0, 0, 0);
				}
			}
		}

		public void visit(IDynamicArrayNode node)
		{
			IEnumerable<string> sErr = this.GetLocalizationErrorMsg(node);
			if (sErr != null)
				AddVariableLocalizationMessage(node, sErr);

			this.Push(node);
			this.AcceptChildren(node);

			// second set to get the second "Go to xyz" message (because there are 2 runtime variables accessing the array)
			IDynamicArrayNode dynClone = (IDynamicArrayNode)node.FlatCopy;
			dynClone.AddChild();
			this.AcceptChildren(dynClone);

			this.Pop(node);
		}

		public void visit(IVisualizationNode node)
	   {
			//do nothing
	   }
		#endregion

		private IPreCompileContext FindPrecompileInfoByLibraryId(string stLibraryId)
		{
			// An empty library id means the project itself, resolved through the Guid.Empty
			// context.
			if (stLibraryId == String.Empty)
			{
				//project object - just return the pcc for the active directory
				return APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
			}
			else
			{
				foreach (IPreCompileContext pcc in APEnvironment.LanguageModelMgr.LibraryContexts)
				{
					// Libraries are matched by path ignoring case; with no match the caller keeps
					// the current context.
					if (pcc.LibraryPath.Equals(stLibraryId, StringComparison.OrdinalIgnoreCase))
						return pcc;
				}
				return null;
			}
		}

		private void Push(ISignature sign, ITypeNode tn)
		{
			System.Diagnostics.Debug.Assert(sign != null);
			IPreCompileContext pcc = FindPrecompileInfoByLibraryId(sign.LibraryPath);

			if (pcc != null)
				this.Push(pcc,
					sign.ObjectGuid, tn);
			else
			{
				// keine pcc zu library gefunden
				_curResult.AddWarning(String.Format(Strings.LibraryNotFound_MisplacedMessages, sign.LibraryPath),
					this.TopOfStack.CurrentObject, this.TopOfStack.ProjectHandle, 0, 0, 0);

				// push actmachine to continue
				this.Push(tn);
			}
		}

		private void Push(ITypeNode tn)
		{
			this.Push(this.TopOfStack.CurrentContext,
				this.TopOfStack.CurrentObject, tn);
		}

		private void Push(IPreCompileContext comcon, Guid gd, ITypeNode tn)
		{
			System.Diagnostics.Debug.Assert(comcon != null);
			
			// Increments must mirror the decrement in Pop, which tests the same node again.
			if (this.HidesChildren(tn))
				this._iInvisible++;

			this._stack.Push(new StackElem(comcon, gd));
		}

		private bool HidesChildren(ITypeNode tn)
		{
			// Only an explicit VisibleChildren="false" hides children; a missing attribute hides
			// nothing.
			return tn != null && tn.Attributes.HasAttribute("VisibleChildren") && tn.Attributes.GetAttributeValue("VisibleChildren").Equals("false", StringComparison.OrdinalIgnoreCase);
		}

		private void Pop(ITypeNode tn)
		{
			if (this.HidesChildren(tn))
				this._iInvisible--;

			this._stack.Pop();
		}

		private StackElem TopOfStack { get { return this._stack.Peek();} }
	}
}
