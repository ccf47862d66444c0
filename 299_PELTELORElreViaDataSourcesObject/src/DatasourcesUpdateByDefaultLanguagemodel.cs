/*
 * Generates the code that fills the default-update table for all data sources. DoCreate sorts each
 * source's update-by-default paths and resolves each one with a LeafChecker. It emits one table
 * entry per path, with a pointer to the path string and the source index, and a counter shared by
 * all sources numbers the entries. A path that is not a leaf gets an expand flag, and every path
 * nested under it is put in a per-source table so that later sorted paths under it are skipped.
 * Finally the array and its count are declared and handed to the datasources instance. TryRemove
 * drops the language models generated for the program, its caller and the GVL.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    internal class DatasourcesUpdateByDefaultLanguagemodel : DatasourcesLanguagemodelBase
    {
		internal DatasourcesUpdateByDefaultLanguagemodel(DataSourcesObject dso, LanguageModelHelper lmh, ILanguageModelBuilderHelper lmbh, IProgramBuilder program)
			: base(dso, lmh, lmbh, program)
		{

		}

		/// <summary>
		/// The program is placed in call slot 600.
		/// </summary>
		protected override int GlobalInitCallSlot
		{
			get { return LMC.CallSlots.UpdateByDefaultProgram; }
		}

		/// <summary>
		/// Only records paths, it emits nothing. It marks stCurrent and, recursing through nested
		/// structured mapping types, every member path such as "s.a.b", so that
		/// AddUpdateByDefaultEntry skips them later.
		/// </summary>
		private void AddUpdateByDefaultStructured(IDataSourceObject dso, string stCurrent, Hashtable htAddedEntries, IMappingTypeStructured structuredMapping)
		{
			if (!htAddedEntries.ContainsKey(stCurrent))
			{
				htAddedEntries.Add(stCurrent, null);
			}

			foreach (IMappingInstanceBase member in structuredMapping.Mappings.Mappings)
			{
				IMappingTypeBase type = dso.Mapping.GetMappingTypeByName(member.MappingTypeName);
				string stStructuredName = stCurrent + "." + member.LocalVariableName;

				if (type is IMappingTypeStructured)
				{
					AddUpdateByDefaultStructured(dso, stStructuredName, htAddedEntries, type as IMappingTypeStructured);
				}
				else
				{
					if (!htAddedEntries.ContainsKey(stStructuredName))
					{
						htAddedEntries.Add(stStructuredName, null);
					}
				}
			}
		}

		/// <summary>
		/// Skips a path that was already covered or not found. Otherwise it emits one expanding
		/// entry, then registers all nested members only when the path resolves to a mapping type.
		/// </summary>
		private void AddUpdateByDefaultAll(bool bFound, IDataSourceObject dso, string stCurrent, int iDataSourceIndex, Hashtable htAddedEntries, ref int iCount)
		{
			if (htAddedEntries.ContainsKey(stCurrent) || !bFound)
			{
				return;
			}

			AddUpdateByDefaultEntry(bFound, stCurrent, iDataSourceIndex, true, htAddedEntries, ref iCount);

			string[] stSplit = stCurrent.Split('.');
			IMappingTypeBase type = Utilities.FindMappingTypeFromPath(dso, stSplit, false);

			if (type != null)
			{
				AddUpdateByDefaultStructured(dso, stCurrent, htAddedEntries, type as IMappingTypeStructured);
			}

			return;
		}

		/// <summary>
		/// Returns without output for an unresolved or already covered path. It does not add
		/// stCurrent to the table itself; the callers and AddUpdateByDefaultStructured do that.
		/// </summary>
		private void AddUpdateByDefaultEntry(bool bFound, string stCurrent, int iDataSourceIndex, bool bExpand, Hashtable htAddedEntries, ref int iCount)
		{
			if (htAddedEntries.ContainsKey(stCurrent) || !bFound)
			{
				return;
			}

			// Turns "a.[2].b" into "a[2].b"; with the newer compiler, spaces are also removed.
			var value = stCurrent.Replace(".[", "[");
			if (CompilerVersions.GE_V35_13) // remove obsolete spaces
				value = value.Replace(" ", "");

			IExpression aus =
				_lmbh.CreateLiteralArrayAccess("updateByDefaultArr", iCount);

			// Each of the three component accesses starts from aus or from a Dup of it, not from
			// the same node.
			IExpression diDatasourceIndex = _lmbh.Compo(aus, "iDatasourceIndex");
			IExpression pString = _lmbh.Compo(_lmbh.Dup(aus), "pString");
			IExpression xExpand = _lmbh.Compo(_lmbh.Dup(aus), "xExpand");

			IExpression psVarname = _lmbh.Var(string.Format("updateByDefault{0}", iCount));

			// Sets updateByDefaultArr[n].iDatasourceIndex to the source's position i and .pString
			// to the pointer variable updateByDefaultn. xExpand is set only when bExpand is true.
			_program.AddStatement(null, _lmbh.Assign(diDatasourceIndex, _lmbh.Lit(iDataSourceIndex)));
			_program.AddStatement(null, _lmbh.Assign(pString, psVarname));
			if (bExpand)
			{
				_program.AddStatement(null, _lmbh.Assign(xExpand, _lmbh.LMB.CreateLiteralExpression(null, bExpand)));
			}

			// Declares updateByDefaultn as a local POINTER TO STRING(1024), set to ADR of the path
			// literal.
			_program.AddVariableDeclaration(null, VarFlag.Local, string.Format("updateByDefault{0}", iCount), string.Format("POINTER TO STRING(1024)"),
												_lmbh.Adr(_lmbh.LMB.CreateLiteralExpression(null, string.Format("{0}", value))));

			// iCount is passed by ref and never reset between sources, so entry indices keep
			// counting across all data sources.
			++iCount;

			return;
		}

		/// <summary>
		/// Paths are sorted so that a parent such as "a" comes before "a.b". Once the parent is
		/// expanded, the child is found in htAddedEntries and skipped.
		/// </summary>
		protected override void DoCreate()
		{
			int iCount = 0;

			_program.AddStatement(null, _lmbh.LMB.CreatePragmaStatement2(null, "implicit on"));
			IExpression dsInst = _lmbh.Compo(LMC.DatasourcesInstancesProgram, LMC.DatasourcesInstance);

			int i = 0;
			foreach (IDataSourceObject dso in Datasources)
			{
				List<string> allEntries = new List<string>();
				Hashtable htAddedEntries = new Hashtable();
				foreach (string entry in dso.UpdateByDefault.Keys)
				{
					allEntries.Add(entry);
				}
				allEntries.Sort();

				var lc = new LeafChecker();
				for (int ii = 0; ii < allEntries.Count; ++ii)
				{
					string stCurrent = allEntries[ii];
					var aStArray = stCurrent.Replace(" ", "").Split('.');
					// Spaces are removed before splitting the path for the check. bFound false
					// means the path did not resolve, and both emit paths then do nothing.
					var leaf = lc.IsLeaf(dso, aStArray, out var bFound);

					if (leaf)
					{
						AddUpdateByDefaultEntry(bFound, stCurrent, i, false, htAddedEntries, ref iCount);
					}
					else
					{
						AddUpdateByDefaultAll(bFound, dso, stCurrent, i, htAddedEntries, ref iCount);
					}
				}

				// i is the data source's position in Datasources and is stored as
				// iDatasourceIndex.
				++i;
			}

			// array am Ende monomorph erstellen
			_program.AddVariableDeclaration(null, VarFlag.Local, LMC.UpdateByDefaultArray, string.Format("ARRAY[0..{0}] OF {1}", iCount - 1, LMC.UpdateByDefaultItem));
			// The array bound is iCount - 1, so with 5 entries it is ARRAY[0..4].
			_program.AddVariableDeclaration(null, VarFlag.Local, LMC.UpdateByDefaultCount, TypeClass.UINT, _lmbh.Lit(iCount));

			// Passes the entry count and the array address to
			// __datasourcesInstances.dsInst._defaultUpdateItems.
			_program.AddStatement(null, _lmbh.CreateAssignToCompo(_lmbh.Compo(_lmbh.Dup(dsInst), "_defaultUpdateItems"),
																 "diUpdateItems", _lmbh.Lit(iCount)));
			_program.AddStatement(null, _lmbh.CreateAssignToCompo(_lmbh.Compo(_lmbh.Dup(dsInst), "_defaultUpdateItems"),
																 "ppItems", _lmbh.Adr(_lmbh.Var(LMC.UpdateByDefaultArray))));

			_program.AddStatement(null, _lmbh.LMB.CreatePragmaStatement2(null, "implicit off"));
		}

		/// <summary>
		/// Each of the three parts that is set is removed by a version-5 name-based GUID built from
		/// the plugin GUID, the object's GUID and the part's name, so the same inputs always give
		/// the same GUID.
		/// </summary>
		internal void TryRemove()
		{
			if (_program != null)
			{
				var guid = GuidHelper.CreateNameBasedGuid(Utilities.PLUGIN_GUID, _dso.MetaObject.ObjectGuid, _program.Name, GuidHelper.UUIDVersion.Five);
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_dso.MetaObject.ProjectHandle, guid);
			}

			if(_programCaller!=null)
			{
				var guid = GuidHelper.CreateNameBasedGuid(Utilities.PLUGIN_GUID, _dso.MetaObject.ObjectGuid, _programCaller.Name, GuidHelper.UUIDVersion.Five);
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_dso.MetaObject.ProjectHandle, guid);
			}
			//VarDecl GVLSymbols entfernen
			if (_gvl != null)
			{
				var guid = GuidHelper.CreateNameBasedGuid(Utilities.PLUGIN_GUID, _dso.MetaObject.ObjectGuid, _gvl.Name, GuidHelper.UUIDVersion.Five);
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_dso.MetaObject.ProjectHandle, guid);
			}
		}
	}
}
