/*
 * Generates user-group access checks for a visualization function block from the access rights set
 * on its elements. It first walks the flattened element list, recording per group which elements
 * are invisible or view-only, and collects every distinct group. When element rights exist, it
 * fills HasInputAccess and HasVisibilityAccess (or their Intern variants in multi-group mode) with
 * CASE code guarded by a defined-check on the user-management library. It then builds
 * GetLocalUsergroup, which maps a global group ID to a local one by comparing group names. Methods
 * that end up with nothing to generate are removed from _visuFb.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RepositoryElementsResolver;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	internal partial class CodeGenerationVisu
	{
		/// <summary>
		/// The out flag reports whether any element carries an Invisible or OnlyVisible right.
		/// HotkeyGroupIdAndName seeds the group list and grows in place, because uniqueAccessRights
		/// is the same List object. With bCreateForHotkeys set, GetLocalUsergroup is still built
		/// when only hotkeys need groups.
		/// </summary>
		void GenerateUserManagementAccess(out bool bGenerateCode, bool bCreateForHotkeys, List<GroupIdAndName> HotkeyGroupIdAndName, bool bMoreThanOneGroupPerUserPossible)
		{
			// Stays false unless the element loop below finds an Invisible or OnlyVisible right.
			bGenerateCode = false;
			bool bIsRootVisu = false;
			PELTELOR.ElreVia.Core.Objects.IObjectManager objectManager = (PELTELOR.ElreVia.Core.Objects.IObjectManager) APEnvironment.ObjectMgr;
			PELTELOR.ElreVia.Core.Objects.IMetaObjectStub stub = objectManager.GetMetaObjectStub(_context.VisualObject.MetaObject.ProjectHandle, _context.VisualObject.MetaObject.ObjectGuid);
			// An object with an empty parent GUID counts as a root visualization, which later gets
			// per-group defined-checks in GetLocalUsergroup.
			if (stub.ParentObjectGuid == Guid.Empty)
			{
				bIsRootVisu = true;
			}

			List<UserGroupandElement> denyGroupList = new List<UserGroupandElement>();
			List<UserGroupandElement> inputOnlyList = new List<UserGroupandElement>();
			List<int> elementsWithLocalRights = new List<int>();
			List<int> inputOnlyElements = new List<int>();
			// An alias of the caller's list, not a copy, so groups added below also appear in
			// HotkeyGroupIdAndName.
			List<GroupIdAndName> uniqueAccessRights = HotkeyGroupIdAndName;
			List<GroupIdAndOffset> minMaxList = new List<GroupIdAndOffset>();

			// elementOffsetTable maps elements to the object index used in the generated code, and
			// elementIndexTable maps elements to their position in AllElementsFlat.
			Hashtable elementOffsetTable = new Hashtable();
			Hashtable elementIndexTable = new Hashtable();
			int i = 0;
			foreach (FlatVisualElementEntry AllElementsFlat in _context.AllElementsFlat)
			{
				// Hashtable.Add throws if the same element appears twice in AllElementsFlat, so
				// each flat entry must hold a distinct element.
				elementIndexTable.Add(AllElementsFlat.Element, i++);
			}
			IVisualElemList IElementListWithoutStaticElements = StaticElementOptimizer.GetElementListWithoutStaticElements(_context.VisualObject.VisualElemList, _context.VisualObject.MetaObject.ProjectHandle, _context.VisualObject.MetaObject.ObjectGuid);
			// The element list handed over has static elements removed. This call fills minMaxList
			// and elementOffsetTable, which the loop below and the group-offset CASE code depend
			// on.
			FillGroupIDAndOffsetList(minMaxList, elementIndexTable, elementOffsetTable, IElementListWithoutStaticElements);
			// Remains -1 unless a right names the group that IsUserGroupNone recognizes. It
			// becomes the value GetLocalUsergroup returns when no name matches.
			int globalGroupId = -1;
			foreach (FlatVisualElementEntry AllElementsFlat in _context.AllElementsFlat)
			{
				if (AllElementsFlat.Element is IVisualElem14)
				{
					IVisualElem14 vis14 = AllElementsFlat.Element as IVisualElem14;
					// Elements with no entry in elementOffsetTable are skipped entirely, even if
					// they carry access rights.
					object oObjectIndex = elementOffsetTable[vis14];
					if (oObjectIndex != null)
					{
						int nObjectIndex = (int)oObjectIndex;
						ArrayList cInfo = vis14.UserMgmtAccesRights;
						if (cInfo != null)
						{
							foreach (IVisuAccessRightInfo accessRightInfo in cInfo)
							{
								// Each group name is turned into a local ID through
								// _localUserGroupIds. Two rights naming the same group therefore
								// share one ID.
								int userGroupId = _localUserGroupIds.GetId(accessRightInfo.GroupName);
								GroupIdAndName GroupEntry = new GroupIdAndName(userGroupId, accessRightInfo.GroupName);
								if (UserGroupLocalIds.IsUserGroupNone(accessRightInfo.GroupName))
								{
									// If several rights name the none-group, the last one seen
									// sets globalGroupId.
									globalGroupId = userGroupId;
								}
								// The group is registered whatever its right type, so groups with
								// other rights still end up in the GetLocalUsergroup arrays.
								// Duplicates are filtered by ID, not by name.
								if (uniqueAccessRights.Exists(delegate(GroupIdAndName item) { return item.GroupId == GroupEntry.GroupId; }) == false)
								{
									uniqueAccessRights.Add(GroupEntry);
								}
								UserGroupandElement NameNoteEntry = new UserGroupandElement(userGroupId, nObjectIndex);
								// Invisible puts the group/element pair on the deny list.
								// OnlyVisible puts it on the input-only list, and other right
								// types add no entries. Both cases add the group ID to
								// elementsWithLocalRights.
								if (accessRightInfo.AccessRight == VisuAccessRightType.Invisible)
								{
									denyGroupList.Add(NameNoteEntry);
									if (elementsWithLocalRights.Contains(userGroupId) == false)
									{
										elementsWithLocalRights.Add(userGroupId);
									}
									bGenerateCode = true;
								}
								else if (accessRightInfo.AccessRight == VisuAccessRightType.OnlyVisible)
								{
									inputOnlyList.Add(NameNoteEntry);
									if (elementsWithLocalRights.Contains(userGroupId) == false)
									{
										elementsWithLocalRights.Add(userGroupId);
									}
									// inputOnlyElements holds only groups with at least one
									// OnlyVisible element and drives the HasVisibilityAccess CASE.
									if (inputOnlyElements.Contains(userGroupId) == false)
									{
										inputOnlyElements.Add(userGroupId);
									}
									bGenerateCode = true;
								}
							}	
						} // if (cInfo != null)
					} // if (oObjectIndex != null)
				} // if (AllElementsFlat.Element is IVisualElem14)
			}	// foreach

			bool denyFoundInElements = false;
			bool inputOnlyFoundInElements = false;
			// With no element rights and no hotkeys, everything is skipped and the user-management
			// methods are removed at the end.
			if (bGenerateCode || bCreateForHotkeys)
			{
				#region Code fuer Element-Rechte erzeugen

				if (bGenerateCode)
				{
					// Every group that set bGenerateCode was added to elementsWithLocalRights, so
					// inside this branch this flag is always true.
					if (elementsWithLocalRights.Count > 0)
					{
						denyFoundInElements = true;
					}
					if (inputOnlyElements.Count > 0)
					{
						inputOnlyFoundInElements = true;
					}

					// The pair lists and ID lists are sorted before the case-list helpers receive
					// them, so CASE labels come out in a fixed order.
					inputOnlyList.Sort(new GroupComparer());
					denyGroupList.Sort(new GroupComparer());
					inputOnlyElements.Sort();
					elementsWithLocalRights.Sort();

					// Both methods must already exist on _visuFb; the asserts only fire in debug
					// builds, and a null later fails at GetNthInputArgument.
					Method inputAccessMethod = _visuFb.GetMethod("HasInputAccess");
					Debug.Assert(inputAccessMethod != null, "InputAccessMethod != null");
					Method visibilityAccessMethod = _visuFb.GetMethod("HasVisibilityAccess");
					Debug.Assert(visibilityAccessMethod != null, "VisibilityAccessMethod != null");

					// Holds the local group ID that the single-group CASE statements switch on.
					// When the GE_V35_6 flag is set it is declared as retain.
					VarInfo varInfo = VarInfo.Create("_dwLocalUserGroup", "DWORD");
					if (CompilerVersions.GE_V35_6)
					{
						varInfo.vartype = Operator.Retain;
					}
					_visuFb.DeclareVariable(varInfo);
					IExpression localeUserGroupVarRef = LMHelp.CreateVarExpr("_dwLocalUserGroup");

					// Argument 0 is the user group and argument 1 the element, for both access
					// methods.
					IExpression inputUserGroup = GetNthInputArgument(inputAccessMethod, 0);
					IExpression inputElement = GetNthInputArgument(inputAccessMethod, 1);
					IExpression inputUserGroup2 = GetNthInputArgument(visibilityAccessMethod, 0);
					IExpression inputElement2 = GetNthInputArgument(visibilityAccessMethod, 1);
					ISequenceStatement inputAccessImplementation = inputAccessMethod.AssureImplementation(LMBuilder);
					ISequenceStatement inputAccessImplementation2 = visibilityAccessMethod.AssureImplementation(LMBuilder);
					
					ISequenceStatement moreThanOneGroupPerUserStatement1 = null;
					ISequenceStatement moreThanOneGroupPerUserStatement2 = null;

					// Multi-group mode needs both the GE_V35_6 flag and
					// bMoreThanOneGroupPerUserPossible. Every later test of this pair must agree
					// with this one, or the Intern methods would be used without being fetched.
					if (CompilerVersions.GE_V35_6 & bMoreThanOneGroupPerUserPossible)
					{
						varInfo = VarInfo.Create("_iCurrentAdditionalUserGroupCount", "INT", "0");
						varInfo.vartype = Operator.Retain;
						_visuFb.DeclareVariable(varInfo);
						// One byte slot per distinct group. For example, 3 groups give ARRAY
						// [0..2] OF BYTE; the list is non-empty here because bGenerateCode implies
						// at least one group was added.
						varInfo = VarInfo.Create("_arrCurrentAdditionalLocalUserGroupIds", String.Format("ARRAY [0..{0}] OF BYTE", uniqueAccessRights.Count - 1));
						varInfo.vartype = Operator.Retain;
						_visuFb.DeclareVariable(varInfo);

						// In multi-group mode the CASE switches on dwUserGroupID instead of
						// _dwLocalUserGroup.
						localeUserGroupVarRef = LMHelp.CreateVarExpr("dwUserGroupID");

						Method moreThanOneGroupPerUserMethod1 = _visuFb.GetMethod("HasInputAccessIntern");
						Debug.Assert(moreThanOneGroupPerUserMethod1 != null, "InputAccessInternMethod != null");
						Method moreThanOneGroupPerUserMethod2 = _visuFb.GetMethod("HasVisibilityAccessIntern");
						Debug.Assert(moreThanOneGroupPerUserMethod2 != null, "VisibilityAccessInternMethod != null");

						moreThanOneGroupPerUserStatement1 = moreThanOneGroupPerUserMethod1.AssureImplementation(LMBuilder);
						moreThanOneGroupPerUserStatement2 = moreThanOneGroupPerUserMethod2.AssureImplementation(LMBuilder);

					}

					// The offset CASE is built only if the fill step produced group offsets. It is
					// appended to the public methods before the initial TRUE assignment and the
					// group CASE below.
					if (minMaxList.Count > 0)
					{
						if (denyFoundInElements)
						{
							// Reads the same argument as inputUserGroup, used as the CASE selector
							// over group offsets.
							IExpression inputUserGroupOffset = GetNthInputArgument(inputAccessMethod, 0);

							List<ICase> caseList = new List<ICase>();
							GenerateCaseListForGroupOffset(caseList, minMaxList, inputUserGroupOffset, inputElement);
							ICaseStatement caseStatement = LMBuilder.CreateCaseStatement(null, inputUserGroupOffset, caseList, null);

							inputAccessImplementation.AddStatement(caseStatement);
						}

						if (inputOnlyFoundInElements)
						{
							// Same structure as the HasInputAccess offset CASE, but it targets the
							// visibility method and its element argument.
							IExpression inputUserGroupOffset = GetNthInputArgument(visibilityAccessMethod, 0);

							List<ICase> caseList = new List<ICase>();
							GenerateCaseListForGroupOffset(caseList, minMaxList, inputUserGroupOffset, inputElement2);
							ICaseStatement caseStatement = LMBuilder.CreateCaseStatement(null, inputUserGroupOffset, caseList, null);

							inputAccessImplementation2.AddStatement(caseStatement);
						}
					}


					// In multi-group mode the result is written to the Intern method's return
					// variable, and the public method calls it through the generated loop.
					IExpression hasInputAccessExpr = LMHelp.CreateVarExpr("HasInputAccess");

					if (CompilerVersions.GE_V35_6 & bMoreThanOneGroupPerUserPossible)
					{
						hasInputAccessExpr = LMHelp.CreateVarExpr("HasInputAccessIntern");
					}

					bool initialValueTrue = true;
					// The result starts TRUE, so a group or element with no matching CASE branch
					// keeps access; the CASE only turns it off.
					IStatement initialHasInputAccess = LMBuilder.CreateAssignmentStatement(null, hasInputAccessExpr, LMBuilder.CreateLiteralExpression(null, initialValueTrue));

					if (CompilerVersions.GE_V35_6 & bMoreThanOneGroupPerUserPossible)
					{
						Method hasInputAccess = _visuFb.GetMethod("HasInputAccess");
						// The public method gets LOOP_VAR for the loop that
						// GenerateMoreThanOneGroupPerUserCode writes into it, while the TRUE
						// default goes to the Intern body.
						hasInputAccess.DeclareVariable(VarInfo.Create(LOOP_VAR, "INT"));

						moreThanOneGroupPerUserStatement1.AddStatement(initialHasInputAccess);
						GenerateMoreThanOneGroupPerUserCode(inputAccessImplementation, "HasInputAccess", "HasInputAccessIntern");
					}
					else
					{
						inputAccessImplementation.AddStatement(initialHasInputAccess);
					}

					// check if present UserMgmt library
					IExpression existingUserMgmtVisuExpr =
						LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("Visu__VisualManager__GVL__3"), LMHelp.CreateVarExpr("__VisuUserMgmt_Exist"));
					// Builds a defined-check on __VisuUserMgmt_Exist so the CASE code is only
					// compiled when that GVL variable exists.
					IDefinedExpression definedExpr = (IDefinedExpression)LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, existingUserMgmtVisuExpr));

					if (denyFoundInElements)
					{
						List<ICase> caseList = new List<ICase>();
						// Uses elementsWithLocalRights, which covers both Invisible and
						// OnlyVisible groups, together with both pair lists, so input access is
						// decided for every group with local rights.
						GenerateCaseListForHasInputAccess(elementsWithLocalRights, caseList, inputElement, hasInputAccessExpr, inputOnlyList, denyGroupList);

						// In single-group mode the selector is _dwLocalUserGroup; in multi-group
						// mode it is dwUserGroupID.
						ICaseStatement caseStatement = LMBuilder.CreateCaseStatement(null, localeUserGroupVarRef, caseList, null);
						ISequenceStatement2 pragmaSeqStatement = LMHelp.CreateSequenceStatement(caseStatement);

						if (CompilerVersions.GE_V35_6 & bMoreThanOneGroupPerUserPossible)
						{
							moreThanOneGroupPerUserStatement1.AddStatement(LMBuilder.CreatePragmaIfStatement(null, definedExpr, pragmaSeqStatement, null));
						}
						else
						{
							inputAccessImplementation.AddStatement(LMBuilder.CreatePragmaIfStatement(null, definedExpr, pragmaSeqStatement, null));
						}
					}


					// Mirrors the HasInputAccess steps above for HasVisibilityAccess, but its CASE
					// covers only the groups in inputOnlyElements.
					IExpression hasVisibilityAccessExpr = LMHelp.CreateVarExpr("HasVisibilityAccess");
					if (CompilerVersions.GE_V35_6 & bMoreThanOneGroupPerUserPossible)
					{
						hasVisibilityAccessExpr = LMHelp.CreateVarExpr("HasVisibilityAccessIntern");
					}

					initialValueTrue = true;
					IStatement initialHasVisibilityAccess = LMBuilder.CreateAssignmentStatement(null, hasVisibilityAccessExpr, LMBuilder.CreateLiteralExpression(null, initialValueTrue));

					if (CompilerVersions.GE_V35_6 & bMoreThanOneGroupPerUserPossible)
					{
						Method hasVisibilityAccess = _visuFb.GetMethod("HasVisibilityAccess");
						hasVisibilityAccess.DeclareVariable(VarInfo.Create(LOOP_VAR, "INT"));


						moreThanOneGroupPerUserStatement2.AddStatement(initialHasVisibilityAccess);
						GenerateMoreThanOneGroupPerUserCode(inputAccessImplementation2, "HasVisibilityAccess", "HasVisibilityAccessIntern");
					}
					else
					{
						inputAccessImplementation2.AddStatement(initialHasVisibilityAccess);
					}

					if (inputOnlyFoundInElements)
					{
						List<ICase> caseList = new List<ICase>();
						GenerateCaseListForHasVisibilityAccess(inputOnlyElements, caseList, inputElement2, hasVisibilityAccessExpr, inputOnlyList, denyGroupList);

						ICaseStatement caseStatement = LMBuilder.CreateCaseStatement(null, localeUserGroupVarRef, caseList, null);
						ISequenceStatement2 pragmaSeqStatement = LMHelp.CreateSequenceStatement(caseStatement);

						if (CompilerVersions.GE_V35_6 & bMoreThanOneGroupPerUserPossible)
						{
							moreThanOneGroupPerUserStatement2.AddStatement(LMBuilder.CreatePragmaIfStatement(null, LMHelp.Duplicate(definedExpr), pragmaSeqStatement, null));
						}
						else
						{
							inputAccessImplementation2.AddStatement(LMBuilder.CreatePragmaIfStatement(null, LMHelp.Duplicate(definedExpr), pragmaSeqStatement, null));
						}

					}
				}
				else
				{
					// Reached only when hotkeys alone requested groups. The element-rights methods
					// are removed, but GetLocalUsergroup is still built below.
					RemoveUserMgmtMethods();
				}
				#endregion

				#region Methods-Body GetLocalUser

				// An empty group list would make the array bounds [0..-1] and the last-element
				// lookup fail, so that case removes GetLocalUsergroup instead.
				if (uniqueAccessRights.Count > 0)
				{
					// These variables were only declared above when bGenerateCode was true, so the
					// hotkey-only path declares them here. In this branch the array and count do
					// not depend on the GE_V35_6 flag.
					if (!bGenerateCode)
					{
						VarInfo varInfo = VarInfo.Create("_dwLocalUserGroup", "DWORD");
						_visuFb.DeclareVariable(varInfo);

						if (bMoreThanOneGroupPerUserPossible)
						{
							varInfo = VarInfo.Create("_iCurrentAdditionalUserGroupCount", "INT", "0");
							varInfo.vartype = Operator.Retain;
							_visuFb.DeclareVariable(varInfo);
							varInfo = VarInfo.Create("_arrCurrentAdditionalLocalUserGroupIds", String.Format("ARRAY [0..{0}] OF BYTE", uniqueAccessRights.Count - 1));
							varInfo.vartype = Operator.Retain;
							_visuFb.DeclareVariable(varInfo);
						}
					}

					Method getLocalUserMethod = _visuFb.GetMethod("GetLocalUsergroup");
					Debug.Assert(getLocalUserMethod != null, "GetLocalUserGroup != null");

					ISequenceStatement localUserInplStat = getLocalUserMethod.AssureImplementation(LMBuilder);
					IExpression userGroupInExpr = GetNthInputArgument(getLocalUserMethod, 0);

					// LOOP_VAR
					getLocalUserMethod.DeclareVariable(VarInfo.Create(LOOP_VAR, "INT"));
					if (CompilerVersions.GE_V35_6 & bMoreThanOneGroupPerUserPossible)
					{
						// LOOP_VAR2 is needed only for the additional-groups loop generated in
						// multi-group mode.
						getLocalUserMethod.DeclareVariable(VarInfo.Create(LOOP_VAR2, "INT"));
					}

					// build type strings
					string groupNameArrayType = string.Format("ARRAY [0..{0}] OF WSTRING", uniqueAccessRights.Count - 1);
					string groupIdArrayType = string.Empty;
					if (CompilerVersions.GE_V35_6 & bMoreThanOneGroupPerUserPossible)
					{
						// Group IDs are stored as BYTE in multi-group mode to match
						// _arrCurrentAdditionalLocalUserGroupIds, and as DWORD otherwise.
						groupIdArrayType += string.Format("ARRAY [0..{0}] OF BYTE", uniqueAccessRights.Count - 1);
					}
					else
					{
						groupIdArrayType += string.Format("ARRAY [0..{0}] OF DWORD", uniqueAccessRights.Count - 1);
					}

					// build initilize strings for arrays
					string groupNameArrayInit = "[";
					string groupIdArrayInit = "[";
					// Every entry except the last is followed by a comma, and the last is appended
					// after the loop. For example, groups (3,"Admin") and (5,"Op") give
					// ["Admin","Op"] and [3,5].
					for (int groupIndex = 0; groupIndex < uniqueAccessRights.Count - 1; groupIndex++)
					{
						groupNameArrayInit += string.Format("\"{0}\",", uniqueAccessRights[groupIndex].GroupName);
						groupIdArrayInit += string.Format("{0},", uniqueAccessRights[groupIndex].GroupId);
					}
					groupNameArrayInit += string.Format("\"{0}\"", uniqueAccessRights[uniqueAccessRights.Count - 1].GroupName);
					groupNameArrayInit += "]";
					groupIdArrayInit += string.Format("{0}", uniqueAccessRights[uniqueAccessRights.Count - 1].GroupId);
					groupIdArrayInit += "]";

					// ArrayGroupName Array + arrayInitializer
					VarInfo arrayGroupNameVarInfo = VarInfo.Create("ArrayGroupName", groupNameArrayType, groupNameArrayInit);
					getLocalUserMethod.DeclareVariable(arrayGroupNameVarInfo);
					IExpression arrayGroupNameVarExpr = LMHelp.CreateVarExpr("ArrayGroupName");

					// ArrayGroupId Array + arrayInitializer
					VarInfo arrayGroupIdVarInfo = VarInfo.Create("ArrayGroupId", groupIdArrayType, groupIdArrayInit);
					getLocalUserMethod.DeclareVariable(arrayGroupIdVarInfo);
					IExpression arrayGroupIdVarExpr = LMHelp.CreateVarExpr("ArrayGroupId");

					IExpression newUserGroupExpr = LMHelp.CreateVarExpr("GetLocalUsergroup");
					IStatement initialAssignment = LMBuilder.CreateAssignmentStatement(null, newUserGroupExpr, LMBuilder.CreateLiteralExpression(null, globalGroupId));
                    localUserInplStat.AddStatement(initialAssignment);

                    // Loop ueber alle Gruppen
                    ISequenceStatement2 tmpForBlock2 = LMHelp.CreateSequenceStatement();
                    // Only root visualizations emit, for each group, a compile-time error message
                    // when the matching per-group GVL variable is not defined.
                    if (bIsRootVisu)   //code for access of ids requiring an existing group
                    {
                        for (int groupIndex = 0; groupIndex < uniqueAccessRights.Count; groupIndex++)
                        {
                            string objectName = _visuFb.Name;
                            // Drops the last five characters of the FB name before it goes into
                            // the message; a name shorter than five characters would make Remove
                            // throw.
                            objectName = objectName.Remove(objectName.Length - 5);
                            IStatement rsmsgStat = LMHelp.CreateMessageStatement(String.Format(Strings.VisuUserMgmt_Error_Groupname, uniqueAccessRights[groupIndex].GroupName, objectName), Severity.Error, true);
                            String strippedGroupName;
                            StringBuilder SB = new StringBuilder();
                            foreach (Char ch in uniqueAccessRights[groupIndex].GroupName)
                            {
                                if ((ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch == '_'))
                                {
                                    SB.Append(ch);
                                }
                                else
                                {
                                    // Characters outside letters, digits and underscore are
                                    // replaced by their UTF-16 code in decimal. For example,
                                    // "Op-1" becomes "Op451", since '-' is 45, and is then
                                    // lowercased for the GVL variable name.
                                    SB.Append(Convert.ToUInt16(ch));
                                }
                            }
                            strippedGroupName = SB.ToString();

                            //  next code: IF g_...<strippedGroupname> THEN
                            IExpression gvlVarExpr = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("Visu__VisualManager__GVL__3"), LMHelp.CreateVarExpr(String.Format("__VisuUserMgmt_{0}", strippedGroupName.ToLowerInvariant())));
                            // The condition is NOT defined(...), so the error statement applies
                            // only when the group's GVL variable is missing.
                            IExpression compareExpr = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not, LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, gvlVarExpr)), null);
                            IStatement ifStmt = LMBuilder.CreatePragmaIfStatement(null,
                                compareExpr,
                                LMHelp.CreateSequenceStatement(rsmsgStat),
                                null);
                            tmpForBlock2.AddStatement(ifStmt);
                        }
                    }

                    getLocalUserMethod.DeclareVariable(VarInfo.Create("stGlobalGroupName", "WSTRING"));
                    IExpression localGroupNameExpr = LMHelp.CreateVarExpr("stGlobalGroupName");



                    IExpression refToExternalLibGvl;

					// The GE_V35_5_20 flag decides whether the name lookup goes through
					// Visu__VisualManager__GVL__3 or Visu__VisualManager__GVL__2.
					if (CompilerVersions.GE_V35_5_20)
					{
						refToExternalLibGvl = LMHelp.CreateFunctionCallExpression("Visu__VisualManager__GVL__3" + ".g_VisuUserMgmt_inst.GetGroupNameFromID", new IExpression[] { userGroupInExpr });
					}
					else
					{
						refToExternalLibGvl = LMHelp.CreateFunctionCallExpression("Visu__VisualManager__GVL__2" + ".g_VisuUserMgmt_inst.GetGroupNameFromID", new IExpression[] { userGroupInExpr });
					}

					IStatement assignmentNameStat = LMBuilder.CreateAssignmentStatement(null, localGroupNameExpr, refToExternalLibGvl);		//{ stGlobalGroupName := g_VisuUserMgmt_inst.GetGroupNameFromID(groupName); }
					tmpForBlock2.AddStatement(assignmentNameStat);

					// The generated loop runs LOOP_VAR from 0 to Count-1, comparing each
					// ArrayGroupName entry with the looked-up name. For example, a name equal to
					// ArrayGroupName[1] makes the result ArrayGroupId[1].
					IExpression idxAccName = LMHelp.CreateVariableArrayAccess("ArrayGroupName", LOOP_VAR);
					IExpression compareGroupName = LMBuilder.CreateOperatorExpression(null, Operator.Equal, idxAccName, localGroupNameExpr);
					// { newUserGroup = ArrayGroupId[ nForLoopIdx ]; RETURN; }
					IStatement assignmentIdStat = LMBuilder.CreateAssignmentStatement(null, newUserGroupExpr, LMHelp.CreateVariableArrayAccess("ArrayGroupId", LOOP_VAR));
					// The exit statement ends the search at the first matching name, so if two
					// entries have the same name the lower index wins.
					IStatement returnStat = LMBuilder.CreateExitStatement(null);
					IList<IStatement> applyAllStatements = new List<IStatement>();
					applyAllStatements.Add(assignmentIdStat);
					applyAllStatements.Add(returnStat);
					IStatement applyAllStatementsSequence = LMBuilder.CreateIfStatement(null, compareGroupName, LMBuilder.CreateSequenceStatement(null, applyAllStatements));

					tmpForBlock2.AddStatement(CreateRangeElementLoop(applyAllStatementsSequence, 0, uniqueAccessRights.Count - 1));

					if (CompilerVersions.GE_V35_6 & bMoreThanOneGroupPerUserPossible)
					{
						IExpression saveCurrentAdditionalUserGroupCountExpr = LMHelp.CreateVarExpr("_iCurrentAdditionalUserGroupCount");

						// The additional-group count is reset to 0 before the guarded block, so it
						// stays 0 whenever the condition below fails.
						IStatement initialSaveCurrentAdditionalUserGroups = LMBuilder.CreateAssignmentStatement(null, saveCurrentAdditionalUserGroupCountExpr, LMBuilder.CreateLiteralExpression(null, 0));
						tmpForBlock2.AddStatement(initialSaveCurrentAdditionalUserGroups);

						IExpression currAddUserCountExpr = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr(VisuFbBaseClassMember.ClientDataPtr), "GlobalData"), LMHelp.CreateVarExpr("CurrentAdditionalUserGroupCount"));

						IExpression currAddUserCount_gt_0 = LMBuilder.CreateOperatorExpression(null, Operator.Greater, DUP(currAddUserCountExpr), LMHelp.Value_1_Literal);
						IExpression currAddUserCount_lt_10 = LMBuilder.CreateOperatorExpression(null, Operator.Greater, DUP(currAddUserCountExpr), LMHelp.Value_0_Literal);
						// The count must be above 0 and below Count+1. For example, with 3 groups,
						// counts 1 through 3 pass and 4 is rejected because the local array has
						// only 3 slots.
						IExpression currAddUserCount_10 = LMBuilder.CreateOperatorExpression(null, Operator.Less, DUP(currAddUserCountExpr), LMBuilder.CreateLiteralExpression(null, uniqueAccessRights.Count + 1));

						IExpression ifCondition = LMBuilder.CreateOperatorExpression(null, Operator.And, currAddUserCount_lt_10, currAddUserCount_10);

						List<IStatement> statements = new List<IStatement>();

						IExpression saveAdditionalLocalUserGroupIDsExpr = LMHelp.CreateVariableArrayAccess("_arrCurrentAdditionalLocalUserGroupIds", LOOP_VAR);
						IStatement setZeroAdditionalLocalUserGroupIDsStat = LMBuilder.CreateAssignmentStatement(null, saveAdditionalLocalUserGroupIDsExpr, LMBuilder.CreateLiteralExpression(null, 0));
						// All slots of the additional-ID array are cleared first, so entries from
						// an earlier call with more groups do not remain.
						IForStatement forStmtInitialWriteUserGroupIDs = CreateRangeElementLoop(setZeroAdditionalLocalUserGroupIDsStat, 0, uniqueAccessRights.Count - 1);
						statements.Add(forStmtInitialWriteUserGroupIDs);

						// stGlobalGroupName := g_VisuUserMgmt_inst.GetGroupNameFromID(g_VisuAdditionalUserGroupIds[nForLoopIdx2]);
						LMHelp.CreateVarExpr("stGlobalGroupName");
						// Reads the client's additional group IDs through the ClientDataPtr
						// dereference, indexed by LOOP_VAR2.
						IExpression currentAdditionalGroupIDsArrExpr = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr(VisuFbBaseClassMember.ClientDataPtr), "GlobalData"), LMHelp.CreateVarExpr("CurrentAdditionalUserGroupIds"));
						IExpression currentAdditionalGroupIDsArrAccessExpr = LMBuilder.CreateIndexAccessExpression(null, currentAdditionalGroupIDsArrExpr, LMBuilder.CreateVariableExpression(null, LOOP_VAR2));
						IExpression refToExternalGvl;

						if (CompilerVersions.GE_V35_5_20)
						{
							refToExternalGvl = LMHelp.CreateFunctionCallExpression("Visu__VisualManager__GVL__3" + ".g_VisuUserMgmt_inst.GetGroupNameFromID", new IExpression[] { currentAdditionalGroupIDsArrAccessExpr });
						}
						else
						{
							refToExternalGvl = LMHelp.CreateFunctionCallExpression("Visu__VisualManager__GVL__2" + ".g_VisuUserMgmt_inst.GetGroupNameFromID", new IExpression[] { currentAdditionalGroupIDsArrAccessExpr });
						}

						List<IStatement> innerBlock1 = new List<IStatement>();
						innerBlock1.Add(LMBuilder.CreateAssignmentStatement(null, localGroupNameExpr, refToExternalGvl));

						IExpression idxAccName2 = LMHelp.CreateVariableArrayAccess("ArrayGroupName", LOOP_VAR);
						IExpression compareGroupName2 = LMBuilder.CreateOperatorExpression(null, Operator.Equal, idxAccName, localGroupNameExpr);

						// Stores the local ID of a matched name at the same position LOOP_VAR2 as
						// the additional group it came from.
						IStatement additionalGroupIDnameAssignmentStat = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVariableArrayAccess("_arrCurrentAdditionalLocalUserGroupIds", LOOP_VAR2), LMHelp.CreateVariableArrayAccess("ArrayGroupId", LOOP_VAR));
						IStatement returnStat2 = LMBuilder.CreateExitStatement(null);

						List<IStatement> applyAllStatements2 = new List<IStatement>();
						applyAllStatements2.Add(additionalGroupIDnameAssignmentStat);
						applyAllStatements2.Add(returnStat2);

						IStatement applyAllStatements2Sequence = LMBuilder.CreateIfStatement(null, compareGroupName2, LMBuilder.CreateSequenceStatement(null, applyAllStatements2));
						// innerBlock1  End
						innerBlock1.Add(CreateRangeElementLoop(applyAllStatements2Sequence, 0, uniqueAccessRights.Count - 1));

						IAssignmentExpression initialLoopVariable = LMBuilder.CreateAssignmentExpression(null, LMHelp.CreateVarExpr(LOOP_VAR2), LMBuilder.CreateLiteralExpression(null, 0));
						IForStatement forStmt = (IForStatement)LMBuilder.CreateForStatement(null, initialLoopVariable, DUP(currAddUserCount_gt_0), LMBuilder.CreateLiteralExpression(null, 1), LMBuilder.CreateSequenceStatement(null, innerBlock1));
						statements.Add(forStmt);

						// The client's count is copied only after the ID array has been rebuilt.
						statements.Add(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("_iCurrentAdditionalUserGroupCount"), DUP(currAddUserCountExpr)));

						IStatement readCurrentAdditionalUserGroupsStat = LMBuilder.CreateIfStatement(null, ifCondition, LMBuilder.CreateSequenceStatement(null, statements));
						tmpForBlock2.AddStatement(readCurrentAdditionalUserGroupsStat);
					}

					// Rebuilt with the same target as the earlier definedExpr, which exists only
					// on the bGenerateCode path; a duplicate of it guards the whole lookup block.
					IExpression existingUserMgmtVisuExpr =
						LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("Visu__VisualManager__GVL__3"), LMHelp.CreateVarExpr("__VisuUserMgmt_Exist"));
					IDefinedExpression definedExpr = (IDefinedExpression)LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, existingUserMgmtVisuExpr));

					IStatement pragStmt = LMBuilder.CreatePragmaIfStatement(null, LMHelp.Duplicate(definedExpr), tmpForBlock2, null);
					localUserInplStat.AddStatement(pragStmt);
				}
				else
				{
					// No groups were found on the elements and none came in through hotkeys, so
					// there is nothing to map.
					_visuFb.RemoveMethod("GetLocalUsergroup");
				}
				#endregion
			}
			else
			{
				// Neither element rights nor hotkeys need user management, so the method removes
				// its user-management methods from the FB.
				RemoveUserMgmtMethods();
			}
		}
	}
}
