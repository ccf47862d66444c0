// Suppress StyleCop warnings for missing XML comments.
#pragma warning disable 1591

using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.Refactoring {

	/// <summary>
	/// Refactoring for visualization blocks themselves instead of their instances
	/// </summary>
	[TypeGuid("{F0DC5DC9-2305-4D82-9EFB-1D1A4A26936E}")]
	public class VisualObjectGenericRefactoringSupport: AbstractRefactoringSupport, ISupportExternalRefactoring {
		/// <summary>
		/// Test whether an external perform method is supported.
		/// </summary>
		/// <param name="operation">The operation, e.g. typeof(IRefactoringAddVariableOperation).</param>
		/// <param name="objectType">The type of the object to query.</param>
		/// <param name="embeddedObjectTypes">An array of embedded object types.</param>
		/// <returns>True if this refactoring supports given parameter.</returns>
		public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes) {
			if(typeof(VisualObject).IsAssignableFrom(objectType)) {
				if(null == embeddedObjectTypes || embeddedObjectTypes.Length == 0) {
					return typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation) || typeof(IRefactoringAddVariableOperation).IsAssignableFrom(operation) || 
						typeof(IRefactoringReorderVariablesOperation).IsAssignableFrom(operation);
				}
			}
			return false;
		}

		/// <summary>
		/// Performs a refactoring for visualization blocks themselves instead of their instances
		/// </summary>
		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo,
			// Specifies all text positions with constants and variables which are affected by the refactoring.
			ICrossRefCollection crossReferences) {
			Debug.Assert(APEnvironment.RefactoringServiceOrNull != null, "APEnvironment.RefactoringServiceOrNull != null");
			bool bResult = false;

			// Works as a set of combined position ids that have already been rewritten (the values
			// are always null). A position that shows up again, in another group or under another
			// node, is skipped once it has been handled.
			Dictionary<long, object> htProcessedSourcePositions = new Dictionary<long, object>();

			// Splits the references into groups by position id. Each group is walked on its own,
			// and a null group is skipped.
			IDictionary<long, ICrossRefCollection> htSources = crossReferences.SplitByPositionId();
			// This is a direct cast, so a mo.Object that is not a VisualObject throws here.
			// Supports claims only VisualObject types, so accepted calls pass this check.
			VisualObject visualObject = (VisualObject)mo.Object;

			// The extended helper is needed both to build single-node collections and to rewrite
			// text snippets. If the service's helper does not implement IRefactoringHelper3,
			// nothing is touched and false is returned.
			IRefactoringHelper3 rh3 = APEnvironment.RefactoringServiceOrNull.Helper as IRefactoringHelper3;
			if(rh3 != null) {
				foreach(ICrossRefCollection ccl in htSources.Values) {
					if(ccl == null) {
						continue;
					}

					foreach(ICrossReferenceNode node in ccl) {
						// The operation is checked again for each node because a group may carry
						// other operations. Only the three kinds claimed in Supports are handled
						// here.
						if(ccl[node] is IRefactoringRemoveVariableOperation || ccl[node] is IRefactoringAddVariableOperation || ccl[node] is IRefactoringReorderVariablesOperation) {
							// Wraps just this node with its own operation, so each handler below
							// rewrites only this one position rather than every reference in the
							// group.
							ICrossRefCollection singleNodeCollection = rh3.CreateCrossRefCollection(new ICrossReferenceNode[] { node }, ccl[node]);
							
							// Position and offset are merged into one key. The key is recorded
							// only after a handler reports success, so if a handler fails, a later
							// node with the same key may still try.
							long lPositionId = PositionHelper.CombinePosition(node.Position, node.PositionOffset);
							if(!htProcessedSourcePositions.ContainsKey(lPositionId)) {
								bool bHandled = false;
								// Decodes the raw position into an element number and the flags
								// that choose a branch: type node, element-specific, configured
								// input or hotkey.
								VisualSourcePosition position = new VisualSourcePosition(node.Position);
								short sVisuElementNr = position.ElementNumber;
								bool bElementIdOfSubElement = false;
								// A negative element number or an empty element list means the
								// position does not address an element. In that case only the
								// hotkey branch can apply.
								if (sVisuElementNr >= 0 && visualObject.VisualElemList.Count > 0) {
									IVisualElem visualElem = null;
									// Only the first element decides how the number is read. If it
									// implements IVisualElem6, the number is treated as an id and
									// searched for, including among sub-elements. Otherwise it is
									// a list index with a range check; for example, number 3 in a
									// two-element list finds no element.
									if(visualObject.VisualElemList[0] is IVisualElem6) {
										visualElem = this.FindElementById(visualObject.VisualElemList, sVisuElementNr, out bElementIdOfSubElement);
									} else {
										if(sVisuElementNr < visualObject.VisualElemList.Count) {
											visualElem = visualObject.VisualElemList[sVisuElementNr];
										}
									}

									// Set only when IsElementSpecificPosition is evaluated. The
									// branches are exclusive and are tested in order: type node,
									// then element-specific, then configured input.
									ushort usSpecialPositionInfo = 0;
									if (null == visualElem) {
										// No element matches the number, so there is nothing to rewrite.
									} else if (position.IsTypeNodePosition) {
										bHandled |= PerformTypeNodeRefactoring(position, visualElem, rh3, refactoringEvent, singleNodeCollection, mo.ObjectGuid, node);
									} else if (position.IsElementSpecificPosition(out usSpecialPositionInfo)) {
										bHandled |= PerformElementSpecificRefactoring(usSpecialPositionInfo, visualElem, rh3, refactoringEvent, singleNodeCollection, mo.ObjectGuid, node);
									} else if (position.ConfiguredInput) {
										// bElementIdOfSubElement tells the input handler that the
										// id belonged to a sub-element of visualElem. The handler
										// then has to locate that sub-element to reach its own
										// input configuration.
										bHandled |= PerformInputRefactoring(position, visualElem, rh3, refactoringEvent, singleNodeCollection, mo.ObjectGuid, node, bElementIdOfSubElement);
									}
								} else if(position.HotkeyPosition && position.IsHotkeyActionPosition) {
									// Hotkey positions are tried only when the element branch
									// above did not apply. They work on the object's hotkey list
									// rather than on an element.
									bHandled |= this.PerformHotkeyRefactoring(visualObject.Hotkeys, rh3, refactoringEvent, singleNodeCollection, mo.ObjectGuid, node);
								}
								// The overall result is true if any single node anywhere was
								// handled.
								bResult |= bHandled;
								if(bHandled) {
									htProcessedSourcePositions.Add(lPositionId, null);
								}
							}
						}
					}

				}
			}

			return bResult;
		}

		/// <summary>
		/// Rewrites a text held in an element member that is addressed by the position's type-node
		/// id. The result is whatever the helper returns for the snippet it rewrote, or false if no
		/// member or no matching value shape is found.
		/// </summary>
		private bool PerformTypeNodeRefactoring(VisualSourcePosition pos, IVisualElem elemToModify, IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node) {
			bool bResult = false;
			short iTypeNodeId = pos.TypeNodeId;
			// A type-node id of -1 means the position carries none, so nothing is done.
			if (-1 != iTypeNodeId) {
				Debug.Assert(iTypeNodeId < 4096);
				// Only elements whose type the repository reports as installed and that expose
				// IVisualElem5 are modified. Any other element returns false.
				if (IsElementInstalled(elemToModify.TypeName) && elemToModify is IVisualElem5) {
					IVisualElem5 elem5 = (IVisualElem5)elemToModify;
					IVisualElem8 elem8 = elemToModify as IVisualElem8;
					IVisualElem18 elem18 = elemToModify as IVisualElem18;
					IVisualElemMemberList members = elem5.MemberList;

					IComplexInput complexInputAffected = null;
					// node.NameText acts as a filter only for nodes found in complex inputs. The
					// search of the element's own description tree ignores it.
					ITypeNode typeNode = FindTypeNodeById(elemToModify, iTypeNodeId, node.NameText, out complexInputAffected);
					if (typeNode != null) {
						IVisualElemMember elementMember = null;
						// Without a complex input, the member is looked up by complete path, or by
						// CRC id when the element implements IVisualElem18.
						if (complexInputAffected == null) {
							if (elem18 == null) {
								elementMember = elemToModify.GetVisualElemMember(typeNode.CompletePath);
							} else {	// ELREVIA v3 requires a CRC32 Checksum
								elementMember = elem18.GetVisualElemMember(typeNode.CRCIdNumber);
							}
							// If a sub-element's instance name is a prefix of the node's complete
							// path, the first such sub-element supplies the member. This replaces
							// the value found above, even when the sub-element's lookup returns
							// null.
							if (elem8 != null) {
								IVisualElemList subElementList = elem8.GetSubElements();
								if (subElementList != null) {
									IVisualElem subElem = null;
									foreach (IVisualElem sub in subElementList) {
										if (typeNode.CompletePath.StartsWith(sub.InstanceName)) {
											subElem = sub;
											break;
										}
									}
									if (subElem != null) {
										elementMember = subElem.GetVisualElemMember(typeNode.CompletePath);
									}
								}
							}
						} else {
							// A node found inside a complex input can be resolved only by CRC id
							// through IComplexInput3. Without that interface no member is found
							// and nothing changes.
							IComplexInput3 complexInput3 = complexInputAffected as IComplexInput3;
							if (complexInput3 != null) { // ELREVIA v3 requires a CRC32 Checksum
								elementMember = complexInput3.GetVisualElemMember(typeNode.CRCIdNumber);
							}
						}
						if (elementMember != null) {
							string stText = null;
							// Three value shapes are handled. For a plain string, the rewritten
							// text is stored back unconditionally, even when the helper returns
							// false.
							if (elementMember.Value is String) {
								stText = (string)elementMember.Value;
								bResult = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref stText);
								elementMember.Value = stText;
							} else if (elementMember.Value is IVariableWithConversion) {
								IVariableWithConversion varWithConv = (IVariableWithConversion)elementMember.Value;
								// For a variable with conversion, only the variable text is
								// rewritten, and only when the position does not point at the
								// conversion sub-value.
								if (!pos.IsSubValueConversion) {
									stText = varWithConv.Variable;
									bResult = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref stText);
									varWithConv.Variable = stText;
								}
							} else if (elementMember.Value is IConstantWithOptionalExpression) {
								IConstantWithOptionalExpression constWithExpr = (IConstantWithOptionalExpression)elementMember.Value;
								// For a constant with optional expression, only the expression is
								// rewritten, and only when the position addresses the sub-value.
								if (pos.IsSubValue) {
									stText = constWithExpr.Expression;
									bResult = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref stText);
									constWithExpr.Expression = stText;
								}
							}
						}
					}
				}
			}
			return bResult;
		}

		/// <summary>
		/// Handles positions inside an element's trace setup. The element must have a member named
		/// "Trace" whose value is a trace packet container; otherwise false is returned.
		/// </summary>
		private bool PerformElementSpecificRefactoring(ushort usPosition, IVisualElem elemToModify, IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node) {
			bool bResult = false;

			EEditorPosition ePos = default(EEditorPosition);
			int iTraceVisuVarNr = -1;

			IVisualElemMember member = elemToModify.GetVisualElemMember("Trace");
			if (null != member && member.Value is ITraceMgrPacketContainer) {
				// Maps the special position info to an editor position. It also yields
				// iTraceVisuVarNr, the index into the packet's variable array that the
				// per-variable cases use.
				ePos = APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EEditorPosition)usPosition, out iTraceVisuVarNr);

				ITraceMgrPacket packet = ((ITraceMgrPacketContainer)member.Value).Packet;
				// A removal clears the referenced text or drops the entry outright instead of
				// passing it to the helper. Every other accepted operation rewrites the snippet
				// through the helper.
				bool isRemovingVariable = crossReferences[node] is IRefactoringRemoveVariableOperation;
				// remove Variables?
				ITraceMgrVariable[] ar = null;
				string stText = null;
				switch (ePos) {
					case EEditorPosition.TriggerVariable: {
							if (isRemovingVariable) {
								// Removing empties the whole trigger variable string, not just the
								// referenced part.
								packet.TriggerVariable = string.Empty;
								bResult = true;
							} else {
								string triggerVariable = packet.TriggerVariable;
								bResult = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref triggerVariable);
								// Unlike the type-node path, the new text is written back only
								// when the helper reports success.
								if (bResult)
									packet.TriggerVariable = triggerVariable;
							}
							break;
						}
					case EEditorPosition.RecordCondition:
						if (isRemovingVariable) {
							packet.Condition = string.Empty;
							bResult = true;
						} else {
							string triggerCondition = packet.Condition;
							bResult = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref triggerCondition);
							if (bResult)
								packet.Condition = triggerCondition;
						}
						break;
					case EEditorPosition.Variable:
						// Removing drops the whole trace variable entry. The array is copied into
						// a list, the entry is removed and the array is reassigned; for example,
						// removing index 1 from [a, b, c] leaves [a, c].
						if (isRemovingVariable) {
							ar = packet.Variables;
							// A negative or out-of-range index leaves the packet unchanged, and
							// false is returned.
							if (0 <= iTraceVisuVarNr && iTraceVisuVarNr < ar.Length) {
								List<ITraceMgrVariable> list = new List<ITraceMgrVariable>();
								list.AddRange(ar);
								list.RemoveAt(iTraceVisuVarNr);
								packet.Variables = list.ToArray();
								bResult = true;
							}
						} else {
							ar = packet.Variables;
							if (0 <= iTraceVisuVarNr && iTraceVisuVarNr < ar.Length) {
								stText = ar[iTraceVisuVarNr].VariableName;
								bResult = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref stText);
								if (bResult)
									ar[iTraceVisuVarNr].VariableName = stText;
							}
						}
						break;
					// Visibility variables exist only on entries that implement
					// ITraceMgrVariable3. Any other entry, or a bad index, ends the case with
					// false.
					case EEditorPosition.VisibilityVariable: {
							ar = packet.Variables;
							if (!(0 <= iTraceVisuVarNr && iTraceVisuVarNr < ar.Length)) {
								break;
							}
							ITraceMgrVariable3 variableEx3 = ar[iTraceVisuVarNr] as ITraceMgrVariable3;
							if (null == variableEx3) {
								break;
							}
							if (isRemovingVariable) {
								// Removal clears only the visibility variable name; the trace
								// variable entry itself stays.
								variableEx3.VisibilityVariableName = string.Empty;
								bResult = true;
							} else {
								stText = variableEx3.VisibilityVariableName;
								bResult = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref stText);
								if (bResult)
									variableEx3.VisibilityVariableName = stText;
							}
							break;
						}
					// Follows the same pattern for per-variable record conditions, which need
					// entries that implement ITraceMgrVariable8.
					case EEditorPosition.VariableRecordCondition: {
							ar = packet.Variables;
							ITraceMgrVariable8 variableEx8 = null;
							if (0 <= iTraceVisuVarNr && iTraceVisuVarNr < ar.Length) {
								variableEx8 = ar[iTraceVisuVarNr] as ITraceMgrVariable8;
								if (null != variableEx8) {
									if (isRemovingVariable) {
										variableEx8.RecordCondition = string.Empty;
										bResult = true;
									} else {
										stText = variableEx8.RecordCondition;
										bResult = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref stText);
										if (bResult)
											variableEx8.RecordCondition = stText;
									}
								}
							}
							break;
						}
				}
			}

			return bResult;
		}

		/// <summary>
		/// Hands the node to the input action the position addresses. Only actions that implement
		/// IInputActionSupportsGenericRefactoring can rewrite their own texts; any other action
		/// gives false.
		/// </summary>
		private bool PerformInputRefactoring(VisualSourcePosition pos, IVisualElem elemToModify, IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, bool bElementIdOfSubElement) {
			bool bResult = false;

			int actionNr = pos.ConfiguredInputActionNr;
			int eventNr = pos.ConfiguredInputEventNr;

			IVisualElem elemObj = elemToModify;
			// When the id matched a sub-element, elemToModify is its parent. The sub-element whose
			// IVisualElem6 id equals the position's element number is looked up again here; if
			// none matches, the parent's configuration is used.
			if (bElementIdOfSubElement) {
				IVisualElem8 elem = elemToModify as IVisualElem8;
				if (null != elem) {
					foreach (IVisualElem sub in elem.GetSubElements()) {
						IVisualElem6 elem6 = sub as IVisualElem6;
						if (null != elem6 && elem6.Id == pos.ElementNumber) {
							elemObj = sub;
							break;
						}
					}
				}
			}
			IInputConfiguration inputConfig = elemObj.InputConfiguration;
			if (null != inputConfig) {
				// The event and action numbers from the position are used directly as indexes into
				// the configuration's lists.
				IInputActionSupportsGenericRefactoring iga = inputConfig.InputEvents[eventNr].Actions[actionNr] as IInputActionSupportsGenericRefactoring;
				if (null != iga) {
					bResult |= iga.Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
				}
			}
			return bResult;
		}

		/// <summary>
		/// Searches the wrapped element list in two passes. The first looks for an element whose
		/// own id matches, and the second for an element holding a sub-element with that id. A
		/// direct match therefore always wins over a sub-element match, whatever the list order.
		/// </summary>
		private IVisualElem FindElementById(IVisualElemList visualElemList, int iId, out bool bElementIdOfSubElement) {
			bElementIdOfSubElement = false;
			IFlatVisualElementList elemList = new FlatVisualElementWrapper();
			elemList.Initialize(visualElemList);

			foreach (IVisualElem elem in elemList) {
				IVisualElem6 elem6 = elem as IVisualElem6;
				if (null != elem6 && elem6.Id == iId) {
					return elem6;
				}
			}
			foreach (IVisualElem elem in elemList) {
				IVisualElem8 elem8 = elem as IVisualElem8;
				if (elem8 != null) {
					foreach (IVisualElem sub in elem8.GetSubElements()) {
						IVisualElem6 elem6 = sub as IVisualElem6;
						if (null != elem6 && elem6.Id == iId) {
							bElementIdOfSubElement = true;
							// Returns the parent element, not the sub-element, and sets the flag.
							// Callers that need the sub-element itself must find it again, as
							// PerformInputRefactoring does.
							return elem8;
						}
					}
				}
			}

			// No element or sub-element carries this id, so Perform skips the position.
			return null;
		}

		#region IsElementInstalled
		/// <summary>
		/// True when the repository finds an installed element for the type name. Elements whose
		/// type is not found are left untouched.
		/// </summary>
		private bool IsElementInstalled(string stTypeName) {
			return null != APEnvironment.VisualElementRepository.FindInstalledElement(stTypeName);
		}
		#endregion IsElementInstalled

		#region FindTypeNodeById
		/// <summary>
		/// Search order is the element's own description tree, then its complex inputs, then the
		/// complex inputs of its sub-elements, and the first hit wins. complexInput is set only for
		/// hits in complex inputs, which tells the caller to resolve the member through that input.
		/// </summary>
		private ITypeNode FindTypeNodeById(IVisualElem elem, short sId, string stSubstringToCheck, out IComplexInput complexInput) {
			complexInput = null;
			foreach (ITypeNode type in elem.DescriptionTree.TypeNodes) {
				// The element's own tree is searched without a name filter, so an id match alone
				// is enough here.
				ITypeNode typeNode = this.FindTypeNodeById(type, sId, null);
				if (null != typeNode) {
					return typeNode;
				}
			}
			// The element may lack an input configuration.
			if (null != elem.InputConfiguration)
			foreach (IComplexInput complexInputCur in elem.InputConfiguration.ComplexInputs) {
				foreach (ITypeNode type in complexInputCur.DescriptionTree.TypeNodes) {
					// Inside complex inputs, a node matches only if its id matches and its string
					// value also contains stSubstringToCheck.
					ITypeNode typeNode = this.FindTypeNodeById(type, sId, stSubstringToCheck);
					if (null != typeNode) {
						complexInput = complexInputCur;
						return typeNode;
					}
				}
			}

			// Sub-elements are searched only through their complex inputs; their own description
			// trees are not visited here.
			IVisualElem8 elemSubs = elem as IVisualElem8;
			if (null != elemSubs) {
				IVisualElemList subList = elemSubs.GetSubElements();
				if (null != subList && 0 < subList.Count) {
					foreach (IVisualElem sub in subList) {
						if (null != sub.InputConfiguration)
						foreach (IComplexInput complexInputCur in sub.InputConfiguration.ComplexInputs) {
							foreach (ITypeNode type in complexInputCur.DescriptionTree.TypeNodes) {
								ITypeNode typeNode = this.FindTypeNodeById(type, sId, stSubstringToCheck);
								if (null != typeNode) {
									complexInput = complexInputCur;
									return typeNode;
								}
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Depth-first search: a parent is tested before its children, and children are tested in
		/// enumeration order. The first node with a matching IdNumber that passes the substring
		/// filter is returned.
		/// </summary>
		private ITypeNode FindTypeNodeById(ITypeNode tnParent, short sId, string stSubstringToCheck) {
			Debug.Assert(null != tnParent);
			if (tnParent.IdNumber == sId && HasSubstring(tnParent, stSubstringToCheck)) {
				return tnParent;
			}
			foreach (ITypeNode tnChild in tnParent) {
				ITypeNode tnResult = this.FindTypeNodeById(tnChild, sId, stSubstringToCheck);
				// The recursive call has already applied the filter, so checking it again gives
				// the same result.
				if (null != tnResult && HasSubstring(tnResult, stSubstringToCheck)) {
					return tnResult;
				}
			}
			return null;
		}

		/// <summary>
		/// A null filter accepts any node. Otherwise only basic type nodes with a string value
		/// containing the text pass, using case-sensitive ordinal matching; for example, value "a.x
		/// + 1" with filter "x" passes, while a non-string value fails.
		/// </summary>
		private bool HasSubstring(ITypeNode typeNode, string stSubstringToCheck) {
			bool bResult = false;

			if (null == stSubstringToCheck) {
				bResult = true;
			} else {
				IBasicTypeNode btn = typeNode as IBasicTypeNode;
				if (null != btn) {
					string stValueBtn = btn.Value as string;
					if (null != stValueBtn) {
						bResult = stValueBtn.Contains(stSubstringToCheck);
					}
				}
			}
			return bResult;
		}
		#endregion FindTypeNodeById

	}

	/// <summary>
	/// Refactoring for WebVisualizationObjects
	/// </summary>
	[TypeGuid("{B8ACDB73-F9CE-413E-B6BD-9A4125B77E1A}")]
	public class WebVisualizationObjectRefactoringSupport: AbstractRefactoringSupport, ISupportExternalRefactoring {
		/// <summary>
		/// Fixed combined position ids for the start and login visualization settings. A rename
		/// whose combined position equals one of them replaces that setting.
		/// </summary>
		private const long StartVisuPositionId = 1L;
		private const long LoginVisuPositionId = 2L;

		/// <summary>
		/// Test whether an external perform method is supported.
		/// </summary>
		/// <param name="operation">The operation, e.g. typeof(IRefactoringAddVariableOperation).</param>
		/// <param name="objectType">The type of the object to query.</param>
		/// <param name="embeddedObjectTypes">An array of embedded object types.</param>
		/// <returns>True if this refactoring supports given parameter.</returns>
		public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes) {
			if(typeof(WebVisualizationObject).IsAssignableFrom(objectType)) {
				if(null == embeddedObjectTypes || embeddedObjectTypes.Length == 0) {
					// Web visualization objects accept only rename operations, and only when no
					// embedded object types are given.
					return typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) || typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation) || 
						typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation);
				}
			}
			return false;
		}

		/// <summary>
		/// Performs a refactoring for visualization blocks themselves instead of their instances
		/// </summary>
		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo,
			// Specifies all text positions with constants and variables which are affected by the refactoring.
			ICrossRefCollection crossReferences) {
			bool bResult = false;

			Dictionary<long, object> htProcessedSourcePositions = new Dictionary<long, object>();

			IDictionary<long, ICrossRefCollection> htSources = crossReferences.SplitByPositionId();
			// Uses a soft cast, so any other object type leaves everything unchanged and false is
			// returned.
			WebVisualizationObject visualObject = mo.Object as WebVisualizationObject;
			if(null != visualObject) {
				foreach(ICrossRefCollection ccl in htSources.Values) {
					if(ccl == null) {
						continue;
					}

					foreach(ICrossReferenceNode node in ccl) {
						// A node whose operation is not a rename gives null, and PerformSingle
						// ignores it.
						IRefactoringRenameOperation renameOperation = ccl[node] as IRefactoringRenameOperation;
						if(PerformSingle(renameOperation, node, htProcessedSourcePositions, visualObject)) {
							bResult = true;
						}
					}
				}
			}
			return bResult;
		}

		/// <summary>
		/// Stores the new name in the start or login visualization setting, depending on the
		/// position id. The dictionary shared across the Perform call lets each id be applied at
		/// most once, so the first rename reaching an id wins.
		/// </summary>
		private bool PerformSingle(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, 
			Dictionary<long, object> htProcessedSourcePositions, WebVisualizationObject webVisualizationObject)
		{
			bool bHandled = false;
			if(null != renameOperation) {
				long lPositionId = PositionHelper.CombinePosition(node.Position, node.PositionOffset);
				if(StartVisuPositionId == lPositionId && !htProcessedSourcePositions.ContainsKey(lPositionId)) {
					// The whole setting is replaced with NewName; no snippet rewriting is
					// involved.
					webVisualizationObject.ViewSettings.StartVisu = renameOperation.NewName;
					bHandled = true;
					htProcessedSourcePositions.Add(lPositionId, null);
				}
				if(LoginVisuPositionId == lPositionId && !htProcessedSourcePositions.ContainsKey(lPositionId)) {
					// A login visualization exists only on view settings that implement
					// IWebVisualizationViewSettings7. Otherwise the id stays unrecorded and this
					// node gives false.
					IWebVisualizationViewSettings7 viewSettings7 = webVisualizationObject.ViewSettings as IWebVisualizationViewSettings7;
					if(null != viewSettings7) {
						viewSettings7.LoginVisu = renameOperation.NewName;
						bHandled = true;
						htProcessedSourcePositions.Add(lPositionId, null);
					}
				}
			}
			return bHandled;
		}
	}

	/// <summary>
	/// A candidate which referenced some object which may be affected by the refactoring.
	/// </summary>
	public sealed class CrossReferenceCandidate {
		/// <summary>
		/// Both fields are set only in the constructor and exposed through read-only properties, so
		/// a candidate does not change after creation.
		/// </summary>
		private string _stConfiguredCodeSnippet;
		private VisualSourcePosition _position;

		/// <summary>
		/// The constructor is internal, so only code in this assembly can create candidates.
		/// </summary>
		internal CrossReferenceCandidate(string stConfiguredCodeSnippet, VisualSourcePosition position) {
			_stConfiguredCodeSnippet = stConfiguredCodeSnippet;
			_position = position;
		}

		/// <summary>The configured code snippet (i.e. Text which should be displayed for visualization instances as long a the user does not configure something different.)</summary>
		/// <remarks>See also ELREVIA Help Documentation for additional Visualization Parameters.</remarks>
		internal string ConfiguredCodeSnippet {
			get {
				return _stConfiguredCodeSnippet;
			}
		}

		/// <summary>The position within the blocks of the Visualization Block for VisualObject which points to the code snippet.</summary>
		internal VisualSourcePosition Position {
			get {
				return _position;
			}
		}
	}

	/// <summary>
	/// Refactoring for visualization blocks themselves instead of their instances
	/// </summary>
	[TypeGuid("{BC1BD173-2B28-4F21-9088-AE6F78487AD8}")]
	public class TargetVisualizationObjectRefactoringSupport: AbstractRefactoringSupport, ISupportExternalRefactoring {
		/// <summary>
		/// Only the start visualization position is known here. Renames at any other combined
		/// position are ignored.
		/// </summary>
		private const long StartVisuPositionId = 1L;

		/// <summary>
		/// Test whether an external perform method is supported.
		/// </summary>
		/// <param name="operation">The operation, e.g. typeof(IRefactoringAddVariableOperation).</param>
		/// <param name="objectType">The type of the object to query.</param>
		/// <param name="embeddedObjectTypes">An array of embedded object types.</param>
		/// <returns>True if this refactoring supports given parameter.</returns>
		public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes) {
			if(typeof(TargetVisualizationObject).IsAssignableFrom(objectType)) {
				if(null == embeddedObjectTypes || embeddedObjectTypes.Length == 0) {
					// Target visualization objects accept the same rename operations as the web
					// support, and likewise only when no embedded object types are given.
					return typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) || typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation) || 
						typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation);
				}
			}
			return false;
		}

		/// <summary>
		/// Performs a refactoring for visualization blocks themselves instead of their instances
		/// </summary>
		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo,
			// Specifies all text positions with constants and variables which are affected by the refactoring.
			ICrossRefCollection crossReferences) {
			bool bResult = false;

			Dictionary<long, object> htProcessedSourcePositions = new Dictionary<long, object>();

			IDictionary<long, ICrossRefCollection> htSources = crossReferences.SplitByPositionId();
			// The target object exposes only a start visualization. The first rename reaching id 1
			// sets it, and later ones at that id are skipped.
			TargetVisualizationObject visuTarget = mo.Object as TargetVisualizationObject;
			if(null != visuTarget) {
				foreach(ICrossRefCollection ccl in htSources.Values) {
					if(ccl == null) {
						continue;
					}

					foreach(ICrossReferenceNode node in ccl) {
						IRefactoringRenameOperation renameOperation = ccl[node] as IRefactoringRenameOperation;
						if(null != renameOperation) {
							long lPositionId = PositionHelper.CombinePosition(node.Position, node.PositionOffset);
							if(StartVisuPositionId == lPositionId && !htProcessedSourcePositions.ContainsKey(lPositionId)) {
								visuTarget.ViewSettings.StartVisu = renameOperation.NewName;
								bResult = true;
								htProcessedSourcePositions.Add(lPositionId, null);
							}
						}
					}
				}
			}
			return bResult;
		}
	}
}

#pragma warning restore 1591
