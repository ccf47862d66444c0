/*
 * Keeps an ordered list of networks as an implementation object and turns them into declaration
 * and implementation text, or into structured language-model statements, for compiling. Each
 * network holds a back-reference to this object, which SetImplObjOfNetwork sets or clears whenever
 * the list changes. Item ids come from the owner's unique-id generator once OwnerObject is set,
 * and only then do appended or inserted networks get ids. A position is a packed number:
 * PositionHelper splits it into an element part and a text offset, and NWLElementPosition splits
 * the element part into an item id and a sub-position. Visitors then find that item for position
 * text, content lookup and replace. Static handlers, subscribed once, rebuild queued language
 * models after the primary project loads and save or clear the transient line infos of ST snippets
 * around a refactoring.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.ProjectLocalization;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;


namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Implementation object made of networks; fields marked DefaultSerialization are stored under
	/// the given keys, and DefaultDuplication decides whether cloning copies the reference or the
	/// contents.
	/// </summary>
	[TypeGuid("{25E509DE-33D4-4447-93F8-C9E4EA381C8B}")]
	[StorageVersion("3.3.0.0")]
	public class NWLImplementationObject:GenericObject2, INWLImplementationObject2, IStructuredLanguageModelSnippetProvider
	{
		/// <summary>
		/// Free comment text for the whole network list; shallow duplication is enough because
		/// strings are immutable.
		/// </summary>
		[DefaultSerialization("NetworkListComment")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		string _stNWLComment = "";
		/// <summary>
		/// Editor view mode used by default, starting as "Fbd".
		/// </summary>
		[DefaultSerialization("DefaultViewMode")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		string _stDefaultViewMode = "Fbd";
		/// <summary>
		/// Networks in display order; duplicated deeply, so a clone owns its own network copies,
		/// and AfterClone then points each of them back to the clone.
		/// </summary>
		[DefaultSerialization("NetworkList")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		LList<INetwork> _networkList = new LList<INetwork>();

		/// <summary>
		/// Stored branch counter, starting at 1; GetNextBranchCounter overwrites it with a fresh
		/// value computed from the whole tree.
		/// </summary>
		[DefaultSerialization("BranchCounter")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		int _nBranchCounter = 1;

		/// <summary>
		/// Static queue shared by all instances; in this class it is only read and then emptied by
		/// OnProjectLoadFinished.
		/// </summary>
		public static LList<ObjectToCheckAfterProjectLoad> ObjectsToCheckAfterLoad = new LList<ObjectToCheckAfterProjectLoad>();
		/// <summary>
		/// Set to true by OnProjectLoadFinished, and only when the queue held entries at that time.
		/// </summary>
		public static bool ProjectLoadAlreadyFinished = false;

		/// <summary>
		/// Makes OnRefactoringPerforming prepare only once per refactoring; RefactoringDone resets
		/// it.
		/// </summary>
		static bool _refactoringPrepared = false;
		/// <summary>
		/// Lets RefactoringDone clear the line infos only once, even if both the committed and the
		/// aborted events arrive, until the next preparation resets it.
		/// </summary>
		static bool _refactoringFinished = false;
		/// <summary>
		/// Shortcut to the helper of the refactoring service.
		/// </summary>
		private static IRefactoringHelper RefactoringHelper
		{
			get
			{
				return APEnvironment.RefactoringService.Helper;
			}
		}

		/// <summary>
		/// Sets or clears a network's back-reference to its implementation object. A null network
		/// is ignored, and only networks that implement INetwork3 receive the value, through their
		/// INetwork2 ImplObj property.
		/// </summary>
		static void SetImplObjOfNetwork(INetwork network, INWLImplementationObject implObj)
		{
			if (network == null)
				return;
			INetwork3 network3 = network as INetwork3;
			if (network3 != null)
			{
				((INetwork2)network3).ImplObj = implObj;
			}
		}

		/// <summary>
		/// A static constructor runs once per type, so these handlers are subscribed once and
		/// shared by every instance instead of once per object.
		/// </summary>
		static NWLImplementationObject()
		{
			APEnvironment.ObjectMgr.ProjectLoadFinished += OnProjectLoadFinished;
			APEnvironment.RefactoringService.RefactoringAborted += OnRefactoringAborted;
			APEnvironment.RefactoringService.RefactoringCommitted += OnRefactoringCommitted;
			APEnvironment.RefactoringService.RefactoringPerforming += OnRefactoringPerforming;
		}

		/// <summary>
		/// After the primary project finishes loading, re-puts the language model of each queued
		/// object whose signature starts with an EN input or ends with an ENO output.
		/// </summary>
		static void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;
			//only on first project load
			if (e.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
				return;
			// The flag is only raised when there is work to do, but the queue is cleared further
			// down in either case.
			if (ObjectsToCheckAfterLoad.Count > 0)
			{
				ProjectLoadAlreadyFinished = true;
				IPreCompileContext preCompileContext;
				foreach (ObjectToCheckAfterProjectLoad obj in ObjectsToCheckAfterLoad)
				{
					// The signature is looked up by the entry's signature guid; when no precompile
					// context comes back, the context for Guid.Empty is used instead.
					ISignature sig = APEnvironment.LanguageModelMgr.FindSignature(obj.ObjectGuidSignature, out preCompileContext);
					if (preCompileContext == null)
						preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
					if (preCompileContext != null && sig != null)
					{
						IVariable[] inputs = sig.AllInputs;
						IVariable[] outputs = sig.Outputs;
						// && binds tighter than ||, so this reads as (an input exists and the
						// first is EN) or (an output exists and the first is ENO); the names are
						// trimmed and upper-cased, so " en " matches.
						if (inputs.Length != 0 && inputs[0].OrgName.ToUpperInvariant().Trim() == "EN" || outputs.Length != 0 && outputs[0].OrgName.ToUpperInvariant().Trim() == "ENO")
						{
							// The object to rebuild is read from the primary project by a second
							// guid, which can differ from the signature guid used above.
							IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, obj.ObjectGuidToLoad);
							ILanguageModelProvider lmProv = metaObject.Object as ILanguageModelProvider;
							if (lmProv != null)
							{
								APEnvironment.LanguageModelMgr.PutLanguageModel(lmProv, false);
							}
						}
					}
				}
			}
			// Reached on every path past the two early returns, so each queued entry is handled at
			// most once.
			ObjectsToCheckAfterLoad.Clear();
		}

		/// <summary>
		/// The deep copy of _networkList does not point the copied networks at this clone, so each
		/// one is re-pointed here.
		/// </summary>
		public override void AfterClone()
		{
			base.AfterClone ();
			foreach(INetwork network in this._networkList)
			{
				SetImplObjOfNetwork(network, this);
			}
		}

		/// <summary>
		/// Restores the back-reference of every loaded network to this instance.
		/// </summary>
		public override void AfterDeserialize()
		{
			base.AfterDeserialize ();
			foreach(INetwork network in this._networkList)
			{
				SetImplObjOfNetwork(network, this);
			}
		}



		/// <summary>
		/// Builds a display text of the form "network / element" for a packed position, for example
		/// for messages. A negative position returns null, and a position whose item is not found
		/// returns "Unknown Position". The item is found by id with NWLSTSnippetCollector, and the
		/// visitor's CurrentNetwork tells which network contains it.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			long lPosition;
			short nOffset;
			string text = string.Empty;
			if(nPosition < 0) return null;
			PositionHelper.SplitPosition(nPosition, out lPosition, out nOffset);
			long lNetworkElementPos, nNetworkPos;
			NWLElementPosition.Split(lPosition, out lNetworkElementPos, out nNetworkPos);

			//interessanter ist welches element
			NWLSTSnippetCollector scollector = new NWLSTSnippetCollector(lNetworkElementPos);
			// The collector records the matching item and also every ST snippet it passes, which
			// is used below to number snippets.
			NWLItemVisitor cv = new NWLItemVisitor(scollector);
			this.Accept(cv);
			if(scollector.Item != null)
			{
				// CurrentNetwork is zero-based, so the first network is shown with number 1
				// through the custom numeric format.
				string networkText = (cv.CurrentNetwork + 1).ToString("Network #####");
				string substr = string.Empty;
				// Operands whose text is the placeholder "???" are shown as RETURN or JUMP
				// according to their flags, and otherwise with the placeholder itself.
				if(scollector.Item is IOperand)
				{
					IOperand operand = (IOperand)scollector.Item;
					if(operand.OperandExpr != "???")
						substr = Strings.NWLOperand + " '" + (scollector.Item as IOperand).OperandExpr + "'";
					else if(operand.Flags.Return)
						substr = Strings.NWLOperand + " 'RETURN'";
					else if(operand.Flags.Jump)
						substr = Strings.NWLOperand + " 'JUMP'";
					else
						substr = Strings.NWLOperand + " '" + (scollector.Item as IOperand).OperandExpr + "'";
				}
				else if(scollector.Item is IBoxTreeOperand)
					substr = Strings.NWLOperand + " '" + ((IBoxTreeOperand)scollector.Item).Operand.OperandExpr + "'";
				else if(scollector.Item is IBoxTreeBox)
				{
					// The function-block check comes first, so a function-block call always shows
					// "instance:type", with an empty instance name when no instance operand
					// exists.
					if(((IBoxTreeBox)scollector.Item).CallType == Operator.Function_Block)
					{
						string inst = string.Empty;
						if(((IBoxTreeBox)scollector.Item).Instance != null)
							inst = ((IBoxTreeBox)scollector.Item).Instance.OperandExpr;

						substr = Strings.NWLFunctionBlock + " '" + inst + ":" + ((IBoxTreeBox)scollector.Item).BoxType + "'";
					}
					else if(Common.OperatorLikeCall((scollector.Item as IBoxTreeBox)) && Common.GetOperator((scollector.Item as IBoxTreeBox)) != null)
						substr = Strings.NWLOperator + " '" + ((IBoxTreeBox)scollector.Item).BoxType + "'";
					else if(((IBoxTreeBox)scollector.Item).CallType == Operator.Function)
						substr = Strings.NWLFunction + " '" + ((IBoxTreeBox)scollector.Item).BoxType + "'";
					else if(((IBoxTreeBox)scollector.Item).CallType == Operator.Program)
						substr = Strings.NWLProgram + " '" + ((IBoxTreeBox)scollector.Item).BoxType + "'";
					else if(((IBoxTreeBox)scollector.Item).CallType == Operator.Action)
						substr = Strings.NWLAction + " '" + ((IBoxTreeBox)scollector.Item).BoxType + "'";
					else if(((IBoxTreeBox)scollector.Item).CallType == Operator.Method)
						substr = Strings.NWLMethod + " '" + ((IBoxTreeBox)scollector.Item).BoxType + "'";
					else if(scollector.Item is IBoxTreeBox8 && ((IBoxTreeBox8)scollector.Item).ProvidesSTSnippet)
					{
						// IndexOf is zero-based, so +1 gives a one-based snippet number; a snippet
						// that was not collected yields 0.
						int index = scollector.STSnippets.IndexOf(((IBoxTreeBox8)scollector.Item).STSnippet) + 1;
						substr = Strings.NWLBox + " '" + ((IBoxTreeBox)scollector.Item).BoxType + " (" + index + ")'";
					}
					else
						substr = Strings.NWLBox + " '" + ((IBoxTreeBox)scollector.Item).BoxType + "'";

					//zum ermitteln von "EN" und "ENO" bei internen boxen
					if(nNetworkPos == NWLElementPosition.EnEnoAssignment)
						substr = Strings.NWLEnEnoAssignment + " " + substr;
				}
				else if(scollector.Item is IBoxTreeAssign)
				{
					// Assignments show the expression of their first output only when that output
					// exists and is not null.
					string outpText = string.Empty;
					if(((IBoxTreeAssign)scollector.Item).Outputs.List.Length > 0 && ((IBoxTreeAssign)scollector.Item).Outputs.List[0] != null)
						outpText = " '" + ((IBoxTreeAssign)scollector.Item).Outputs.List[0].OperandExpr + "'";
					substr = Strings.NWLAssignment + outpText;
				}
				else if(scollector.Item is IBoxTreeDemux)
					substr = Strings.NWLBranch;
				else if(scollector.Item is IILStatement)
					substr = Strings.NWLStatement + " '" + ((IILStatement)scollector.Item).Operator + " " + ((IILStatement)scollector.Item).PreFix + ((IILStatement)scollector.Item).Operand.OperandExpr + ((IILStatement)scollector.Item).PostFix + "'";
				else if(scollector.Item is ISTSnippet)
				{
					// ST snippets show their one-based index and the position text that the
					// snippet itself produces for the same element id.
					int index = scollector.STSnippets.IndexOf(scollector.Item as ISTSnippet) + 1;
					substr = "Execute " + "(" + index + ") '" + ((ISTSnippet)scollector.Item).Snippet.GetPositionText(lNetworkElementPos) + "'";
				}

				
				// A found item always gives a non-empty text here, which skips the fallback below.
				text = networkText + " / " + substr;
				
			}

			if (!string.IsNullOrEmpty(text))
				return text;
			return "Unknown Position";
		}

		/// <summary>
		/// Setting a non-null owner brings every item id into a valid state. The verifier must run
		/// first: if it reports corruption, or ids were never marked valid, every id is newly
		/// assigned from the owner's generator; otherwise the existing ids are handed to the
		/// generator initializer. Box repair and the instance-operand visitor follow, and
		/// _bValidIds is then true. Setting null only drops the reference and leaves the ids as
		/// they are.
		/// </summary>
		public IObject OwnerObject
		{
			get
			{
				return _ownerObject;
			}
			set
			{
				_ownerObject = value;

				if (_ownerObject != null)
				{
					NWLItemIdVerifier idVerifier = new NWLItemIdVerifier();
					this.Accept(new NWLItemVisitor(idVerifier));
					if (idVerifier.Corrupted)
					{
						_bValidIds = false;
					}

					_idGenerator = _ownerObject.UniqueIdGenerator;
					if (_bValidIds == false)
						this.Accept(new NWLItemVisitor(new NWLItemIdSetter(_idGenerator)));
					else
						this.Accept(new NWLItemVisitor(new NWLItemIdGeneratorInitalizer(_idGenerator, this)));

					this.Accept(new NWLItemVisitor(new NWLItemBoxRepair()));
					this.Accept(new NWLInstanceOperandVisitor());
					_bValidIds = true;
				}
			}
		}

		/// <summary>
		/// Serialized flag that stays false until an owner has been set; AppendNetwork,
		/// InsertNetwork and ReplaceNetwork assign ids only while it is true.
		/// </summary>
		[DefaultSerialization("ValidIds")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private bool _bValidIds = false;

		/// <summary>
		/// Taken from the owner in the OwnerObject setter and null before that; AppendNetwork and
		/// the other list methods use it for new ids.
		/// </summary>
		IUniqueIdGenerator _idGenerator = null;
		IObject _ownerObject = null;

		/// <summary>
		/// Cuts a piece of st and reports its real bounds through the ref parameters. With nLength
		/// 0 and bWord it expands to the word around nOffset, and returns null when nOffset is at
		/// or past the end. With nLength 0 and no bWord it returns the whole string with offset 0.
		/// Otherwise the length is clipped to what remains: for "ABC", offset 1 and length 5,
		/// nLength becomes 2 and "BC" is returned.
		/// </summary>
		string GetContentString(string st, ref short nOffset, ref int nLength, bool bWord)
		{
			if(nLength == 0)
			{
				if(bWord)
				{
					if(nOffset < st.Length)
					{
						int nStart = TextUtilities.FindWordStart(st, nOffset, null);
						int nEnd = TextUtilities.FindWordEnd(st, (int)nOffset, null);
						nOffset = (Int16)nStart;
						nLength = nEnd - nStart;
						return st.Substring(nOffset, nLength);
					}
					return null;
				}
				else
				{
					nOffset = 0;
					nLength = st.Length;
					return st;
				}
			}
			else
			{
				nLength = Math.Min(nLength, st.Length - nOffset);
				return st.Substring(nOffset, nLength);
			}
		}

		/// <summary>
		/// Returns the text at a packed position and rewrites nPosition and nLength to the part
		/// actually returned, so a word lookup reports where the word starts. The item is found by
		/// id, then a text source is chosen by item type and sub-position. When nothing matches, an
		/// empty string with length 0 at offset 0 of the element comes back.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			long lPosition;
			short nOffset;

			PositionHelper.SplitPosition(nPosition, out lPosition, out nOffset);

			long lNetworkElementPos = 0, nNetworkPos = 0;
			NWLElementPosition.Split(lPosition, out lNetworkElementPos, out nNetworkPos);

			INetwork network = null;

			NWLItemFinder finder = new NWLItemFinder(lNetworkElementPos);

			NWLItemVisitor visitor = new NWLItemVisitor(finder);
			this.Accept(visitor);

			if(finder.Item != null)
			{
				// CurrentNetwork is the index of the network in which the finder stopped, so it
				// indexes _networkList directly.
				Debug.Assert(visitor.CurrentNetwork < this._networkList.Count);
				network = _networkList[visitor.CurrentNetwork];

				IOperand operand = finder.Item as IOperand;

				if(network != null)
				{
					INetworkWithIL network_il = network as INetworkWithIL;

					// In IL mode a statement offers its operator plus prefix. An operand is found
					// by scanning the IL lines for the one whose operand id equals the element id,
					// and that line's postfix is appended.
					if(network_il != null && network_il.ILActive)
					{
						// il compatibility
						IILStatement statement = finder.Item as IILStatement;

						if(statement != null)
						{
							string text = GetContentString(statement.Operator + statement.PreFix, ref nOffset, ref nLength, bWord);
							nPosition = PositionHelper.CombinePosition(lPosition, nOffset);
							return text;
						}
						if(operand != null)
						{
							for(int i = 0; i < network_il.ILLineCount; i++)
							{
								IILStatement store = network_il.GetILLine(i);
								if(((INWLItem)store.Operand).Id == lNetworkElementPos)
								{
									string text = GetContentString(operand.OperandExpr + store.PostFix, ref nOffset, ref nLength, bWord);
									nPosition = PositionHelper.CombinePosition(lPosition, nOffset);
									return text;
								}
							}
						}
					}
					else
					{
						// In graphical mode the operand expression is used unless the sub-position
						// points at the comment or at an in/out connector; the comment case is
						// handled right after.
						if(operand != null && (nNetworkPos != NWLElementPosition.Comment && nNetworkPos != NWLElementPosition.OperandInConnector && nNetworkPos != NWLElementPosition.OperandOutConnector) &&
							operand.OperandExpr != null)
						{
							string text = GetContentString(operand.OperandExpr, ref nOffset, ref nLength, bWord);
							nPosition = PositionHelper.CombinePosition(lPosition, nOffset);
							return text;
						}
						else if(operand != null && nNetworkPos == NWLElementPosition.Comment)
						{
							string text = GetContentString(operand.Comment, ref nOffset, ref nLength, bWord);
							nPosition = PositionHelper.CombinePosition(lPosition, nOffset);
							return text;
						}
						ISTSnippet stSnippet = finder.Item as ISTSnippet;
						if(stSnippet != null)
						{
							long id;
							short offset;
							// ST snippet positions address text-document lines, so the whole
							// position is split again into a line id and a column instead of using
							// the network split above.
							PositionHelper.SplitPosition(nPosition, out id, out offset);

							Debug.Assert(stSnippet.Snippet.TextDocument != null);
							int mgrIndex = stSnippet.Snippet.TextDocument.FindLineById(id);
							if(mgrIndex < 0)
								return null;

							try
							{
								if(nLength == 0)
								{
									if(bWord)
									{
										string line = stSnippet.Snippet.TextDocument.GetLineText(mgrIndex);
										if(string.IsNullOrEmpty(line) || offset >= line.Length)
											return null;

										int start = TextUtilities.FindWordStart(line, offset, null);
										// The word end is searched from offset + 1, so a caret on
										// the first character of a word still takes in the whole
										// word.
										int end = TextUtilities.FindWordEnd(line, offset + 1, null);
										nPosition = PositionHelper.CombinePosition(id, (short)start);
										nLength = end - start;
										return line.Substring(start, nLength);
									}
									else
									{
										nPosition = PositionHelper.CombinePosition(id, 0);
										nLength = stSnippet.Snippet.TextDocument.GetLineLength(mgrIndex);
										return stSnippet.Snippet.TextDocument.GetLineText(mgrIndex);
									}
								}
								else
								{
									// A positive length reads forward from the column; a negative
									// length reads |nLength| characters ending at it. For column
									// 10 and nLength -3, GetText(lineStart + 7, 3) is used.
									if(nLength > 0)
										return stSnippet.Snippet.TextDocument.GetText(stSnippet.Snippet.TextDocument.GetLineStartOffset(mgrIndex) + offset, nLength);
									return stSnippet.Snippet.TextDocument.GetText(stSnippet.Snippet.TextDocument.GetLineStartOffset(mgrIndex) + offset + nLength, -nLength);
								}
							}
							catch
							{
								// Any failure while reading the document yields null instead of an
								// exception.
								return null;
							}
						}
						// Boxes offer their type name, for example for rename or find at that
						// spot.
						IBoxTreeBox boxTreeBox = finder.Item as IBoxTreeBox;
						if(boxTreeBox != null)
						{
							string text = GetContentString(boxTreeBox.BoxType, ref nOffset, ref nLength, bWord);
							nPosition = PositionHelper.CombinePosition(lPosition, nOffset);
							return text;
						}
						// A network item offers its title, comment or label depending on the
						// sub-position; other sub-positions fall through.
						INetwork netw = finder.Item as INetwork;
						if(netw != null && nNetworkPos == NWLElementPosition.NetworkTitle)
						{
							string text = GetContentString(netw.Title, ref nOffset, ref nLength, bWord);
							nPosition = PositionHelper.CombinePosition(lPosition, nOffset);
							return text;
						}
						else if(netw != null && nNetworkPos == NWLElementPosition.Comment)
						{
							string text = GetContentString(netw.Comment, ref nOffset, ref nLength, bWord);
							nPosition = PositionHelper.CombinePosition(lPosition, nOffset);
							return text;
						}
						else if(netw != null && nNetworkPos == NWLElementPosition.NetworkLabel)
						{
							string text = GetContentString(netw.Label, ref nOffset, ref nLength, bWord);
							nPosition = PositionHelper.CombinePosition(lPosition, nOffset);
							return text;
						}
						// Box-tree operands offer the expression of the operand they wrap.
						IBoxTreeOperand boxTreeOperand = finder.Item as IBoxTreeOperand;
						if(boxTreeOperand != null)
						{
							string text = GetContentString(boxTreeOperand.Operand.OperandExpr, ref nOffset, ref nLength, bWord);
							nPosition = PositionHelper.CombinePosition(lPosition, nOffset);
							return text;
						}

					}
				}
			}

			// Fallback for items that are not found or not matched: nothing is selected, and the
			// position is reset to offset 0 of the element.
			nLength = 0;
			nOffset = 0;
			nPosition = PositionHelper.CombinePosition(lPosition, nOffset);
			return "";
		}

		/// <summary>
		/// Builds a VAR ... END_VAR block of hidden __LAZY variables for every network that is not
		/// commented out, or returns null when nothing is written. In graphical networks the
		/// split-point operands are declared once each, compared case-insensitively, with "_" and
		/// the action name appended inside an action. For operand x in action A this gives
		/// "{attribute 'action' := 'A'}" and then "{attribute 'hide'} x_A: __LAZY;". IL networks
		/// declare the variables from NWLImplicitVariablesGenerator.
		/// </summary>
		public string GetDeclarationSnippet()
		{
			LStringBuilder declaration = new LStringBuilder();
			LList<string> operands = new LList<string>();
			bool bEmptyVar = true;
			string actionName = this.ActionName;
			for(int nNetwork = 0; nNetwork < _networkList.Count; nNetwork++)
			{
				INetwork network = _networkList[nNetwork];
				if(!network.OutCommented)
				{
					INetworkWithIL ip = network as INetworkWithIL;
					if(ip != null)
					{
						if(!ip.ILActive)
						{
							for(int i = 0; i < network.NetworkItemCount; i++)
							{
								// GetSplitPoint and GetTree are both asked for every item index,
								// since an item can contribute a split-point operand, a box tree,
								// or neither.
								IOperand operand = network.GetSplitPoint(i);
								if(operand != null)
								{
									bool bFound = false;
									for(int k = 0; k < operands.Count; k++)
									{
										if(operands[k].ToUpperInvariant() == operand.OperandExpr.ToUpperInvariant())
										{
											bFound = true;
											break;
										}
									}
									if(bFound == false)
									{
										//from getdeclarationsnipped ST impl object
										if(bEmptyVar)
											declaration.Append("VAR\r\n\t{implicit on}\r\n");
										if(actionName != null)
											declaration.AppendFormat("\t{{attribute 'action' := '{0}'}}\r\n", actionName);
										declaration.Append("\t{attribute 'hide'} ");
										declaration.Append(operand.OperandExpr);
										if(actionName != null)
										{
											declaration.Append("_");
											declaration.Append(actionName);
										}
										declaration.Append(": __LAZY;\r\n");

										operands.Add(operand.OperandExpr);
										bEmptyVar = false;
									}
								}

								// The declaration provider writes straight into declaration and
								// may update bEmptyVar through ref, which is why the header check
								// below still works after it.
								IBoxTree boxTree = network.GetTree(i);
								if(boxTree != null)
								{
									NWLImplicitVariablesGenerator implVars = new NWLImplicitVariablesGenerator(boxTree, this);
									NWLLanguageImplicitDeclarationProvider nwlImplicitVarProvider = new NWLLanguageImplicitDeclarationProvider(declaration, boxTree, OwnerObject, ref bEmptyVar);

									// Remembered so that SignatureAttributes later adds the
									// instancevar attribute.
									if (nwlImplicitVarProvider.AttributeInstanceVarDeclared)
									{ 
										this._bInstanceVarAttributeDeclared = true;
									}
									foreach (ImplicitVariable iV in implVars.Vars.List)
									{
										if (bEmptyVar)
										{
											declaration.Append("VAR\r\n\t{implicit on}\r\n");
											bEmptyVar = false;
										}
										
											declaration.Append("\t{attribute 'hide'} ");
											declaration.Append(iV.Name); 
											declaration.Append(": __LAZY;\r\n");
									}
								}
							}
						}
						else
						{
							// For an IL network the VAR header is written before the loop, even
							// when it yields no variables.
							NWLImplicitVariablesGenerator implVars = new NWLImplicitVariablesGenerator(ip, this);
							if (bEmptyVar)
							{
								declaration.Append("VAR\r\n\t{implicit on}\r\n");
								bEmptyVar = false;
							}
							foreach (ImplicitVariable iV in implVars.Vars.List)
							{
								declaration.Append("\t{attribute 'hide'} ");
								declaration.Append(iV.Name);
								declaration.Append(": __LAZY;\r\n");
							}
						}
					}
				}
			}
			// If providers wrote text while bEmptyVar stayed true, the header is put in front so
			// that the block is still well formed.
			if(bEmptyVar && declaration.Length > 0)
			{
				declaration.Insert(0, "VAR\r\n\t{implicit on}\r\n");
				bEmptyVar = false;
			}

			// Closes the block only when a header was written, so implicit mode is switched back
			// off exactly once.
			if(!bEmptyVar)
				declaration.Append("\t{implicit off}\r\nEND_VAR");

			// Null rather than an empty string tells callers that no declaration is needed.
			if(declaration.Length == 0)
				return null;
			
			return declaration.ToString();
		}

		public string GetImplementationSnippet()
		{
			LStringBuilder implementation = new LStringBuilder();

			bool bFirstInconsistency = true;
			for(int i = 0; i < this._networkList.Count; i++)
			{
				INetwork nw = this._networkList[i];
				if(!nw.OutCommented)
				{
					LStringBuilder comment = new LStringBuilder();
					if(nw.Label != null && nw.Label != "")
					{
						// The scanner checks whether the label starts with an identifier followed
						// by a colon, and that decides whether a colon is written after the label
						// text.
						IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(nw.Label, false, false, false, false);
						implementation.Append(nw.Label);
						IToken token;
						if(scanner.GetNext(out token) == TokenType.Identifier)
						{
							if(scanner.GetNext(out token) == TokenType.Colon)
								implementation.Append(":");
						}
						implementation.Append("\r\n");
					}
					//begin nwl_il
					INetworkWithIL nw_il = nw as INetworkWithIL;
					if(nw_il != null && nw_il.ILActive == false)
					{
						for(int j = 0; j < nw.NetworkItemCount; j++)
						{
							IBoxTree boxTree = nw.GetTree(j);
							if(boxTree != null)
							{
								NWLLanguageSnippetProvider nwlLanguageSnippetProvider = new NWLLanguageSnippetProvider(comment, boxTree, null, -1, this, false, true, true, true, false, false);
								// _bInconsistent is only ever OR-ed, so once set it stays set for
								// this instance, and IsConsistent stays false.
								_bInconsistent |= nwlLanguageSnippetProvider.Inconsistent;
								if(_bInconsistent && bFirstInconsistency)
								{
									bFirstInconsistency = false;
									implementation.Append("{p " + ((INWLItem)nw).Id.ToString() + "}");
									implementation.Append("{ error '" + string.Format(Strings.NWLErrInconsistencyDetected, Strings.RepairCommand_Name) + "'};\r\n");
								}
							}
						}
					}
					else
					{
						(nw_il as Network).GetImplementationSnippetFromIL(comment, true, true);
					}
					//end nwl_il
					implementation.Append("{nobp}");
					// The {nobp}{p id}{bp} sequence ties the network's generated code to its id
					// for positions and breakpoints.
					implementation.Append("{p ");
					implementation.Append(((INWLItem)nw).Id);
					implementation.Append("}");
					implementation.Append("{bp}");
					implementation.Append(comment);
				}
			}

			// The same guard as in GetStructuredImplementationSnippet, so the warning appears once
			// whichever generator runs first.
			if (NWLSystemInterface.CriticalWarning && !NWLSystemInterface.AlreadySeen && !NWLSystemInterface.CompilerVersionChangeover)
				ShowCriticalSemanticsChangeMessage();

			return implementation.ToString();
			
		}

		public string NWLComment
		{
			get
			{
				return _stNWLComment;
			}
			set
			{
				_stNWLComment = value;
			}
		}

		public string DefaultViewMode
		{
			get
			{
				return _stDefaultViewMode;
			}
			set
			{
				_stDefaultViewMode = value;
			}
		}

		/// <summary>
		/// Returns a copy, so changing the array does not change the list; use the methods below
		/// for that.
		/// </summary>
		public INetwork[] NetworkList
		{
			get
			{
				return _networkList.ToArray();
			}
		}

		/// <summary>
		/// Out-of-range indexes return null instead of throwing.
		/// </summary>
		public INetwork GetNetwork(int i)
		{
			if(i >= _networkList.Count ||i < 0) return null;
			return _networkList[i];
		}

		/// <summary>
		/// Adds a network at the end. While ids are valid, it first gives all of the network's
		/// items new ids and renumbers its branch variables, then sets the back-reference and
		/// raises Changed with the new index, Count - 1.
		/// </summary>
		public void AppendNetwork(INetwork inw)
		{
			if (_bValidIds)
			{
				((INetwork4)inw).Accept(new NWLItemVisitor(new NWLItemIdAdder(this._idGenerator)));
				this.UpdateBranchVarIds(inw);
			}
			this._networkList.Add(inw);
			SetImplObjOfNetwork(inw, this);
			OnChanged(new NetworkEventArgs2(null, ((INWLItem)inw).Id, this._networkList.Count - 1, NetworkOperation.Insert));
		}

		/// <summary>
		/// Same steps as AppendNetwork, but at index i; Changed reports that index.
		/// </summary>
		public void InsertNetwork(int i, INetwork inw)
		{
			if (_bValidIds)
			{
				((INetwork4)inw).Accept(new NWLItemVisitor(new NWLItemIdAdder(this._idGenerator)));
				this.UpdateBranchVarIds(inw);
			}
			_networkList.Insert(i, inw);
			SetImplObjOfNetwork(inw, this);
			OnChanged(new NetworkEventArgs2(null, ((INWLItem)inw).Id, i, NetworkOperation.Insert));
		}        
        

		/// <summary>
		/// Ids and branch variables are updated before the identity check, so putting back the same
		/// network still renumbers it. The old network's back-reference is cleared only when a
		/// different network replaces it, and Changed is raised in either case.
		/// </summary>
		public void ReplaceNetwork(int i, INetwork inw)
		{
			if (_bValidIds)
			{
				((INetwork4)inw).Accept(new NWLItemVisitor(new NWLItemIdAdder(this._idGenerator)));
				this.UpdateBranchVarIds(inw);
			}

			INetwork networkOld = GetNetwork(i);
			if (inw != networkOld)
			{
				SetImplObjOfNetwork(_networkList[i], null);
				_networkList[i] = inw;
				SetImplObjOfNetwork(inw, this);
			}
			OnChanged(new NetworkEventArgs2(null, ((INWLItem)inw).Id, i, NetworkOperation.Replace));
		}

		/// <summary>
		/// The id is read before removal because the event needs it afterwards; the removed
		/// network's back-reference is cleared.
		/// </summary>
		public void RemoveNetwork(int i)
		{
			long id = ((INWLItem)_networkList[i]).Id;
			SetImplObjOfNetwork(_networkList[i], null);
			_networkList.RemoveAt(i);
			OnChanged(new NetworkEventArgs2(null, id, i, NetworkOperation.Delete));
		}

		/// <summary>
		/// Visits the whole object to find the next free branch counter, stores it in
		/// _nBranchCounter and returns it.
		/// </summary>
		public int GetNextBranchCounter()
		{
			NWLItemNextBranchFinder finder = new NWLItemNextBranchFinder();
			Accept(new NWLItemVisitor(finder));
			this._nBranchCounter = finder.NextBranchCounter;
			return finder.NextBranchCounter;
		}

		public event NetworkEventHandler Changed;

		/// <summary>
		/// Raised by every list change with this object as sender.
		/// </summary>
		internal virtual void OnChanged(NetworkEventArgs2 e)
		{
			if (this.Changed != null)
				this.Changed(this, e);
		}

		public int IndexOf(INetwork inw)
		{
			return this._networkList.IndexOf(inw);
		}

		/// <summary>
		/// Gives the branches of a network fresh variable ids. In graphical mode the references are
		/// grouped by key from every box tree; each group then gets one id, counting up from
		/// GetNextBranchCounter. With counter 4 and two groups, the first group's demuxes get 4 and
		/// the second group's get 5. The counter is taken before the network joins the list in
		/// AppendNetwork and InsertNetwork, so it reflects only the existing networks.
		/// </summary>
		void UpdateBranchVarIds(INetwork inw)
		{
			LDictionary<int, LList<long>> dict = new LDictionary<int, LList<long>>();
			INetworkWithIL nw_il = inw as INetworkWithIL;
			if (nw_il == null || nw_il.ILActive == false)
			{
				for (int i = 0; i < inw.NetworkItemCount; i++)
				{
					IBoxTree boxTree = inw.GetTree(i);
					if (boxTree != null)
						boxTree.Visit(new NWLBranchReferenceFinder(dict));
				}
			}
			int nNewVarId = GetNextBranchCounter();
			foreach (KeyValuePair<int, LList<long>> entry in dict)
			{
				foreach (long id in entry.Value)
				{
					object oX = id;
					(inw.GetItemById((long)oX) as IBoxTreeDemux).VarId = nNewVarId;
				}
				nNewVarId++;
			}
		}

		/// <summary>
		/// The owner's name when the owner is an action object, otherwise null; it suffixes the
		/// split-point variable names in declarations.
		/// </summary>
		internal string ActionName
		{
			get
			{
				if (_ownerObject != null && typeof(ActionObject.IActionObject).IsAssignableFrom(_ownerObject.GetType()))
					return _ownerObject.MetaObject.Name;
				return null;
			}
		}

		/// <summary>
		/// Adds the instancevar attribute once a declaration method has recorded it, otherwise an
		/// empty string.
		/// </summary>
		public string SignatureAttributes
		{
			get
			{
				string st = string.Empty;
				if (_bInstanceVarAttributeDeclared)
				{
					st += "{attribute 'instancevar'}";
				}

				return st;
			}
		}

		bool _bInconsistent = false;
		public bool IsConsistent
		{
			get
			{
				return !_bInconsistent;
			}
		}

		/// <summary>
		/// Set by both declaration generators and never reset in this class.
		/// </summary>
		bool _bInstanceVarAttributeDeclared = false;

		#region INWLItem Members

		/// <summary>
		/// The visitor receives this object and walks the networks from there.
		/// </summary>
		public void Accept(INWLItemVisitor visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// Structured form of GetDeclarationSnippet. Builders that do not implement
		/// ILanguageModelBuilder5 get null. kind and name are always None and empty.
		/// </summary>
		public ISequenceStatement GetStructuredDeclarationSnippet(ILanguageModelBuilder3 builder, out Operator kind, out string name)
		{
			if (builder == null)
				throw new ArgumentNullException("builder");
			//use same code as ST_ImplementationObject.GetSequenceStatementDeclaration

			kind = Operator.None;
			name = string.Empty;

			if (builder == null)
				throw new ArgumentNullException("builder");

			ILanguageModelBuilder5 l5 = builder as ILanguageModelBuilder5;
			if (l5 == null)
				return null;	// not supported

			NWLStructuredDeclarationSnippetProvider provider = new NWLStructuredDeclarationSnippetProvider(l5, _ownerObject, SnippetParams.None);
			Accept(provider);
			if (provider.AttributeInstanceVarDeclared)
			{
				this._bInstanceVarAttributeDeclared = true;
			}
			return provider.Result;
		}

		/// <summary>
		/// Shows the semantics-change warning with the compiler version and the project version, or
		/// "&lt;???&gt;" when no version is known for the owner's project. AlreadySeen is set
		/// before the prompt, so a later check skips the message.
		/// </summary>
		private void ShowCriticalSemanticsChangeMessage()
		{
			Version version = null;
			string projectVersion = "<???>";
			if(_ownerObject != null)
			{
				int handle = _ownerObject.MetaObject.ProjectHandle;
				if (NWLSystemInterface.ProjectVersions.TryGetValue(handle, out version))
					projectVersion = version.ToString();
			}
			string compiler = APEnvironment.CompilerVersionMgr.CompilerVersionToUse().ToString();
			string message = string.Format( Strings.NWLWarnSemanticsChange, compiler, projectVersion);

			NWLSystemInterface.AlreadySeen = true;
			Common.ShowPrompt(message, PromptChoice.OK, PromptResult.OK, "NWLWarnSemanticsChange");
		}

		/// <summary>
		/// Structured form of GetImplementationSnippet; it needs ILanguageModelBuilder5, otherwise
		/// null, and shows the same one-time warning.
		/// </summary>
		public ISequenceStatement GetStructuredImplementationSnippet(ILanguageModelBuilder3 builder)
		{
			if (builder == null)
				throw new ArgumentNullException("builder");

			ILanguageModelBuilder5 l5 = builder as ILanguageModelBuilder5;
			if (l5 == null)
				return null;	// not supported

			NWLStructuredImplementationSnippetProvider provider = new NWLStructuredImplementationSnippetProvider(l5, _ownerObject, SnippetParams.None);
			Accept(provider);
			if (NWLSystemInterface.CriticalWarning && !NWLSystemInterface.AlreadySeen && !NWLSystemInterface.CompilerVersionChangeover)
				ShowCriticalSemanticsChangeMessage();

			return provider.Result;
		}

		/// <summary>
		/// Returns the searchable texts of the network whose id equals the element part of the
		/// position; that part is compared directly, without the NWLElementPosition split. An empty
		/// array is returned when no network matches.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			//siehe NWLObject.GetPositionText
			long lPosition;
			short nOffset;

			PositionHelper.SplitPosition(nPosition, out lPosition, out nOffset);

			LList<SearchableTextBlock> stbo = new LList<SearchableTextBlock>();
			foreach (INetwork nw in this._networkList)
			{
				if (((INWLItem)nw).Id == lPosition)
				{
					NWLTextItemCollector tic = new NWLTextItemCollector();
					(nw as INetwork4).Accept(new NWLItemVisitor(tic));
					return tic.Result;
				}
			}
			return stbo.ToArray();
		}

		/// <summary>
		/// For each network it adds a marker block with the network id, offset 0 and null text,
		/// followed by that network's collected text blocks, so results can be traced back to a
		/// network.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			LList<SearchableTextBlock> stbo = new LList<SearchableTextBlock>();
			foreach (INetwork nw in this._networkList)
			{
				INetwork4 nw2 = nw as INetwork4;
				NWLTextItemCollector tic = new NWLTextItemCollector();
				nw2.Accept(new NWLItemVisitor(tic));

				stbo.Add(new SearchableTextBlock() { PositionIds = new long[] { ((INWLItem)nw).Id }, PositionOffsets = new int[] { 0 }, Text = null });
				stbo.AddRange(tic.Result);
			}
			return stbo.ToArray();
		}

		/// <summary>
		/// Replaces nLength characters at the position's offset with stReplacement, in the text
		/// chosen by item type and sub-position as in GetContentString. The edit removes and then
		/// inserts: "abcdef" with offset 2, length 3 and "X" becomes "abXf". An operand whose
		/// expression is null at the Text sub-position falls through to the checks that follow.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			//siehe NWLObject.GetPositionText
			long lPosition;
			short nOffset;
			PositionHelper.SplitPosition(nPosition, out lPosition, out nOffset);

			long lNetworkElementPos, nNetworkPos;
			NWLElementPosition.Split(lPosition, out lNetworkElementPos, out nNetworkPos);

			//interessanter ist welches element
			NWLItemFinder finder = new NWLItemFinder(lNetworkElementPos);
			this.Accept(new NWLItemVisitor(finder));
			IOperand operand = finder.Item as IOperand;
			if(operand != null && nNetworkPos == NWLElementPosition.Text)
			{
				if(operand.OperandExpr != null)
				{
					string operandExpr = operand.OperandExpr;
					operandExpr = operandExpr.Remove(nOffset, nLength);
					operand.OperandExpr = operandExpr.Insert(nOffset, stReplacement);
					return;
				}
			}
			else if(operand != null && nNetworkPos == NWLElementPosition.Comment)
			{
				string commentText = operand.Comment;
				commentText = commentText.Remove(nOffset, nLength);
				operand.Comment = commentText.Insert(nOffset, stReplacement);
				return;
			}
			IBoxTreeBox treeBox = finder.Item as IBoxTreeBox;
			if(treeBox != null)
			{
				string boxType = treeBox.BoxType;
				boxType = boxType.Remove(nOffset, nLength);
				treeBox.BoxType = boxType.Insert(nOffset, stReplacement);
				return;
			}
			// il compatibility
			IILStatement stmnt = finder.Item as IILStatement;
			if(stmnt != null)
			{
				string operatorText = stmnt.Operator;
				operatorText = operatorText.Remove(nOffset, nLength);
				stmnt.Operator = operatorText.Insert(nOffset, stReplacement);
				return;
			}

			INetwork netw = finder.Item as INetwork;
			if(netw != null)
			{
				if(nNetworkPos == NWLElementPosition.NetworkTitle)
				{
					string title = netw.Title;
					title = title.Remove(nOffset, nLength);
					netw.Title = title.Insert(nOffset, stReplacement);
					return;
				}
				else if(nNetworkPos == NWLElementPosition.Comment)
				{
					string commentText = netw.Comment;
					commentText = commentText.Remove(nOffset, nLength);
					netw.Comment = commentText.Insert(nOffset, stReplacement);
					return;
				}
				else if(nNetworkPos == NWLElementPosition.NetworkLabel)
				{
					string label = netw.Label;
					label = label.Remove(nOffset, nLength);
					netw.Label = label.Insert(nOffset, stReplacement);
					return;
				}
			}

			ISTSnippet stSnippet = finder.Item as ISTSnippet;
			if(stSnippet != null)
			{
				long id;
				short offset;
				// As in GetContentString, an ST snippet position is split again into a document
				// line id and a column; an unknown line leaves the text unchanged.
				PositionHelper.SplitPosition(nPosition, out id, out offset);
				int mgrIndex = stSnippet.Snippet.TextDocument.FindLineById(id);
				if(mgrIndex >= 0)
				{
					int textPos = stSnippet.Snippet.TextDocument.GetLineStartOffset(mgrIndex) + offset;
					stSnippet.Snippet.TextDocument.Remove(textPos, nLength);
					stSnippet.Snippet.TextDocument.Insert(textPos, stReplacement);
				}
			}
		}

		/// <summary>
		/// IsAssignableFrom also accepts derived operation types of rename, add, remove and reorder
		/// variable.
		/// </summary>
		public bool Supports(Type operation)
		{
			if (typeof (IRefactoringRenameOperation).IsAssignableFrom(operation) || typeof (IRefactoringAddVariableOperation).IsAssignableFrom(operation) || typeof (IRefactoringRemoveVariableOperation).IsAssignableFrom(operation) || typeof (IRefactoringReorderVariablesOperation).IsAssignableFrom(operation))
				return true;
			return false;
		}

		#endregion

		#region ISupportLocalization implementation

		/// <summary>
		/// Collects localizable texts from the network items, checking positions against the
		/// owner's object guid, and then from the text document of every ST snippet. It is empty
		/// when no localization manager exists; otherwise it needs OwnerObject and its MetaObject
		/// to be set.
		/// </summary>
		public IList<ILocalizableText> GetLocalizableTexts(LocalizationEventArgs args)
		{
			LList<ILocalizableText> result = new LList<ILocalizableText>();
			if (APEnvironment.LocalizationManagerOrNull != null)
			{
				NWLTranslationVisitor visitorTT = new NWLTranslationVisitor(args);
				this.Accept(visitorTT);
				ILocalizableText _lzText = null;
				foreach (System.Tuple<string, int> attr in visitorTT.Result)
				{
					_lzText = Common.TranslationHelper.CreateText(attr.Item1);
					Common.TranslationHelper.AddToResultWithPositionCheck(args, this.OwnerObject.MetaObject.ObjectGuid, _lzText, attr.Item2, result);
				}

				// -1 is passed as the id to look for; only the collected STSnippets list is used
				// here.
				NWLSTSnippetCollector collector = new NWLSTSnippetCollector(-1);
				NWLItemVisitor visitor = new NWLItemVisitor(collector);
				Accept(visitor);

				foreach (ISTSnippet snipp in collector.STSnippets)
				{
					result.AddRange(APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsFromTextDocument(args, this.OwnerObject.MetaObject.ObjectGuid, snipp.Snippet.TextDocument));
				}
			}

			return result;
		}

		#endregion

		#region IEditorSupportsUpdatePins implementation

		/// <summary>
		/// Saves the transient line infos of every network object embedded in the objects the cross
		/// references name, before their variables change.
		/// </summary>
		private static void OnRefactoringPerforming(object sender, RefactoringExecutionEventArgs e)
		{
			// PouEditorPane.UpdatePouPins could be called several times if more than one variable is changed
            // so preparing the refactoring should be done only once before the first variable is changed
            if (!_refactoringPrepared)
			{
                _refactoringPrepared = true;
			    _refactoringFinished = false;
				var nwlObjects = GetNWLObjectFromCrossRefs(e.CrossReferences);
				foreach (NWLImplementationObject nwlObject in nwlObjects)
				{
					nwlObject.SaveTransientLineInfos();
				}
			}
		}

		private static void OnRefactoringCommitted(object sender, RefactoringCommittedEventArgs e)
		{
            RefactoringDone(e.CrossReferences);
		}

		private static void OnRefactoringAborted(object sender, RefactoringAbortedEventArgs e)
		{
			RefactoringDone(e.CrossReferences);
		}

		/// <summary>
		/// Shared end of commit and abort: it re-arms preparation and clears the line infos of the
		/// affected objects once.
		/// </summary>
		private static void RefactoringDone(ICrossRefCollection crossRefs)
		{
            _refactoringPrepared = false;
		    if (!_refactoringFinished)
		    {
		        _refactoringFinished = true;
		        var nwlObjects = GetNWLObjectFromCrossRefs(crossRefs);
		        foreach (NWLImplementationObject nwlObject in nwlObjects)
		        {
		            nwlObject.ClearTransientLineInfos();
		        }
		    }
		}

		/// <summary>
		/// Enumerates all NWLImplementationObjects referenced by the passed cross references
		/// </summary>
		/// <param name="crossRefs"></param>
		/// <returns></returns>
		private static IEnumerable<NWLImplementationObject> GetNWLObjectFromCrossRefs(ICrossRefCollection crossRefs)
		{
			// A HashSet removes duplicates when several cross references point to the same object.
			var result = new HashSet<NWLImplementationObject>();
			if (crossRefs == null || crossRefs.Count == 0)
				return result;
			foreach (ICrossReferenceNode node in crossRefs)
			{
				// Only objects embedded in the referenced objects are checked; the referenced
				// object itself is not.
				var embeddedObjects = node.MetaObject.Object.EmbeddedObjects;
				if (embeddedObjects == null || embeddedObjects.Length == 0)
					continue;
				var nwlObjects = embeddedObjects.OfType<NWLImplementationObject>();
				result.AddRange(nwlObjects);
			}

			return result;
		}

        /// <summary>
        /// Loads the line info for the given snippet as transient line infos into the mark manager of the document.
        /// The method uses the private method InvokeTextDocumentMethod using reflection.
        /// It is done 
        /// 1. to preserve type safety (the method is not part of an interface)  
        /// 2. to avoid a reference to PlugIn PLUGIN_TextDocument which handles the MarkManager object.
        /// </summary>
        public void LoadTransientLineInfo(ITextDocument textDocument, Int64 snippetId)
        {
            InvokeTextDocumentMethod(textDocument, snippetId, "LoadTransientLineInfo");
        }

        /// <summary>
        /// Saves the line info for the given id into the transient line infos of the mark manager of the document.
        /// The method uses the private method InvokeTextDocumentMethod using reflection.
        /// It is done 
        /// 1. to preserve type safety (the method is not part of an interface)  
        /// 2. to avoid a reference to PlugIn PLUGIN_TextDocument which handles the MarkManager object.
        /// </summary>
        public void SaveTransientLineInfo(ITextDocument textDocument, Int64 snippetId)
        {
            InvokeTextDocumentMethod(textDocument, snippetId, "SaveTransientLineInfo");
        }

        /// <summary>
        /// Clears the transient line infos for the given snippet from the mark manager of the document.
        /// The method uses the private method InvokeTextDocumentMethod using reflection.
        /// It is done 
        /// 1. to preserve type safety (the method is not part of an interface)  
        /// 2. to avoid a reference to PlugIn PLUGIN_TextDocument which handles the MarkManager object.
        /// </summary>
        public void ClearTransientLineInfo(ITextDocument textDocument, Int64 snippetId)
		{
			InvokeTextDocumentMethod(textDocument, snippetId, "ClearTransientLineInfo");	
		}

		/// <summary>
		/// Used before refactoring to save the line infos of all ST snippets of this object
		/// as transient line infos of their documents.
		/// </summary>
		public void SaveTransientLineInfos()
		{
			// Every ST snippet is collected; snippets without a document or with id -1 are skipped
			// in the loop.
			NWLSTSnippetCollector collector = new NWLSTSnippetCollector(-1);
			NWLItemVisitor visitor = new NWLItemVisitor(collector);
			this.Accept(visitor);

			foreach (ISTSnippet snippet in collector.STSnippets)
			{
				var textDocument = snippet.Snippet != null ? snippet.Snippet.TextDocument : null;
				if (textDocument != null && ((INWLItem)snippet).Id != -1)
					SaveTransientLineInfo(textDocument, ((INWLItem)snippet).Id);
			}
		}

		public void ClearTransientLineInfos()
		{
			// Counterpart of SaveTransientLineInfos with the same skipping rules.
			NWLSTSnippetCollector collector = new NWLSTSnippetCollector(-1);
			NWLItemVisitor visitor = new NWLItemVisitor(collector);
			this.Accept(visitor);

			foreach (ISTSnippet snippet in collector.STSnippets)
			{
				var textDocument = snippet.Snippet != null ? snippet.Snippet.TextDocument : null;
				if (textDocument != null && ((INWLItem)snippet).Id != -1)
					ClearTransientLineInfo(textDocument, ((INWLItem)snippet).Id);
			}
		}

		/// <summary>
		/// Calls a public method of the document by name with the primary project handle, the
		/// owner's object guid and the snippet id. It does nothing without an owner, a meta object,
		/// a non-empty guid or a primary project. Documents that do not implement ITextDocument4 by
		/// name are skipped, a missing method is skipped, and any exception is swallowed.
		/// </summary>
		private void InvokeTextDocumentMethod(ITextDocument textDocument, Int64 snippetId, string methodName)
		{
			if (OwnerObject == null || OwnerObject.MetaObject == null || 
                OwnerObject.MetaObject.ObjectGuid == Guid.Empty || APEnvironment.Engine.Projects.PrimaryProject == null)
				return;

			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			try
			{
                // The interface is checked by its full name string, so no compile-time reference
                // to it is needed.
                if (ReflectionHelper.CheckImplementsInterface(textDocument.GetType(), "PELTELOR.ElreVia.TextDocument.ITextDocument4"))
                {
                    var method = textDocument.GetType().GetMethod(methodName);
                    method?.Invoke(textDocument, new object[] { projectHandle, OwnerObject.MetaObject.ObjectGuid, snippetId });
                }
			}
			catch {}
		}


		#endregion
	}
}
