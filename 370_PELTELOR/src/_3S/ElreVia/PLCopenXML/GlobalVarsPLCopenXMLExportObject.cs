/*
 * Exports a global variable list object as a PLCopenXML variable list. Export takes the object's
 * compiled signature. If there is none and the object is excluded from build, it builds one from
 * the source instead. It drops variables whose names contain a double underscore, groups the rest
 * by their VarListAttributes and hands everything to the shared ExportVarList helper. When the
 * variables form more than one attribute group, or child objects exist, it also passes
 * AddGVLAdditionalData as a callback. That callback opens addData if it is not open yet, then
 * writes every group as a mixed-attributes entry and each marked property child as a property
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using PELTELOR.ElreVia.PLCopenXML2;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.GVLObject;

using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.PLCopenXML
{
	/// <summary>
	/// This class represents a project global variables list export object
	/// </summary>
	internal class GlobalVarsPLCopenXMLExportObject : AbstractPLCopenXMLExportObject
	{
		private IGVLObject _gvlObject;
		private IPLCopenXMLExportObject[] _children;

		/// <summary>
		/// Constructor for a project global variables list export object
		/// </summary>
		/// <param name="parent">The parent export object</param>
		/// <param name="nProjectHandle">The handle of the project the object belongs to</param>
		/// <param name="objectGuid">The object guid of the object</param>
		/// <param name="gvlObject">The gvl object for this object</param>
		internal GlobalVarsPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IGVLObject gvlObject)
			: base(parent, nProjectHandle, objectGuid)
		{
			_children = CreateChildObjects(nProjectHandle, objectGuid);
			_gvlObject = gvlObject;
		}

		#region IPLCopenXMLExportObject Members

		/// <summary>
		/// Gets the export objects's children
		/// </summary>
		/// <returns>The export object's children</returns>
		public override IPLCopenXMLExportObject[] Children
		{
			get { return _children; }
		}

		/// <summary>
		/// Gets the type of the export object
		/// </summary>
		public override PLCopenXMLObjectType Type
		{
			get { return PLCopenXMLObjectType.GlobalVariableList; }
		}

		/// <summary>
		/// Gets a value indicating whether the object can only be exported when its parent is exported.
		/// </summary>
		public override bool RequiresParentObject
		{
			get { return false; }
		}

		#endregion
		
		#region AbstractPLCopenXMLExportObject Members

		/// <summary>
		/// Performes the export of this export object to the given writer
		/// </summary>
		/// <param name="writer">The xml-writer where the object is exported to</param>
		/// <param name="settings">The export settings</param>
		/// <param name="reporter">The export reporter</param>
		internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
		{
			ISignature signature = FindSignature(this.ObjectGuid);
			IBuildProperty buildProperty = this._gvlObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
			IObjectProperty propSil2EvlExcluded = this._gvlObject.MetaObject.GetProperty(GUID_SIL2EVLOBJECT_PROPERTY);
            if (signature == null && IsExcludedFromBuild(this._gvlObject.MetaObject))
            {
                // The object wasn't built - obtain objects information from the source
                signature = CreateSignature(this._gvlObject.MetaObject);
            }
			// Null here means no compiled signature was found, and none could be built from source
			// either, because the object is not excluded from build. The error is reported and the
			// method returns before writing anything, so no partial element appears in the output.
			if (signature == null)
			{
				reporter.ReportError(this.ProjectHandle, this.ObjectGuid, Properties.Resources.ExportError_SignatureMissing);
				return;
			}
			// standardAttrs takes the attributes of the first variable that is kept. allScopes is
			// only created at that point, so it stays null when the list has no exportable
			// variables.
			VarListAttributes standardAttrs = null;
			bool bMixedVarListAttributes = false;
			LList<IVariable> allVariables = new LList<IVariable>();
			LDictionary<VarListAttributes, LList<IVariable>> allScopes = null;
			foreach (IVariable variable in signature.All)
			{
                // Names containing "__" mark internal variables; they are left out of both the
                // flat list and the attribute groups.
                if(variable.OrgName.Contains("__"))
                {
                    continue; //internal variable (e.g. internal placeholder variable for method call)
                }
				// Computed for every variable and used as the dictionary key below. Variables land
				// in the same group only when their VarListAttributes compare equal.
				VarListAttributes attrs = new VarListAttributes(variable);
				if(standardAttrs == null)
				{
					standardAttrs = new VarListAttributes(variable);
					allScopes = new LDictionary<VarListAttributes, LList<IVariable>>();
				}
				else if(!bMixedVarListAttributes)
				{ 
					// The flag makes the warning fire at most once per list. Example: variables
					// with public, private and private attributes give one warning, at the second
					// variable, and two groups.
					if(!attrs.Equals(standardAttrs))
					{
						reporter.ReportWarning(this.ProjectHandle, ObjectGuid, Properties.Resources.ExportWarning_MixedVariableAttributesInGlobalVarList);
						bMixedVarListAttributes = true;
					}
				}

				allVariables.Add(variable);

				LList<IVariable> scopeVariables = null;
				if(!allScopes.TryGetValue(attrs, out scopeVariables))
				{
					scopeVariables = new LList<IVariable>();
					allScopes[attrs] = scopeVariables;
				}
				scopeVariables.Add(variable);
			}

            // An empty list still exports, using default "globalVars" attributes.
            if (standardAttrs == null)
			{
				standardAttrs = new VarListAttributes("globalVars");
			}
			// Only the presence of the property is checked, not its value.
			if(propSil2EvlExcluded != null)
			{
                standardAttrs.SIL2EVL = true;
			}

            // comment
            string comment = null;
            // The list comment is only read when the signature also implements ISignature3 and the
            // comment is non-empty; otherwise null is passed on.
            if (signature is ISignature3 && !string.IsNullOrEmpty(((ISignature3)signature).Comment))
            {
                comment = ((ISignature3)signature).Comment;
            }

            // additional data
            AddDataCollector additionalDataCollector = null;
            // With a single attribute group and no children, the collector stays null, and this
            // class adds no addData of its own.
            if ((allScopes != null && allScopes.Count > 1) || _children != null)
            {
                additionalDataCollector = new AddDataCollector(AddGVLAdditionalData);
            }

            ExportVarList(writer, allScopes, standardAttrs, this.Name, allVariables, comment, ProjectHandle, ObjectGuid, signature, _children, buildProperty, _gvlObject.Interface, settings, additionalDataCollector, reporter);
        }

        /// <summary>
        /// additional data callback function for AbstractPLCopenXMLExportObject.AddDataCollector
        /// </summary>
        protected static void AddGVLAdditionalData(XmlWriter writer, LDictionary<VarListAttributes, LList<IVariable>> allScopes, VarListAttributes attrs, string stVarListName, IList<IVariable> varList, int nProjectHandle, Guid objectGuid, ISignature signature, IPLCopenXMLExportObject[] children, IBuildProperty buildProperty, IVarDeclObject varDeclObject, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter, ref bool bAddDataWritten)
        {
            // A single group is already described by the standard attributes, so the per-group
            // breakdown is only written for two or more groups.
            if (allScopes != null && allScopes.Count > 1)
            {
                // gvl has distinct var section access specifiers (private / public / (I)Protected)
                // write mixed attrs global vars additional data in this case
                if (!bAddDataWritten)
                {
                    // bAddDataWritten is shared by ref, so addData is opened at most once across
                    // all writers that use the flag. This method never closes addData itself.
                    writer.WriteStartElement("addData");
                    bAddDataWritten = true;
                }
                writer.WriteStartElement("data");
                writer.WriteAttributeString("name", "http://www.vendor.example/plcopenxml/mixedattrsvarlist");
                writer.WriteAttributeString("handleUnknown", "implementation");
                writer.WriteStartElement("MixedAttrsVarList");
                foreach (KeyValuePair<VarListAttributes, LList<IVariable>> entry in allScopes)
                {
                    VarListAttributes currentAttrs = entry.Key;
                    LList<IVariable> currentVariables = entry.Value;
                    // The element name is the Scope string itself, so each scope value becomes an
                    // XML element name.
                    writer.WriteStartElement(currentAttrs.Scope);
                    if (!string.IsNullOrEmpty(stVarListName))
                    {
                        writer.WriteAttributeString("name", stVarListName);
                    }
                    if (currentAttrs.Constant)
                    {
                        writer.WriteAttributeString("constant", "true");
                    }
                    if (currentAttrs.Retain)
                    {
                        writer.WriteAttributeString("retain", "true");
                    }
                    if (currentAttrs.Persistent)
                    {
                        writer.WriteAttributeString("persistent", "true");
                    }

                    foreach (IVariable currentVar in currentVariables)
                    {
                        writer.WriteStartElement("variable");
                        writer.WriteAttributeString("name", currentVar.OrgName);
                        if (currentVar.Address != null)
                        {
                            writer.WriteAttributeString("address", currentVar.Address.ToString());
                        }
                        ExportPPXDataType(writer, "type", currentVar.Type, nProjectHandle, objectGuid, reporter);
                        if (currentVar.Initial != null)
                        {
                            ExportPPXValue(writer, "initialValue", currentVar.Initial);
                        }
                        // wrote is passed through the assignment, attribute and data helpers in
                        // turn. The closing element below is only written when at least one of
                        // them set it.
                        bool wrote = false;
                        ExportInputAssignments(writer, currentVar, ref wrote);
                        ExportAttributes(writer, currentVar, ref wrote);

                        LList<IData> allData = new LList<IData>();
                        // Every registered provider may add data for the variable; a null result
                        // from a provider is skipped.
                        foreach (IPLCopenXMLAddDataProviderCommon addDataProvider in APEnvironment.AddDataProviders)
                        {
                            IData[] addDataVar = addDataProvider.GetAddDataVariable(nProjectHandle, objectGuid, currentVar, reporter);
                            if (addDataVar != null)
                            {
                                allData.AddRange(addDataVar);
                            }
                        }
                        WriteDataElements(writer, allData.ToArray(), ref wrote);

                        if (wrote)
                        {
                            writer.WriteEndElement();
                        }

                        // comment
                        if (!string.IsNullOrEmpty(currentVar.Comment))
                        {
                            ExportDocumentation(writer, currentVar.Comment);
                        }
                        writer.WriteEndElement(); //variable
                    } // foreach (IVariable currentVar in currentVariables)
                    writer.WriteEndElement(); //Scope e.g. <Public>
                }
                writer.WriteEndElement(); //MixedAttrsVarList
                writer.WriteEndElement(); //data
            } // if (allScopes != null && allScopes.Count > 1)

            if (children != null)
            {
                if (!bAddDataWritten)
                {
                    writer.WriteStartElement("addData");
                    bAddDataWritten = true;
                }
                // Only children of type Property that are marked for export are written here.
                // Every other child is ignored by this callback.
                foreach (IPLCopenXMLExportObject child in children)
                {
                    // The as-cast skips any child that does not derive from
                    // AbstractPLCopenXMLExportObject, since Export and MarkedForExport are only
                    // reachable through that type.
                    AbstractPLCopenXMLExportObject o_child = child as AbstractPLCopenXMLExportObject;
                    if (o_child != null && o_child.Type == PLCopenXMLObjectType.Property)
                    {
		            	if(o_child.MarkedForExport)
                        {
                            writer.WriteStartElement("data");
                            writer.WriteAttributeString("name", "http://www.vendor.example/plcopenxml/property");
                            writer.WriteAttributeString("handleUnknown", "implementation");
                            o_child.Export(writer, settings, reporter);
                            writer.WriteEndElement();
                        }
                    }
                }
            }
        }

        #endregion
	}
}
