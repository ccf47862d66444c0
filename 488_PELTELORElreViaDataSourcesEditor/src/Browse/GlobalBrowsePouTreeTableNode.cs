/*
 * Holds the tree node for the global namespace and keeps the data source's toplevel mappings in
 * line with its configured global variables. ProcessToplevel reads the configured children of the
 * shared global signature. It then removes mappings for child nodes that are no longer configured,
 * and adds every configured one through AddRemoveBrowseVariableGlobal. That method builds a
 * candidate toplevel mapping and removes it, appends it, or puts it in place of an existing
 * mapping with the same remote name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{
	/// <summary>
	/// Descriptions of g_variables belonging to namespace <code>global</code>
	/// </summary>
	internal class GlobalBrowsePouTreeTableNode : BrowsePouTreeTableNode
	{
		/// <summary>
		/// Static, so every instance of this node and ProcessToplevel share one signature object.
		/// </summary>
		public static GlobalBrowseSignature _globalSignature = new GlobalBrowseSignature();

		internal GlobalBrowsePouTreeTableNode(SignatureType sigType, AbstractBrowsePouContainerTreeTableNode parent, Hashtable htTypesReferencedByNode) 
			: base(sigType, _globalSignature, parent, true, htTypesReferencedByNode)
		{
		}

		internal override Icon Icon { get { return CommonIcons.GlobeSmall; } }

		internal void AddGlobalChild(SignatureType sigType, IBrowseVariable variable, Hashtable htTypesReferencedByNode)
		{
			GetOrCreateNode(
				sigType, variable, variable as IBrowseSignature,
				ref _bChangedDuringLastUpdate, htTypesReferencedByNode);
		}

		internal override void ProcessDataTypes(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo, bool bChecked)
		{
			base.ProcessDataTypes(dso, typeGenerationInfo, bChecked);
		}

		internal override void ProcessToplevel(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo)
		{
			// Initialize Toplevel Variables that can be mapped

			List<IBrowseVariable> listGlobalVars = new List<IBrowseVariable>();
			WriteConfiguredChildrenToList(_globalSignature, listGlobalVars, typeGenerationInfo.FillObjectStructured);

			// The removal scan is skipped when the list and the child nodes have equal counts.
			if (listGlobalVars.Count != _variables.Count)
			{
				//Remove tree entries that cannot be mapped
				foreach (AbstractBrowseTreeTableNode node in _variables.Values)
				{
					if (node is BrowseVariableTreeTableNode)
					{
						IBrowseVariable browseVariable = (node as BrowseVariableTreeTableNode).BrowseVariable;
						if (!listGlobalVars.Contains(browseVariable))
						{
							AddRemoveBrowseVariableGlobal(dso, typeGenerationInfo, browseVariable, true);
						}
					}
					else if (node is BrowsePouTreeTableNode)
					{
						// POU children carry their variable as the signature, hence the cast.
						IBrowseVariable browseVariable = (node as BrowsePouTreeTableNode).Signature as IBrowseVariable;

						if (!listGlobalVars.Contains(browseVariable))
						{
							AddRemoveBrowseVariableGlobal(dso, typeGenerationInfo, browseVariable, true);
						}
					}
				}
			}

			//Add missing Toplevel Variables
			foreach (IBrowseVariable browseVariable in listGlobalVars)
			{
				// Variables that already have a matching mapping are left alone by the add path,
				// so calling this for every listed variable adds only the missing ones.
				AddRemoveBrowseVariableGlobal(dso, typeGenerationInfo, browseVariable, false);
			}
		}

		protected void AddRemoveBrowseVariableGlobal(IDataSourceObject dso, TypeGenerationInfo typeGenerationInfo, IBrowseVariable variable, bool bRemove)
		{
			// Pointer and reference variables return before any lookup, so they are neither added
			// nor removed.
			if (variable.TypeCode == "POINTER" || variable.TypeCode == "REFERENCE")
			{
				//Cannot map pointers as toplevel variables
				return;
			}

			string strTypeCode = Utilities.TryGetTypeCodeOfVariable(variable, typeGenerationInfo);
			if (strTypeCode == null)
			{
				// Without a type code, removal is silently ignored but adding throws.
				if (bRemove) return; // should not contain
				throw new Exception(string.Format("Internal Error: Cannot add variable without type {0}.", variable));
			}

			// Types without an entry in type2Mapping are skipped silently.
			if (typeGenerationInfo.type2Mapping.ContainsKey(strTypeCode))
			{
				IMappingInstanceBase currentInstanceMapping = null;
				int currentInstanceMappingIndex = 0;
				// Finds the existing mapping whose remote name equals the variable's plain name,
				// counting its position for an in-place replacement.
				foreach (IMappingInstanceBase mapping in dso.Mapping.ToplevelMappings.Mappings)
				{
					if (mapping.RemoteVariableName.Equals(variable.Name))
					{
						currentInstanceMapping = mapping;
						break;
					}
					++currentInstanceMappingIndex;
				}

				bool bSwapping = false;
				if (currentInstanceMapping != null)
				{
					IMappingTypeBase currentTypeMapping = dso.Mapping.GetMappingTypeByName(currentInstanceMapping.MappingTypeName);
					// Differing local and remote names set bSwapping, which makes the add path
					// append instead of replacing in place.
					if (!currentInstanceMapping.LocalVariableName.Equals(currentInstanceMapping.RemoteVariableName))
					{
						bSwapping = true;
					}
				}

				if (strTypeCode != null && strTypeCode.Length > 0)
				{
					string strType = variable.Type;
					if (string.IsNullOrEmpty(strType)) strType = variable.TypeCode;

					// The candidate uses the plain name as local and the possibly dot-prefixed
					// name as remote; it serves both for the containment test and as the item
					// added.
					IMappingInstanceBase newInstanceMapping = dso.Factory.CreateMappingInstanceToplevel(
						strType,
						variable.Name,					// Local
						GetToplevelRemoteVariableName(dso, variable),   // Remote
						MapCreateType.MapToExisting, variable.AccessRight, variable.MaximalAccessRight);

					IMappingInstanceBase resultMapping = null;
					if (bRemove)
					{
						if (ContainsMappingInstance(dso.Mapping.ToplevelMappings, newInstanceMapping, out resultMapping))
						{
							//remove item
							dso.Mapping.ToplevelMappings.RemoveMappingById(resultMapping.Id);
						}
					}
					else if (!ContainsMappingInstance(dso.Mapping.ToplevelMappings, newInstanceMapping, out resultMapping))
					{
						//add item
						if (currentInstanceMapping != null && !bSwapping)
						{
							// Removing and then inserting at the same index keeps mapping order;
							// e.g. a match at index 2 is replaced at index 2.
							dso.Mapping.ToplevelMappings.RemoveMappingById(currentInstanceMapping.Id);
							dso.Mapping.ToplevelMappings.InsertMapping(newInstanceMapping, currentInstanceMappingIndex);
						}
						else
						{
							dso.Mapping.ToplevelMappings.AddMapping(newInstanceMapping);
						}
					}
				}
			}
		}

		private static string GetToplevelRemoteVariableName(IDataSourceObject dso, IBrowseVariable variable)
		{
			bool bIsGlobal = true;
			IProviderSettings2 ps2 = dso.ProviderSettings as IProviderSettings2;
			// Defaults to the global-scope form when the provider settings do not implement
			// IProviderSettings2.
			if (ps2 != null) bIsGlobal = ps2.TopLevelVariablesAsGlobalScopeExpression;
			
			// For example, "Speed" becomes ".Speed" in the global-scope form.
			return bIsGlobal ? ("." + variable.Name) : variable.Name;
		}
	}
}
