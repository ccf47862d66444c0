/*
 * Keeps, per persistent-variable object, an ordered list of persistent variable entries, stores it
 * in a project auxiliary entry and reconciles it with the compiler's view of the variables. The
 * single instance subscribes to object-manager, language-model and engine events when it is
 * created: switching the primary project loads the table, saving writes it, and structure changes
 * drop entries of deleted objects. Before each compile UpdatePersistentVarlist matches stored
 * entries against the parsed declaration by name, size and type CRC, and after location it records
 * compiled sizes and gaps. A clean-all can rebuild every list after a prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VarDeclObject.Lib;
using PELTELOR.ElreVia.ApplicationObject;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.GVLObject
{
	public class PersistentVariableManager
	{
		/// <summary>
		/// Created once on first access; because the constructor attaches to events, this instance
		/// is the one that receives them.
		/// </summary>
		static internal PersistentVariableManager Singleton { get; } = new PersistentVariableManager();
		/// <summary>
		/// Replaced as a whole when an auxiliary entry is loaded, so PersistentVariables must be
		/// read through the property rather than cached.
		/// </summary>
		PersistentVariableTable _persvartable;
		/// <summary>
		/// Handle of the project whose structure Changed event is subscribed; -1 means none.
		/// </summary>
		int _savedHandle = -1;
		/// <summary>
		/// Subscribes to events in order; the engine step runs last because it may load the current
		/// primary project straight away.
		/// </summary>
		internal PersistentVariableManager()
		{
			_persvartable = new PersistentVariableTable();
			AttachToObjectMgr();
			AttachToLMM();
			AttachToEngine();
		}

		/// <summary>
		/// Per object GUID, the ordered entry list; null while no primary project is open.
		/// </summary>
		public LDictionary<Guid, LList<PersVariable>> PersistentVariables
		{
			get
			{
				return _persvartable.PersistentVariables;
			}
		}

		/// <summary>
		/// Returns the stored list for the GUID, or a fresh empty list when there is no dictionary
		/// or no entry; that fresh list is not put into the table.
		/// </summary>
		internal LList<PersVariable> GetPersistentVariablesByGuid(Guid guid)
		{
			if (PersistentVariables == null)
			{
				return new LList<PersVariable>();
			}
			if (PersistentVariables.ContainsKey(guid))
			{
				return PersistentVariables[guid];
			}
			return new LList<PersVariable>();
		}

		void AttachToObjectMgr()
		{
			APEnvironment.ObjectMgr.ProjectSaving += new ProjectSavingEventHandler(OnProjectSaving);
			APEnvironment.ObjectMgr.ProjectClosing += new ProjectClosingEventHandler(OnProjectClosing);
		}

		void AttachToLMM()
		{
			APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnBeforeCompile);
			APEnvironment.LanguageModelMgr.AfterLocation += new CompileEventHandler(OnAfterLocation);
			APEnvironment.LanguageModelMgr.BeforeClearAll += new EventHandler(OnClearAll);
		}

		void AttachToEngine()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				// A project already open at construction time is loaded as if it had just become
				// primary.
				OnPrimaryProjectSwitched(null, APEnvironment.Engine.Projects.PrimaryProject);
			}
		}

		/// <summary>
		/// Clears the old lists first; with no new project the dictionary becomes null, otherwise
		/// the table is read from the project and an empty dictionary is guaranteed afterwards.
		/// </summary>
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			try
			{
				if (PersistentVariables != null)
				{
					PersistentVariables.Clear();
				}
				if (newProject == null)
				{
					_persvartable.PersistentVariables = null;
					return;
				}
				// Paired with the removal in OnProjectClosing, which only unsubscribes for the
				// handle stored next.
				APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle).Changed += new PSChangedEventHandler(ProjectStructure_Changed);
				_savedHandle = newProject.Handle;
				ReadAuxiliaryEntry(newProject);
				if (_persvartable.PersistentVariables == null)
				{
					_persvartable.PersistentVariables = new LDictionary<Guid, LList<PersVariable>>();
				}
			}
			catch { }
		}

		/// <summary>
		/// Drops the lists of objects that no longer exist in the primary project.
		/// </summary>
		private void ProjectStructure_Changed(object sender, PSChangedEventArgs e)
		{
			try
			{
				if (PersistentVariables != null)
				{
					int projId = APEnvironment.Engine.Projects.PrimaryProject.Handle;
					// Keys are gathered first and removed in a second loop, so the dictionary is
					// not changed while its keys are enumerated.
					LList<Guid> refList = new LList<Guid>();
					foreach (Guid item in PersistentVariables.Keys)
					{
						if (!(APEnvironment.ObjectMgr.ExistsObject(projId, item)))
						{
							refList.Add(item);
						}
					}
					foreach (Guid refItem in refList)
					{
						PersistentVariables.Remove(refItem);
					}
				}
			}
			catch { }
		}

		private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			try
			{
				if (e.ProjectHandle == _savedHandle)
				{
					// Removing a new delegate instance works because C# delegates compare equal by
					// target and method.
					APEnvironment.ObjectMgr.GetProjectStructure(e.ProjectHandle).Changed -= new PSChangedEventHandler(ProjectStructure_Changed);
					_savedHandle = -1;
				}
			}
			catch { }
		}

		private void OnProjectSaving(object sender, ProjectSavingEventArgs e)
		{
			try
			{
				// With no dictionary, nothing is written, so no auxiliary entry is created for the
				// project.
				if (PersistentVariables != null)
				{
					WriteAuxiliaryEntry();
				}
			}
			catch { }
		}
		internal static IArchiveReader CreateArchiveReader(Stream stream)
		{
			IArchiveReader archive = APEnvironment.CreateNewBinaryArchiveReader();
			archive.Initialize(stream);
			return archive;
		}
		internal static IArchiveWriter CreateArchiveWriter(Stream stream)
		{
			IArchiveWriter archive = APEnvironment.CreateNewBinaryArchiveWriter();
			// Strings in the archive are written with the platform default encoding.
			archive.Initialize(stream, Encoding.Default);
			return archive;
		}
		/// <summary>
		/// Serialises the whole table into memory and stores it under "PersistentVarLists" for the
		/// primary project.
		/// </summary>
		internal void WriteAuxiliaryEntry()
		{
			ChunkedMemoryStream xmlStream = null;
			xmlStream = new ChunkedMemoryStream();
			var archive = CreateArchiveWriter(xmlStream);
			archive.Save(_persvartable);
			xmlStream.Flush();
			// Rewound so the object manager reads the stream from its start.
			xmlStream.Position = 0;
			APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(APEnvironment.Engine.Projects.PrimaryProject.Handle, "PersistentVarLists", xmlStream);
		}

		internal void ReadAuxiliaryEntry(IProject project)
		{
			try
			{
				// The entry is looked up by the given project's handle, but is only read while a
				// primary project exists.
				if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, "PersistentVarLists"))
				{
					// Read from file
					ChunkedMemoryStream xmlStream = null;
					IArchiveReader archive = null;
					xmlStream = new ChunkedMemoryStream();

					APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(project.Handle, "PersistentVarLists", xmlStream);
					xmlStream.Position = 0;
					archive = CreateArchiveReader(xmlStream);
					// If the archive yields another type, the cast gives null and the check below
					// substitutes an empty table.
					_persvartable = archive.Load() as PersistentVariableTable;

					xmlStream.Flush();
					// The same stream is rewound and stored back under the same key.
					xmlStream.Position = 0;
					APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(project.Handle, "PersistentVarLists", xmlStream);
				}
			}
			catch (Exception)
			{
			}
			// Whatever happened above, the table is non-null from here on, though its dictionary
			// may still be null.
			if (_persvartable == null)
			{
				_persvartable = new PersistentVariableTable();
			}
		}
		/// <summary>
		/// Rebuilds the entry list of moPers: stored entries keep their order, unmatched ones
		/// become "Dummy__" entries, new variables are appended, and type changes can abort, clean
		/// the list or prompt the user. bListChanged reports whether the stored list was replaced.
		/// </summary>
		internal void UpdatePersistentVarlist(VarPersistentObject vpo, IMetaObject moPers, IPreCompileContext4 precom, out bool bListChanged, out bool bBreakCompile, bool bCheckTypeChanges, LList<MMessage> messages, bool forceClean)
		{
			LList<Tuple<IVariable, string>> varTypeChangedList = new LList<Tuple<IVariable, string>>();
			bBreakCompile = false;
			bListChanged = false;
			ICompilerVersionManager6 compilerVersion = APEnvironment.CompilerVersionMgr as ICompilerVersionManager6;
			bool abstractLocalVarsInDataType = compilerVersion.CompilerVersionGreaterEq(3, 5, 0, 0);
			bool hasWriteProtectedVars = compilerVersion.CompilerVersionGreaterEq(3, 5, 1, 0);
			bool localEntryAvailable = compilerVersion.CompilerVersionGreaterEq(3, 4, 5, 20);
			bool encryptedPersistents = compilerVersion.CompilerVersionGreaterEq(3, 4, 5, 70);
			bool extendedInfo = compilerVersion.CompilerVersionGreaterEq(3, 5, 4, 0);
			bool removeObsolete = compilerVersion.CompilerVersionGreaterEq(3, 5, 7, 0);

			bool localEntryBoolean = localEntryAvailable && (!abstractLocalVarsInDataType || hasWriteProtectedVars);
			bool extInfoBool = encryptedPersistents && (!abstractLocalVarsInDataType || extendedInfo);
			try
			{

				if (PersistentVariables == null)
				{
					_persvartable.PersistentVariables = new LDictionary<Guid, LList<PersVariable>>();
				}

				string declarationSnippet = vpo.GetDeclarationSnippet();

				ISignature2 signature = VarPersistentObject.ParseSignature(moPers.Name, declarationSnippet);

				LList<PersVariable> newVarlist = new LList<PersVariable>();
				LList<PersVariable> varsOrderInternallyTmp = new LList<PersVariable>();
				// forceClean starts from an empty stored list, so every variable is treated as new
				// and the result is always stored.
				LList<PersVariable> _varsOrderInternally = forceClean ? new LList<PersVariable>() : GetPersistentVariablesByGuid(moPers.ObjectGuid);
				varsOrderInternallyTmp.Clear();
				varsOrderInternallyTmp.AddRange(_varsOrderInternally.ToArray<PersVariable>());

				// first pass: calculate sizes and crcs
				List<IVariable> compilerVars = new List<IVariable>();
				List<ISignature> signatures = new List<ISignature>();
				IVariable[] all = signature.All;
				for (int i = 0; i < all.Length; i++)
				{
					IVariable compilerVar = all[i];
					if (extInfoBool)
					{
						IVariable2 compilerVar2 = compilerVar as IVariable2;
						if (compilerVar2 != null)
							compilerVar2.AddAttribute("order_in_persistent_editor", i.ToString());
					}
					// The same signature is added once per variable so the two lists stay parallel
					// for CalculateVariableSizes, which fills sizes by index.
					signatures.Add(signature);
					compilerVars.Add(compilerVar);
				}
				List<int> sizes = null;
				precom.CalculateVariableSizes(signatures, compilerVars, ref sizes);
				LDictionary<string, uint> cycleTable = new LDictionary<string, uint>();
				// No stored entries yet: the list is built in declaration order with no
				// type-change checks; a failed CRC is stored as 0.
				if (varsOrderInternallyTmp.Count == 0 && all.Length != 0)
				{
					varsOrderInternallyTmp.Clear();
					for (int i = 0; i < signatures.Count; i++)
					{
						IVariable compilerVar2 = compilerVars[i];
						int iSize = sizes[i];
						UnsupportedTypeMessage utm = null;
						uint crc;
						if (!CRCCalculation.BuildCRC(compilerVar2, compilerVar2.Type, precom, out crc, ref utm, cycleTable))
							crc = 0;
						if (utm != null)
							AddUnsupportedTypeMessage(moPers, utm, compilerVar2, messages);
						PersVariable persvar = PersVariable.FromCompilerVariable(compilerVar2, iSize, crc);
						varsOrderInternallyTmp.Add(persvar);
					}
				}
				else
				{
					// Otherwise the stored list is kept as the reference order and
					// varsOrderInternallyTmp is refilled from scratch below.
					_varsOrderInternally.Clear();
					_varsOrderInternally.AddRange(varsOrderInternallyTmp.ToArray<PersVariable>());
					varsOrderInternallyTmp.Clear();

					List<uint> crcs = new List<uint>();
					for (int i = 0; i < compilerVars.Count; i++)
					{
						IVariable compilerVar = compilerVars[i];
						UnsupportedTypeMessage utm = null;
						uint crc;
						CRCCalculation.BuildCRC(compilerVar, compilerVar.Type, precom, out crc, ref utm, cycleTable);
						crcs.Add(crc);
						if (utm != null && extInfoBool)
							AddUnsupportedTypeMessage(moPers, utm, compilerVar, messages);
					}

					// remove signature from pvd which no longer exists
					List<int> sizesTmp = new List<int>();
					List<IVariable> compilerVarsTmp = new List<IVariable>();
					List<uint> crcsTmp = new List<uint>();
					// Working copies of the three parallel lists; matched variables are removed
					// from them so each compiler variable matches at most one stored entry.
					sizesTmp.AddRange(sizes);
					compilerVarsTmp.AddRange(compilerVars);
					crcsTmp.AddRange(crcs);

					List<string> typeChangeTypesWarning = new List<string>();
					List<string> typeChangeTypesFatal = new List<string>();

					foreach (PersVariable persVariableFound in _varsOrderInternally)
					{
						bool foundInCompilerVars = false;
						for (int i = 0; i < compilerVarsTmp.Count; i++)
						{
							IVariable compilerVar = compilerVarsTmp[i];
							uint crc = crcsTmp[i];
							// Same name and CRC: an unknown stored size (-1) takes the computed
							// size, and the stored type text and comment are refreshed in place.
							if (persVariableFound.Name == compilerVar.OrgName &&
								persVariableFound.TypeCRC == crc && persVariableFound.TypeSize == -1 && sizesTmp[i] != -1)
								persVariableFound.TypeSize = sizesTmp[i];
							if (persVariableFound.Name == compilerVar.OrgName &&
								persVariableFound.TypeCRC == crc &&
								persVariableFound.Type != compilerVar.Type.ToString())
								persVariableFound.Type = compilerVar.Type.ToString();
							if (persVariableFound.Name == compilerVar.OrgName &&
								persVariableFound.TypeCRC == crc)
								persVariableFound.Comment = compilerVar.Comment;

							// type which could not be found is fatal, message whould not lead to a change of the variable list
							if (persVariableFound.TypeSize == -1 && persVariableFound.Name.StartsWith("Dummy__"))
							{
								string fatalMessage = string.Format("{0}", persVariableFound.Type);
								typeChangeTypesFatal.Add(fatalMessage);
							}

							// Same name but a different size or CRC is a type change: fatal if the
							// stored size is unknown, otherwise a warning worded by whether the
							// type text also changed.
							if (persVariableFound.Name == compilerVar.OrgName)
							{
								if (persVariableFound.TypeSize != sizesTmp[i] || persVariableFound.TypeCRC != crc)
								{
									if (persVariableFound.TypeSize == -1)
									{
										string warningMessage = string.Format("{0}", persVariableFound.Type);
										typeChangeTypesFatal.Add(warningMessage);
									}
									else
									{
										string warningMessage = string.Empty;
										if (persVariableFound.Type == compilerVar.Type.ToString())
											warningMessage = string.Format(Strings.VarPersTypeChangedListTemplate2, compilerVar.OrgName, persVariableFound.Type);
										else
											warningMessage = string.Format(Strings.VarPersTypeChangedListTemplate, compilerVar.OrgName, persVariableFound.Type, compilerVar.Type);
										typeChangeTypesWarning.Add(warningMessage);
										varTypeChangedList.Add(new Tuple<IVariable, string>(compilerVar, warningMessage));
									}
								}
							}
							// A full match keeps the stored entry at its position with refreshed
							// initial value, attributes and address.
							if (persVariableFound.Name == compilerVar.OrgName &&
								persVariableFound.TypeSize == sizesTmp[i] &&
								persVariableFound.TypeCRC == crc)
							{
								foundInCompilerVars = true;
								if (compilerVar.Initial != null)
								{
									persVariableFound.Initial = compilerVar.Initial.ToString();
								}
								else
								{
									persVariableFound.Initial = string.Empty;
								}

								// attributes
								persVariableFound.Attributes = compilerVar.Attributes;
								// AttributesValue is rebuilt in the same order as Attributes, so
								// index i of both belongs together.
								if (compilerVar.Attributes.Length != 0)
								{
									persVariableFound.AttributesValue.Clear();
									foreach (string attributename in compilerVar.Attributes)
									{
										persVariableFound.AttributesValue.Add(compilerVar.GetAttributeValue(attributename));
									}
								}
								else
								{
									persVariableFound.AttributesValue.Clear();
								}

								// address
								if (compilerVar.Address != null)
								{
									persVariableFound.Address = compilerVar.Address.ToString();
								}
								else
								{
									persVariableFound.Address = string.Empty;
								}

								// dummies will not be saved, because of localvarlist handling...
								if (persVariableFound.Name.StartsWith("Dummy__"))
								{
									System.Diagnostics.Debug.Assert(false);
								}
								else
								{
									varsOrderInternallyTmp.Add(persVariableFound);
								}
								// Removing index i from all three lists keeps them aligned; the
								// break is needed because the indexes have just shifted.
								compilerVarsTmp.RemoveAt(i);
								sizesTmp.RemoveAt(i);
								crcsTmp.RemoveAt(i);
								break;
							}
						}
						// An unmatched stored entry is kept under a dummy name so the memory
						// layout of later entries is preserved.
						if (!foundInCompilerVars)
						{
							// rename persvar
							string name = string.Empty;
							PersVariable dummy = persVariableFound;

							if (persVariableFound.Name.StartsWith("Dummy__"))
							{
								name = persVariableFound.Name;
							}
							else
							{
								// For "X" the name is "Dummy__X"; on a clash it becomes
								// "Dummy__X__0", "Dummy__X__1" and so on when localEntryBoolean
								// holds, otherwise "Dummy__X_0", then "Dummy__X_0_1".
								name = "Dummy__" + persVariableFound.Name;
								// check if this name is unique
								int i = 0;
								bool bSearchForUniqueName = false;
								do
								{
									bSearchForUniqueName = false;
									foreach (PersVariable varTmp in varsOrderInternallyTmp)
									{
										if (varTmp.Name == name)
										{
											if (localEntryBoolean)
											{
												name = "Dummy__" + persVariableFound.Name + "__" + i.ToString();
											}
											else
											{
												name = varTmp.Name + "_" + i.ToString();
											}
											i++;
											bSearchForUniqueName = true;
										}
									}
								} while (bSearchForUniqueName);
							}

							// FromExisting builds the entry from the found one under the chosen
							// name.
							dummy = PersVariable.FromExisting(persVariableFound, name);

							if (removeObsolete && dummy.TypeSize == 0)
							{
								// obsolete --> do not keep
							}
							else
							{
								// continue
								varsOrderInternallyTmp.Add(dummy);
							}
						}
					}

					// second pass
					for (int i = 0; i < compilerVarsTmp.Count; i++)
					{
						// Compiler variables left unmatched are new and are appended, so existing
						// entries never move.
						IVariable compilerVar = compilerVarsTmp[i];
						int iSize = sizesTmp[i];
						PersVariable varPers = PersVariable.FromCompilerVariable(compilerVar, iSize, crcsTmp[i]);
						varsOrderInternallyTmp.Add(varPers);
					}
					// remove dummy vars
					for (int i = varsOrderInternallyTmp.Count - 1; i >= 0; i--)
					{
						// Entries whose DummyVar flag is set are dropped, walking backwards so
						// RemoveAt does not skip elements.
						if (varsOrderInternallyTmp[i].DummyVar == true)
						{
							varsOrderInternallyTmp.RemoveAt(i);
						}
					}
					// Fatal changes take precedence over warnings: the user is informed, the
					// object's list is cleaned and saved, and the method returns without storing
					// the new list.
					if (typeChangeTypesFatal.Count > 0)
					{
						System.Text.StringBuilder sbFatal = new System.Text.StringBuilder();
						sbFatal.AppendLine(Strings.VarPersTypeChangedListHeaderFatal);
						int i = 0;
						foreach (string str in typeChangeTypesFatal)
						{
							sbFatal.AppendLine(str);
							if (i == 30)
							{
								break;
							}
							i++;
						}
						if (typeChangeTypesFatal.Count > 30)
							sbFatal.AppendLine("...");
						APEnvironment.MessageService.Information(sbFatal.ToString(), "VarPersTypeChangedListHeaderFatal", new object[0]);

						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(moPers.ProjectHandle, moPers.ObjectGuid);
						IPersistentGVLObject2 obj = mo.Object as IPersistentGVLObject2;
						obj.CleanList();
						if (obj is VarPersistentObject)
						{
							(obj as VarPersistentObject).MyPersistents.Clear();
						}
						APEnvironment.ObjectMgr.SetObject(mo, true, this);
						bBreakCompile = false;
						return;
					}
					else
					if (typeChangeTypesWarning.Count > 0 && bCheckTypeChanges)
					{
						System.Text.StringBuilder sb = new System.Text.StringBuilder();
						sb.AppendLine(Strings.VarPersTypeChangedListHeader);
						int i = 0;
						foreach (string str in typeChangeTypesWarning)
						{
							sb.AppendLine(str);
							if (i == 30)
							{
								break;
							}
							i++;
						}
						if (typeChangeTypesWarning.Count > 30)
							sb.AppendLine("...");
						sb.AppendLine(Strings.VarPersTypeChangedListQuery);
						if (APEnvironment.MessageService.Prompt(sb.ToString(), PromptChoice.YesNo, PromptResult.No, "VarPersTypeChangedListHeader", new object[0]) == PromptResult.No)
						{
							// Declining adds one error and a detail per changed variable, sets
							// bBreakCompile and leaves the stored list untouched; answering Yes
							// falls through and stores the new list.
							messages.Add(new MMessage(moPers, Strings.VarPersTypeChangedListErrorMessage, (ISourcePosition)null, Severity.Error));
							foreach (Tuple<IVariable, string> tup in varTypeChangedList)
							{
								messages.Add(new MMessage(moPers, tup.Item2, tup.Item1, Severity.DetailedInfo));
							}
							bBreakCompile = true;
							return;
						}
					}
				}

				// set if list is changed or not
				if (varsOrderInternallyTmp.Count == _varsOrderInternally.Count)
				{
					bListChanged = CompareIntVarLists(varsOrderInternallyTmp, _varsOrderInternally);
				}
				else
				{
					bListChanged = true;
				}

				if (bListChanged | forceClean)
				{
					PersistentVariables[moPers.ObjectGuid] = varsOrderInternallyTmp;
				}


			}
			catch (Exception)
			{
			}

		}

		/// <summary>
		/// Reports an unsupported type either on the variable itself or, when it lies inside the
		/// variable's data type, with the type name plus a detail pointing at the declaration in
		/// its own project.
		/// </summary>
		private static void AddUnsupportedTypeMessage(IMetaObject moPers, UnsupportedTypeMessage unsupportedTypeMessage, IVariable varActual, LList<MMessage> messages)
		{
			if (unsupportedTypeMessage.Variable == varActual)
			{
				messages.Add(new MMessage(moPers, string.Format(Strings.UnsupportedTypeInList, unsupportedTypeMessage.Kind), varActual, unsupportedTypeMessage.Severity));
			}
			else
			{
				messages.Add(new MMessage(moPers, string.Format(Strings.UnsupportedTypeInDataType, varActual.Type.ToString(), unsupportedTypeMessage.Kind), varActual, unsupportedTypeMessage.Severity));
				if (unsupportedTypeMessage.Signature != null)
				{
					int handle = ObjectManagerUtilities.GetProjectById(unsupportedTypeMessage.Signature.LibraryPath)?.Handle ?? -1;
					messages.Add(new MMessage(handle, unsupportedTypeMessage.Signature.ObjectGuid,
						Strings.UnsupportedTypeInDataTypeDeclaration, unsupportedTypeMessage.Variable.SourcePosition, Severity.DetailedInfo));
				}
			}
		}

		/// <summary>
		/// On clean-all, recomputes each persistent list and offers to clean those whose list
		/// changed; an OEM setting can switch this off.
		/// </summary>
		private void OnClearAll(object sender, EventArgs e)
		{
			try
			{
				if (APEnvironment.Engine.Projects.PrimaryProject == null)
					return;

				if (APEnvironment.Engine.OEMCustomization.HasValue("PersistentVariables", "NoClearAtCleanAll") &&
					APEnvironment.Engine.OEMCustomization.GetBoolValue("PersistentVariables", "NoClearAtCleanAll"))
					return;

				int projId = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				List<Guid> dirtyObjects = new List<Guid>();
				Guid[] objs = APEnvironment.ObjectMgr.GetAllObjects(projId);
				foreach (Guid obj in objs)
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projId, obj);
					// Only objects whose type implements IPersistentGVLObject3 are checked; the
					// precompile context comes from the object's parent.
					if (typeof(IPersistentGVLObject3).IsAssignableFrom(mos.ObjectType))
					{
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projId, obj);
						IPersistentGVLObject3 pobj = mo.Object as IPersistentGVLObject3;

						bool bListChanged = false;
						bool bBreakCompile = false;
						bool bCheckTypeChanges = false;
						LList<MMessage> messages = new LList<MMessage>();
						Guid guidPOU = mo.ParentObjectGuid;

						var precom = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidPOU) as IPreCompileContext4;
						ICompilerVersionManager6 compilerVersion = APEnvironment.CompilerVersionMgr as ICompilerVersionManager6;
						bool doParsing = compilerVersion.CompilerVersionGreaterEq(3, 5, 20, 0);

						PersistentVariableManager.Singleton.UpdatePersistentVarlist(mo.Object as VarPersistentObject, mo, precom, out bListChanged, out bBreakCompile, bCheckTypeChanges, messages, doParsing);

						if (pobj.CheckIfListIsChanged())
						{
							dirtyObjects.Add(obj);
						}
					}
				}
				if (dirtyObjects.Count == 0)
					return;

				string msg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanAllPrompt");
				// The default answer is Yes; each dirty object is then fetched for modification,
				// cleaned and saved.
				if (APEnvironment.MessageService.Prompt(msg, PromptChoice.YesNo, PromptResult.Yes, "CleanAllPrompt", new object[0]) == PromptResult.Yes)
				{
					foreach (Guid guid in dirtyObjects)
					{
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(projId, guid);
						(mo.Object as IPersistentGVLObject3).CleanList();
						APEnvironment.ObjectMgr.SetObject(mo, true, this);
					}
				}
			}
			catch
			{
			}

		}
		/// <summary>
		/// Exceptions are written to the trace output instead of being passed to the compiler.
		/// </summary>
		private void OnAfterLocation(object sender, CompileEventArgs e)
		{
			try
			{
				OnAfterLocationUnsafe(sender, e);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("PersitentVariableManager.OnAfterLocation:" + ex.ToString());
			}
		}

		/// <summary>
		/// After location, stores each entry's compiled size and the padding between it and the
		/// preceding variable.
		/// </summary>
		private void OnAfterLocationUnsafe(object sender, CompileEventArgs e)
		{
			IMetaObject moPou;
			VarPersistentObject vpo = GetVarPersistentObject(e.ApplicationGuid, out moPou);
			if (vpo == null || !vpo.ExtendedPersistent())
				return;
			ICompileContext context = APEnvironment.LanguageModelMgr.GetCompileContext(e.ApplicationGuid);
			if (context == null)
				return; // for online change
			ISignature signature = context.GetSignature(vpo.MetaObject.ObjectGuid);
			if (signature == null) // #19083
				return;

			IVariable lastCompilerVar = null;
			IScope scope = context.CreateGlobalIScope();
			Dictionary<string, PersVariable> persVarTable = vpo.GetPersVarTable();

			foreach (IVariable compilerVar in signature.All)
			{
				PersVariable persVar = LookupPersVar(persVarTable, compilerVar);
				if (persVar != null) // can be null if we have a variable, that has not been found by the CRCCalculation
				{
					persVar.CompiledTypeSize = compilerVar.CompiledType.Size(scope);
					// Example: the previous variable at offset 16 of size 2 ends at 18; at offset
					// 20 this entry gets GapBefore 2. Adjacent variables leave GapBefore
					// unchanged.
					if (lastCompilerVar != null)
					{
						int lastVarSize = lastCompilerVar.CompiledType.Size(scope);
						if (lastCompilerVar.DataLocation.Offset + lastVarSize != compilerVar.DataLocation.Offset)
							persVar.GapBefore = compilerVar.DataLocation.Offset - (lastCompilerVar.DataLocation.Offset + lastVarSize);
					}
				}
				// Updated even when no entry was found, so gaps are always measured from the
				// directly preceding compiler variable.
				lastCompilerVar = compilerVar;
			}
		}

		/// <summary>
		/// Returns null unless appGuid names an existing application in the primary project; mo
		/// receives the meta object of the found child.
		/// </summary>
		static private VarPersistentObject GetVarPersistentObject(Guid appGuid, out IMetaObject mo)
		{
			mo = null;
			if (APEnvironment.Engine.Projects.PrimaryProject == null || !APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid))
				return null;
			IMetaObjectStub pouStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
			if (!typeof(IApplicationObject).IsAssignableFrom(pouStub.ObjectType))
				return null;
			return ObjectManagerUtilities.GetSubObjectOfTypeToRead<VarPersistentObject>(pouStub, out mo);
		}

		static private PersVariable LookupPersVar(Dictionary<string, PersVariable> persVarTable, IVariable compilerVar)
		{
			PersVariable persVar = null;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
			{
				string mapTo = compilerVar.GetAttributeValue("map_to");
				if (mapTo != null)
					persVarTable.TryGetValue(mapTo, out persVar);
			}
			if (persVar == null)
				persVarTable.TryGetValue(compilerVar.Name, out persVar);
			return persVar;
		}

		private void OnBeforeCompile(object sender, CompileEventArgs e)
		{
			try
			{
				OnBeforeCompileUnsafe(sender, e);
			}
			catch
			{
			}
		}

		/// <summary>
		/// The library check runs for every application that has a persistent object, even when the
		/// extended list is not used.
		/// </summary>
		private void OnBeforeCompileUnsafe(object sender, CompileEventArgs e)
		{
			IMetaObject moPou;
			VarPersistentObject vpo = GetVarPersistentObject(e.ApplicationGuid, out moPou);
			if (vpo == null)
				return;

			BeforeCompileEventArgs be = e as BeforeCompileEventArgs;
			CheckLibrariesDoNotContainPersistenObject(be);
			if (!vpo.ExtendedPersistent())
				return;

			var precom = APEnvironment.LanguageModelMgr.GetPrecompileContext(e.ApplicationGuid) as IPreCompileContext4;
			if (precom == null)
				return;
			bool bListChanged = false;
			bool bBreakCompile = false;
			LList<MMessage> messages = new LList<MMessage>();
			// Type-change prompts happen only for real before-compile arguments, which also
			// receive the collected messages.
			UpdatePersistentVarlist(vpo, moPou, precom, out bListChanged, out bBreakCompile, be != null, messages, false);

			// Read again because the update may have replaced the object through the object
			// manager.
			vpo = APEnvironment.ObjectMgr.GetObjectToRead(moPou.ProjectHandle, moPou.ObjectGuid).Object as VarPersistentObject;

			if (be != null)
			{
				foreach (MMessage message in messages)
				{
					be.AddMessage(message);
				}
			}

			// The flag is set only for the duration of PutLanguageModel.
			vpo.DoInternalList = true;
			APEnvironment.LanguageModelMgr.PutLanguageModel(vpo, false);
			vpo.DoInternalList = false;

		}
		private static void CheckLibrariesDoNotContainPersistenObject(BeforeCompileEventArgs beforeCompEventArgs)
		{
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 18, 0))
				return;
			foreach (ISignature s in APEnvironment.LMServiceProvider.PreCompileService.AllPrecompiledSignatures(true, false))
			{
				bool isPersistentObject = s.GetFlag(SignatureFlag.Custom1) &&
				                          s.GetAttributeValue("authentification") == VarPersistentObject.GUID_AUTHENTIFICATION.ToString();
				if (isPersistentObject)
				{
					// Without the defining project the warning names handle -1, as the unsupported type
					// messages do.
					int handle = ObjectManagerUtilities.GetProjectById(s.LibraryPath)?.Handle ?? -1;
					beforeCompEventArgs?.AddMessage(new MMessage(handle, s.ObjectGuid, Strings.Error_LibrariesMayNotContainPersistentVarsObject, (ISourcePosition)null, Severity.Warning));
				}
			}

		}


		#region private methods

		/// <summary>
		/// Returns true when the lists differ in length or in any position according to IsEqual;
		/// the order of entries matters.
		/// </summary>
		private static bool CompareIntVarLists(LList<PersVariable> varsOrderInternallyTmp, LList<PersVariable> _varsOrderInternally)
		{
			if (varsOrderInternallyTmp.Count != _varsOrderInternally.Count)
			{
				return true;
			}
			for (int i = 0; i < varsOrderInternallyTmp.Count; i++)
			{
				if (varsOrderInternallyTmp[i].IsEqual(_varsOrderInternally[i]) == false)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

	}
}
