/*
 * Represents one row of the mapping-types grid in a data source editor, holding a mapping type's
 * id, name, local and remote type names, base type and an empty flag, with structured, scalar and
 * empty variants that differ only in map/create mode and which columns are editable. GetValue and
 * IsEditable serve the grid, and SetValue sends each edit through Modify, which applies the change
 * and then either announces a new row or calls RaiseChanged. RaiseChanged compares the edit with
 * the stored mapping, may ask the user, may cascade the change into nested structured member and
 * base types through ChangeSubTypes and ChangeSubType, and records undo actions with the editor.
 * Cascades fill two undo lists, and the second list, holding rename-in-all-instances actions, is
 * always appended after the first. Setting NoDialog skips every dialog and treats the answer as
 * Yes.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourcesObject;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using System.Collections;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	internal abstract class MappingTypesNodeBase : FlatTreeTableNodeBase, IMappingTypeNode
	{
		/// <summary>
		/// Editor that supplies the object being modified, the stored mapping, the dialog owner and
		/// undo recording.
		/// </summary>
		DataSourceEditor _editor;
		MappingTypesModel _model;
		/// <summary>
		/// Passed to the model's change and insert notifications; when null the row index is sent
		/// as -1. MakeEmpty clears it.
		/// </summary>
		MappingNode _parent;

		#region MappingType

		/// <summary>
		/// -1 for a row created without a mapping; otherwise used to look up the stored mapping and
		/// to recognise this row's own name in CheckMappingNameAlreadyExisting.
		/// </summary>
		long _id;
		string _name = string.Empty;
		string _baseTypeName = string.Empty;
		string _localName = string.Empty;
		string _remoteName = string.Empty;
		string _originalRemoteName = string.Empty;
		/// <summary>
		/// True while no mapping backs the row; the first edit through Modify clears it and raises
		/// an insertion instead of a change.
		/// </summary>
		protected bool _empty = false;
		protected bool _bMappingTypeNameSet = false;
		/// <summary>
		/// When set, SetValue and RaiseChanged skip their dialogs and act as if the user chose Yes.
		/// </summary>
		protected bool _bNoDialog = false;

		/// <summary>
		/// Structured rows store this value; scalar and empty rows return None and throw on set, so
		/// only structured mappings may assign it.
		/// </summary>
		protected abstract MapCreateType MapCreateTypeInternal { get; set; }

		internal abstract bool CanMapOrCreate { get; }

		internal abstract bool CanRename { get; }

		/// <summary>
		/// A null mapping yields an empty row with id -1. The base type is read only when the
		/// mapping also implements IMappingTypeStructured2.
		/// </summary>
		internal MappingTypesNodeBase(DataSourceEditor editor, MappingTypesModel model, IMappingTypeBase mapping)
		{
			if (mapping != null)
			{
				_id = mapping.Id;
				_name = mapping.Name;
				_localName = mapping.LocalType;
				_remoteName = mapping.RemoteType;
				_originalRemoteName = mapping.OriginalRemoteType;
				_empty = false;
				if (mapping is IMappingTypeStructured2)
				{
					_baseTypeName = ((IMappingTypeStructured2)mapping).BaseType;
				}
			}
			else
			{
				_empty = true;
				_id = -1;
			}

			_model = model;
			_editor = editor;
		}

		public bool NoDialog
		{
			set { _bNoDialog = value; }
		}

		/// <summary>
		/// Leaves editor and model unset, so the members that use them cannot run on such an
		/// instance.
		/// </summary>
		protected MappingTypesNodeBase()
		{
		}

		public MappingTypesModel Model
		{
			get { return _model; }
		}

		/// <summary>
		/// Refreshes the row from a mapping, as ChangeSubType does with an edited clone. It does
		/// not touch the base type name or the empty flag, and sets the mode only for structured
		/// mappings.
		/// </summary>
		public void AssignByMapping(IMappingTypeBase mappingType)
		{
			_id = mappingType.Id;
			_localName = mappingType.LocalType;
			_name = mappingType.Name;
			_remoteName = mappingType.RemoteType;
			_originalRemoteName = mappingType.OriginalRemoteType;
			if (mappingType is IMappingTypeStructured)
			{
				MapCreateTypeInternal = ((IMappingTypeStructured)mappingType).MapCreateType;
			}
		}

		public bool IsEmpty
		{
			get { return _empty; }
		}

		/// <summary>
		/// Clears the names and the parent but keeps the id and base type name.
		/// </summary>
		public void MakeEmpty()
		{
			_empty = true;
			_parent = null;
			_localName = string.Empty;
			_name = string.Empty;
			_remoteName = string.Empty;
			_originalRemoteName = string.Empty;
		}

		public string LocalName
		{
			get { return _localName; }
			set { _localName = value; }
		}

		/// <summary>
		/// Returns an empty string when no base type is stored, so callers never see null.
		/// </summary>
		public string BaseTypeName
		{
			get
			{
				if (string.IsNullOrEmpty(_baseTypeName))
				{
					return string.Empty;
				}
				else
				{
					return _baseTypeName;
				}
			}
			set
			{
				_baseTypeName = value;
			}
		}

		public string MappingType
		{
			get { return _name; }
			set { _name = value; }
		}

		public string RemoteName
		{
			get { return _remoteName; }
			set { _remoteName = value; }
		}

		public string OriginalRemoteName
		{
			get { return _originalRemoteName; }
		}

		public long MappingId
		{
			get { return _id; }
		}

		public MapCreateType MapCreateType
		{
			get { return this.MapCreateTypeInternal; }
		}

		public bool MappingTypeNameSet
		{
			get { return _bMappingTypeNameSet; }
		}

		/// <summary>
		/// The local-name column shows the base type inline: local "Motor" with base "Device" reads
		/// "Motor EXTENDS Device". Unknown columns throw.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
			switch ((MappingTypesModel.Column)nColumnIndex)
			{
				case MappingTypesModel.Column.LocalName:
					return _localName + (!string.IsNullOrEmpty(_baseTypeName) ? " EXTENDS " + _baseTypeName : "");

				case MappingTypesModel.Column.MapCreateType:
					return ((IMappingTypeNode)this).MapCreateType;

				case MappingTypesModel.Column.Name:
					return _name;

				case MappingTypesModel.Column.RemoteName:
					return _remoteName;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// A read-only model blocks every column; otherwise the mode and name columns defer to the
		/// subclass.
		/// </summary>
		public override bool IsEditable(int nColumnIndex)
		{
			if (this.Model.ReadOnly)
			{
				return false;
			}

			switch ((MappingTypesModel.Column)nColumnIndex)
			{
				case MappingTypesModel.Column.LocalName:
					return true;
				case MappingTypesModel.Column.MapCreateType:
					return CanMapOrCreate;
				case MappingTypesModel.Column.Name:
					return CanRename;
				case MappingTypesModel.Column.RemoteName:
					return true;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// Answers only when exactly one signature matches; it returns the library path up to its
		/// first comma, so "LibA, X" gives "LibA", and an empty string otherwise.
		/// </summary>
		private string GetNamespaceOfType(IIdentifierInfo ii, IPreCompileContext pcc)
		{
			ISignature[] sig = pcc.FindSignature(ii.Type.ToString());
			if (sig != null && sig.Length == 1)
			{
				// filter only for the library name of the namespace
				return sig[0].LibraryPath.Split(new char[] { ',' })[0];
			}
			return string.Empty;
		}

		/// <summary>
		/// Scans only the direct children of the model's sentinel and matches by id; returns null
		/// when no structured row has that id.
		/// </summary>
		MappingTypesNodeStructured FindMappingTypesNodeStructured(IMappingTypeStructured structuredType)
		{
			var modelSentinelChildCount = _model.Sentinel.ChildCount;
			for (int i = 0; i < modelSentinelChildCount; i++)
			{
				var nf = _model.Sentinel.GetChild(i) as MappingTypesNodeStructured;
				if (nf != null
					&& nf.MappingId == structuredType.Id)
				{
					return nf;
				}
			}

			return null;
		}

		/// <summary>
		/// The primary project gets a context from the application and object guids; any other
		/// project gets one built from both project handles.
		/// </summary>
		IEvaluationContext GetContext(IPreCompileUtilities5 pcu, int nProj, Guid gdApp, Guid gdObj)
		{
			int nCurrentPrimaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			if (nProj == nCurrentPrimaryProject)
			{
				return pcu.CreateContext(gdApp, gdObj);
			}
			else
			{
				return pcu.CreateContext2(nProj, nCurrentPrimaryProject, gdObj);
			}
		}

		#region Change SubTypes from DS-Object (local or remote name)
		/// <summary>
		/// Walks the member instances of the named mapping type and pushes a map/create mode change
		/// into each structured member type, then into its base type. With identifier infos, a
		/// member is matched by variable name, takes its compiler type via ChangeSubType and is
		/// descended into unless it is an array; without them, only the mode is copied down. Undo
		/// actions go to undoActions, renames of all instances to undoActionsForTheEnd.
		/// </summary>
		private void ChangeSubTypes(
			IDataSourceObject dsoToModify,
			Guid appGuid,
			IPreCompileContext pcc,
			IIdentifierInfo[] iis,
			string stParentType,
			string stMappingName,
			MapCreateType mapCreateType,
			Hashtable changedSubTypes,
			List<IUndoableAction> undoActions,
			List<IUndoableAction> undoActionsForTheEnd)
		{
			IMappingTypeStructured mappingTypeStructured = dsoToModify.Mapping.GetMappingTypeByName(
				stMappingName) as IMappingTypeStructured;


			if (mappingTypeStructured != null)
			{
				foreach (IMappingInstanceBase mappingInstanceBase in mappingTypeStructured.Mappings.Mappings)
				{
					IMappingTypeStructured subMappingTypeStructured = dsoToModify.Mapping.GetMappingTypeByName(
							mappingInstanceBase.MappingTypeName) as IMappingTypeStructured;

					if (subMappingTypeStructured != null)
					{
						// changedSubTypes is used as a set with null values; types already in it
						// are skipped.
						if (!changedSubTypes.ContainsKey(subMappingTypeStructured))
						{
							// The clone is edited so ChangeSubType can compare it with the
							// untouched original to detect a rename.
							IMappingTypeStructured newMappingType = subMappingTypeStructured.Clone() as IMappingTypeStructured;
							bool bObjectChanged = false;

							string stType = ((IMappingTypeBase)subMappingTypeStructured).Name;

							if (iis != null && iis.Length > 0)
							{
								foreach (IIdentifierInfo ii in iis)
								{
									// Check LocalVariableName if SDT- (RemoteNameOrLocalName = LocalType) otherwise check RemoteVariableName if RDT
									string stFoudVariableName = mappingInstanceBase.LocalVariableName;
									// When creating to an existing type the member is matched by
									// its remote variable name; in other modes by its local one.
									if (mapCreateType == MapCreateType.CreateToExisting)
									{
										stFoudVariableName = mappingInstanceBase.RemoteVariableName;
									}

									if (ii.Name == stFoudVariableName)
									{
										// The member's compiler type text replaces the mapping's
										// name as the candidate new type name.
										stType = ii.Type.ToString();
										ChangeSubType(stParentType, stType, subMappingTypeStructured, newMappingType, mapCreateType, changedSubTypes, undoActions, undoActionsForTheEnd);
										changedSubTypes.Add(subMappingTypeStructured, null);

										bool bIsArray;
										IIdentifierInfo[] iiSub = pcc.FindSubelements(appGuid, stType,
											FindSubelementsFlags.ExpandPointers
											| FindSubelementsFlags.ExpandArrays
											| FindSubelementsFlags.ExpandStructures,
											out bIsArray);
										// Array members are renamed but not descended into.
										if (!bIsArray && iiSub != null && iiSub.Length > 0)
										{
											ChangeSubTypes(dsoToModify, appGuid, pcc, iiSub, stParentType, mappingInstanceBase.MappingTypeName, mapCreateType,
												changedSubTypes, undoActions, undoActionsForTheEnd);
										}
									}
								}
							}
							else
							{
								// Update child recursive
								if (newMappingType.MapCreateType != mapCreateType)
								{
									newMappingType.MapCreateType = mapCreateType;
									bObjectChanged = true;
								}

								if (bObjectChanged)
								{
									// The grid row with the same id takes the clone's values, and
									// its undo action is queued.
									MappingTypesNodeStructured mtns = FindMappingTypesNodeStructured(subMappingTypeStructured);
									mtns.AssignByMapping(newMappingType);

									undoActions.Add(new ModifyMappingTypeUndoAction(this._editor, mtns, false));
								}
								changedSubTypes.Add(subMappingTypeStructured, null);
								bool bIsArray;
								IIdentifierInfo[] iiSub = pcc.FindSubelements(appGuid, stType,
									FindSubelementsFlags.ExpandPointers
									| FindSubelementsFlags.ExpandArrays
									| FindSubelementsFlags.ExpandStructures,
									out bIsArray);

								// Descends even when the compiler finds no subelements, as long as
								// the mapping has member instances; this member's name becomes the
								// parent type for the next level.
								if ((iiSub != null && iiSub.Length > 0) || (subMappingTypeStructured != null && subMappingTypeStructured.Mappings.Mappings.Count() > 0))
								{
									ChangeSubTypes(dsoToModify, appGuid, pcc, iiSub, stType, mappingInstanceBase.MappingTypeName, mapCreateType,
										changedSubTypes, undoActions, undoActionsForTheEnd);
								}
							}
						}
					}
				}
			}

			// The base type named after EXTENDS is handled after the members, unless the compiler
			// reports it as an array. Its mapping is cloned, updated and then walked with the base
			// type as mapping name.
			IMappingTypeStructured2 mappingTypeStructured2 = mappingTypeStructured as IMappingTypeStructured2;
			if (mappingTypeStructured2 != null
				&& !string.IsNullOrEmpty(mappingTypeStructured2.BaseType))
			{
				bool bIsArray;
				IIdentifierInfo[] iiBase = pcc.FindSubelements(appGuid, mappingTypeStructured2.BaseType,
																FindSubelementsFlags.ExpandPointers
																| FindSubelementsFlags.ExpandArrays
																| FindSubelementsFlags.ExpandStructures,
																out bIsArray);
				if (!bIsArray)
				{
					IMappingTypeStructured structuredTypeChild = dsoToModify.Mapping.GetMappingTypeByName(
																		mappingTypeStructured2.BaseType) as IMappingTypeStructured;
					if (structuredTypeChild != null)
					{
						if (!changedSubTypes.ContainsKey(structuredTypeChild))
						{
							string stType = mappingTypeStructured2.BaseType;
							IMappingTypeStructured newMappingType =
								structuredTypeChild.Clone() as IMappingTypeStructured;
							ChangeSubType(stParentType, stType, structuredTypeChild, newMappingType, mapCreateType, changedSubTypes, undoActions, undoActionsForTheEnd);
							ChangeSubTypes(dsoToModify, appGuid, pcc, iiBase, stParentType, mappingTypeStructured2.BaseType, mapCreateType, changedSubTypes, undoActions, undoActionsForTheEnd);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the new type name and writes it into the clone: LocalType for CreateNew,
		/// RemoteType for CreateToExisting, and in any mode the mode itself. If anything changed,
		/// the grid row is refreshed and an undo action is queued.
		/// </summary>
		private void ChangeSubType(string stParentType, string stType, IMappingTypeStructured structuredTypeChild, IMappingTypeStructured newMappingType,
				MapCreateType mapCreateType,
				Hashtable changedSubTypes,
				List<IUndoableAction> undoActions,
				List<IUndoableAction> undoActionsForTheEnd)
		{
			bool bModified = false;

			// Local or remote array types: normalize ARRAY [ to ARRAY[
			if (stParentType.Contains("."))
			{
				// The prefix keeps the final dot: parent "Lib.Outer" with type "Inner" becomes
				// "Lib.Inner", while "ARRAY [1..2] OF X" becomes "ARRAY[1..2] OF X" with no
				// prefix.
				string stParentTypeName = stParentType.Substring(0, stParentType.LastIndexOf(".") + 1);
				stType = stType.Replace("ARRAY [", "ARRAY[");
				if (!stType.StartsWith("ARRAY["))
				{
					stType = stParentTypeName + stType;
				}
			}

			if (mapCreateType == MapCreateType.CreateNew)
			{
				if (!((IMappingTypeBase)newMappingType).LocalType.Equals(stType))
				{
					((IMappingTypeBase)newMappingType).LocalType = stType;
					bModified = true;
				}
			}
			else if (mapCreateType == MapCreateType.CreateToExisting)
			{
				if (!((IMappingTypeBase)newMappingType).RemoteType.Equals(stType))
				{
					((IMappingTypeBase)newMappingType).RemoteType = stType;
					bModified = true;
				}
			}

			if (newMappingType.MapCreateType != mapCreateType)
			{
				newMappingType.MapCreateType = mapCreateType;
				bModified = true;
			}

			if (bModified)
			{
				MappingTypesNodeStructured mtns = FindMappingTypesNodeStructured(structuredTypeChild);
				mtns.AssignByMapping(newMappingType);

				undoActions.Add(new ModifyMappingTypeUndoAction(this._editor, mtns, false));

				// A name that differs from the original mapping also queues a rename in all
				// instances, with the old name, in the list that runs last.
				if (mapCreateType == MapCreateType.CreateNew
					&& !stType.Replace("ARRAY [", "ARRAY[").Equals(((IMappingTypeBase)structuredTypeChild).LocalType))
				{
					undoActionsForTheEnd.Add(new ModifyMappingTypeNameInAllInstancesUndoAction(this._editor, mtns,
						((IMappingTypeBase)structuredTypeChild).LocalType, true, false, false));
				}
				else if (mapCreateType == MapCreateType.CreateToExisting
					&& !stType.Replace("ARRAY [", "ARRAY[").Equals(((IMappingTypeBase)structuredTypeChild).RemoteType))
				{
					undoActionsForTheEnd.Add(new ModifyMappingTypeNameInAllInstancesUndoAction(this._editor, mtns,
						((IMappingTypeBase)structuredTypeChild).RemoteType, false, false, true));
				}
			}
		}

		/// <summary>
		/// True when any member instance refers to a structured mapping type or a base type is set;
		/// false when the named mapping is missing or not structured.
		/// </summary>
		private bool HasStructuredTypeMembers(IDataSourceObject dsoToModify, string stMappingName)
		{
			IMappingTypeStructured mappingTypeStructured = dsoToModify.Mapping.GetMappingTypeByName(
				stMappingName) as IMappingTypeStructured;
			IMappingTypeStructured2 mappingTypeStructured2 = mappingTypeStructured as IMappingTypeStructured2;
			if (mappingTypeStructured != null)
			{
				foreach (IMappingInstanceBase mappingInstanceBase in mappingTypeStructured.Mappings.Mappings)
				{
					IMappingTypeStructured subMappingTypeStructured = dsoToModify.Mapping.GetMappingTypeByName(
							mappingInstanceBase.MappingTypeName) as IMappingTypeStructured;

					if (subMappingTypeStructured != null)
					{
						return true;
					}
				}

				if (mappingTypeStructured2 != null && !string.IsNullOrEmpty(mappingTypeStructured2.BaseType))
				{
					return true;
				}
			}

			return false;
		}
		#endregion

		/// <summary>
		/// Appends "#n" until the name is free or belongs to this row's own id. If "Pos" and
		/// "Pos#1" are used by other mappings, the result is "Pos#2"; the suffix always goes on the
		/// original name.
		/// </summary>
		private string CheckMappingNameAlreadyExisting(IDataSourceObject dsoToModify, string stMappingName)
		{
			string stNewMappingName = stMappingName;
			var mappingTypeByName = dsoToModify.Mapping.GetMappingTypeByName(stMappingName);
			int iMappingNameIndex = 1;
			while (mappingTypeByName != null
				&& mappingTypeByName.Id != _id)
			{
				// create new mappingname
				stNewMappingName = stMappingName + "#" + (iMappingNameIndex++).ToString();
				mappingTypeByName = dsoToModify.Mapping.GetMappingTypeByName(stNewMappingName);
			}

			return stNewMappingName;
		}
		#endregion
		#region Values and Setting

		/// <summary>
		/// Does nothing when the editor has no object to modify. Each column compares with the
		/// current value first, so unchanged input records no undo.
		/// </summary>
		public override void SetValue(int nColumnIndex, object value)
		{
			IDataSourceObject dsoToModify = _editor.ObjectToModify;
			if (dsoToModify == null)
			{
				return;
			}

			switch ((MappingTypesModel.Column)nColumnIndex)
			{
				case MappingTypesModel.Column.LocalName:
					// Compared with the displayed "X EXTENDS Y" form. The text is stored whole,
					// and RaiseChanged later splits it into local and base names.
					if (_localName + (!string.IsNullOrEmpty(_baseTypeName) ? " EXTENDS " + _baseTypeName : "") != (string)value)
					{
						Modify(
							delegate
							{
								_localName = (string)value;
							},
							true, false, false, null);
					}
					break;

				case MappingTypesModel.Column.MapCreateType:
					// A null value stands for MapToExisting, here and in both comparisons below.
					MapCreateType stNewMapCreateType = value == null ? MapCreateType.MapToExisting : (MapCreateType)value;
					List<IUndoableAction> subActions = new List<IUndoableAction>();
					List<IUndoableAction> subActionsForTheEnd = new List<IUndoableAction>();
					if (MapCreateTypeInternal != (value == null ? MapCreateType.MapToExisting : (MapCreateType)value))
					{
						if (value != null)
						{
							Guid appGuid = Common.GetApplicationGuid(dsoToModify.MetaObject.ProjectHandle, dsoToModify.MetaObject.ObjectGuid);

							// The local type is analysed, or the remote type when switching to
							// CreateToExisting.
							string stTypeName = _localName;
							if ((MapCreateType)value == MapCreateType.CreateToExisting)
							{
								stTypeName = _remoteName;
							}

							IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
							bool bIsArray;
							IIdentifierInfo[] ii = pcc.FindSubelements(appGuid, stTypeName,
																	FindSubelementsFlags.ExpandPointers
																	| FindSubelementsFlags.ExpandArrays
																	| FindSubelementsFlags.ExpandStructures,
																	out bIsArray);

							var mappingTypeById = dsoToModify.Mapping.GetMappingTypeById(_id) as IMappingTypeStructured;
							// The question is asked only if the type has compiler subelements or
							// stored members, and some member or base type is structured.
							if ((ii != null && ii.Length > 0)
								|| (mappingTypeById != null && mappingTypeById.Mappings.Mappings.Count() > 0))
							{
								if (HasStructuredTypeMembers(dsoToModify, _name))
								{
									// ASK
									string stAsk = Strings.AskForChangeSubTypesMapCreateType;
									RenameMappingTypeDialog dlg = new RenameMappingTypeDialog(
										Strings.AskForChangeSubTypesMapCreateTypeTitle,
										stAsk);
									DialogResult dr = DialogResult.Yes;
									if (!_bNoDialog)
									{
										dr = dlg.ShowDialog(_editor);
									}
									// Yes cascades the new mode into the sub-types, and No changes
									// only this row. Cancel re-raises a change so the grid shows
									// the stored value again, then stops.
									if (dr != DialogResult.Cancel)
									{
										if (dr == DialogResult.Yes)
										{
											Hashtable changedSubTypes = new Hashtable();
											ChangeSubTypes(dsoToModify, appGuid, pcc, ii, stTypeName, _name, stNewMapCreateType,
												changedSubTypes, subActions, subActionsForTheEnd);
										}
									}
									else
									{
										this._model.RaiseChanged(
											this._parent,
											this._parent == null ? -1 : this._parent.GetIndex(this), this);
										return;
									}
								}
							}
						}
						// Rename-in-all-instances actions are placed after the sub-type
						// modifications.
						subActions.AddRange(subActionsForTheEnd);
						// All change flags are false, so RaiseChanged skips its dialog and only
						// records the undo batch with these sub actions.
						Modify(
						   delegate
						   {
							   MapCreateTypeInternal = value == null ? MapCreateType.MapToExisting : (MapCreateType)value;
						   },
						   false, false, false, subActions.ToArray());

						// Other rows are refreshed only when sub-types were changed.
						if (subActions.Count > 0)
						{
							// Update Views from Parent and Childs after back off
							_editor.UpdateMappingTypeNodes();
						}
					}
					break;

				case MappingTypesModel.Column.Name:
					if (_name != (string)value)
					{
						// The name is made unique before it is stored. The name-set flag stays
						// true afterwards.
						string stNewMappingName = CheckMappingNameAlreadyExisting(dsoToModify, (string)value);

						_bMappingTypeNameSet = true;
						Modify(
							delegate
							{
								_name = stNewMappingName;
							},
							false, true, false, null);
					}
					break;

				case MappingTypesModel.Column.RemoteName:
					if (_remoteName != (string)value)
					{
						Modify(
							delegate
							{
								_remoteName = (string)value;
							},
							false, false, true, null);
					}
					break;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// The delegate runs first so RaiseChanged sees the new values. An empty row becomes a real
		/// row through an insertion notice, and no undo is recorded for it here.
		/// </summary>
		protected void Modify(Action act, bool bLocalNameChanged, bool bNameChanged, bool bRemoteNameChanged, IUndoableAction[] actions)
		{
			act();
			if (_empty)
			{
				_empty = false;
				RaiseInserted();
			}
			else
			{
				RaiseChanged(bLocalNameChanged, bNameChanged, bRemoteNameChanged, actions);
			}
		}

		/// <summary>
		/// Compares the edited field with the stored mapping fetched by id and asks whether to
		/// rename in all instances: Yes adds that action, No keeps the edit local, Cancel returns
		/// without notifying the model or recording undo. It then notifies the model and records
		/// one undo action or a batch.
		/// </summary>
		private void RaiseChanged(bool bLocalNameChanged, bool bNameChanged, bool bRemoteNameChanged, IUndoableAction[] actions)
		{
			MappingTypesNodeBase mtnb = this;
			bool boolRenameAllInstance = false;
			bool bSetUndoAction = true;
			bool bSetUndoActionForName = false;
			string oldValue = string.Empty;
			string newValue = string.Empty;
			string stMessage = string.Empty;
			long id = ((IMappingNode)this).MappingId;

			if (bNameChanged
				|| bLocalNameChanged
				|| bRemoteNameChanged)
			{
				IMappingTypeBase pmappingType = _editor.GetImplementationObject(false).Mapping.GetMappingTypeById(id);
				if (pmappingType != null)
				{
					if (bNameChanged)
					{
						oldValue = pmappingType.Name;
						newValue = ((IMappingNode)this).MappingType;
						stMessage = string.Format(Strings.RenameMappingTypeNameMessage,
							oldValue, newValue);
					}
					else if (bLocalNameChanged)
					{
						oldValue = pmappingType.LocalType;
						newValue = ((IMappingNode)this).LocalName;


						// "A EXTENDS B" is split into local name A and base type B; text without
						// EXTENDS clears the base type. The message still shows the full text.
						if (newValue.Contains(" EXTENDS ") && (object)this != null)
                        {
							string[] extendsParts = Utilities.GetExtendsParts(newValue);
							mtnb.LocalName = extendsParts[0];
							mtnb.BaseTypeName = extendsParts[1];
						}
						else if ((object)this != null)
						{
							mtnb.BaseTypeName = string.Empty;
						}
						stMessage = string.Format(Strings.RenameLocalMappingTypeNameMessage,
							oldValue, newValue);
						// A structured row that creates new types cascades a local rename into its
						// sub-types. The remote branch below does the same for CreateToExisting
						// rows.
						if (this is MappingTypesNodeStructured
							&& ((MappingTypesNodeStructured)this).MapCreateType == MapCreateType.CreateNew)
						{
							stMessage = string.Format(Strings.RenameLocalMappingTypeNameMessage2, oldValue,
								newValue);
							boolRenameAllInstance = true;
						}
					}
					else if (bRemoteNameChanged)
					{
						oldValue = pmappingType.RemoteType;
						newValue = ((IMappingNode)this).RemoteName;
						stMessage = string.Format(Strings.RenameRemoteMappingTypeNameMessage,
							oldValue, newValue);
						if (this is MappingTypesNodeStructured
							&& ((MappingTypesNodeStructured)this).MapCreateType == MapCreateType.CreateToExisting)
						{
							stMessage = string.Format(Strings.RenameRemoteMappingTypeNameMessage2, oldValue,
								newValue);
							boolRenameAllInstance = true;
						}

					}

					RenameMappingTypeDialog dialog = new RenameMappingTypeDialog(null, stMessage);

					DialogResult dr = DialogResult.Yes;
					if (!_bNoDialog)
					{
						dr = dialog.ShowDialog(_editor);
					}

					if (dr == DialogResult.Cancel)
					{
						return;
					}
					if (dr == DialogResult.Yes)
					{
						bSetUndoActionForName = true;
					}

					IDataSourceObject dsoToModify = _editor.ObjectToModify;
					if (dsoToModify == null)
					{
						return;
					}

					// Cascades with the row's unchanged mode, using the new type name. An array
					// type or one without subelements adds no sub actions.
					if (boolRenameAllInstance)
					{
						MapCreateType mapCreateType = ((MappingTypesNodeStructured)this).MapCreateType;
						List<IUndoableAction> subActions = new List<IUndoableAction>();
						List<IUndoableAction> subActionsForTheEnd = new List<IUndoableAction>();

						Guid appGuid = Common.GetApplicationGuid(dsoToModify.MetaObject.ProjectHandle, dsoToModify.MetaObject.ObjectGuid);

						string stTypeName = _localName;
						if (mapCreateType == MapCreateType.CreateToExisting)
						{
							stTypeName = _remoteName;
						}

						IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
						bool bIsArray;
						IIdentifierInfo[] ii = pcc.FindSubelements(appGuid, stTypeName,
												FindSubelementsFlags.ExpandPointers
												| FindSubelementsFlags.ExpandArrays
												| FindSubelementsFlags.ExpandStructures,
												out bIsArray);
						if (!bIsArray && ii != null && ii.Length > 0)
						{
							Hashtable changedSubTypes = new Hashtable();
							ChangeSubTypes(dsoToModify, appGuid, pcc, ii, stTypeName, _name, mapCreateType,
								changedSubTypes, subActions, subActionsForTheEnd);
						}
						subActions.AddRange(subActionsForTheEnd);
						// Replaces any actions passed in with the collected cascade.
						actions = subActions.ToArray();
					}
				}
			}

			bool bUndoActionSet = false;
			if (bSetUndoAction)
			{
				// A batch always holds the modify action first, then the given actions, then the
				// rename in all instances if Yes was chosen.
				_model.RaiseChanged(_parent, _parent == null ? -1 : _parent.GetIndex(this), this);
				if (actions == null || actions.Length == 0)
				{
					_editor.PerformUndoAction(
					  new ModifyMappingTypeUndoAction(_editor, this, true));
				}
				else
				{
					List<IUndoableAction> subUndoActions = new List<IUndoableAction>();
					subUndoActions.Add(new ModifyMappingTypeUndoAction(_editor, this, true));
					subUndoActions.AddRange(actions);
					if (bSetUndoActionForName)
					{
						bUndoActionSet = true;
						subUndoActions.Add(new ModifyMappingTypeNameInAllInstancesUndoAction(this._editor, this, oldValue,
							bLocalNameChanged, bNameChanged, bRemoteNameChanged));
					}

					_editor.PerformUndoActions(subUndoActions.ToArray(),
					  true);
				}
			}

			// Without a batch, the rename in all instances is recorded as its own undo action
			// after the modify action.
			if (bSetUndoActionForName
				&& !bUndoActionSet)
			{
				_editor.PerformUndoAction(new ModifyMappingTypeNameInAllInstancesUndoAction(this._editor, this, oldValue,
				bLocalNameChanged, bNameChanged, bRemoteNameChanged));
			}

			// Update Views from Parent and Childs after back off
			if (boolRenameAllInstance)
			{
				_editor.UpdateMappingTypeNodes();
			}
		}

		/// <summary>
		/// Announces the row to the model, using index -1 when there is no parent.
		/// </summary>
		private void RaiseInserted()
		{
			_model.RaiseInserted(_parent, _parent == null ? -1 : _parent.GetIndex(this), this);
		}

		#endregion
	}

	/// <summary>
	/// Holds its own map/create mode and allows both mode changes and renames. Unlike the base
	/// constructor, it needs a non-null mapping.
	/// </summary>
	internal class MappingTypesNodeStructured : MappingTypesNodeBase
	{
		private MapCreateType _mapCreateType;

		internal MappingTypesNodeStructured(DataSourceEditor editor, MappingTypesModel model, IMappingTypeStructured mapping)
			: base(editor, model, mapping)
		{
			_mapCreateType = mapping.MapCreateType;
		}

		protected override MapCreateType MapCreateTypeInternal
		{
			get { return _mapCreateType; }
			set { _mapCreateType = value; }
		}

		internal override bool CanMapOrCreate { get { return true; } }

		internal override bool CanRename { get { return true; } }
	}

	/// <summary>
	/// Scalar rows have no mode, returning None and throwing on set, and allow neither mode changes
	/// nor renames.
	/// </summary>
	internal class MappingTypesNodeScalar : MappingTypesNodeBase
	{
		internal MappingTypesNodeScalar(DataSourceEditor editor, MappingTypesModel model, IMappingTypeScalar mapping)
			: base(editor, model, mapping)
		{
		}

		protected override MapCreateType MapCreateTypeInternal
		{
			get { return MapCreateType.None; }
			set { throw new InvalidOperationException("Unexpected call to MapCreateType"); }
		}

		internal override bool CanMapOrCreate { get { return false; } }

		internal override bool CanRename { get { return false; } }
	}

	/// <summary>
	/// Starts empty even when given a mapping. Its mode is fixed, but its name column stays
	/// editable.
	/// </summary>
	internal class MappingTypesNodeEmpty : MappingTypesNodeBase
	{
		internal MappingTypesNodeEmpty(DataSourceEditor editor, MappingTypesModel model, IMappingTypeScalar mapping)
			: base(editor, model, mapping)
		{
			_empty = true;
		}

		protected override MapCreateType MapCreateTypeInternal
		{
			get { return MapCreateType.None; }
			set { throw new InvalidOperationException("Unexpected call to MapCreateType"); }
		}

		internal override bool CanMapOrCreate { get { return false; } }

		internal override bool CanRename { get { return true; } }
	}
}
