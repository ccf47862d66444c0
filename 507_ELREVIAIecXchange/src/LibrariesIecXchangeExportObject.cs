/*
 * Writes the library manager's contents as a Libraries element. It holds one Library element per
 * library with its name, namespace, optional extended attributes and parameter values, then a
 * LibraryParameters section, then a PlaceholderRedirections section. Optional data is read only
 * when the library manager or item implements the matching extended interface, and each section is
 * left out when it has nothing to show. As initialised, bNotImplementedYet makes CanBeExported
 * return false and makes Export stop after a not-supported warning, before any of this runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;

namespace ELREVIA.IecXchange
{
    internal class LibrariesIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        /// <summary>
        /// A placeholder whose resolver equals this GUID gets no resolverGuid attribute; any other
        /// resolver is written out.
        /// </summary>
        private static readonly Guid GUID_PLACEHOLDERRESOLUTION = new Guid("{b303f5ce-75ff-4668-a777-7da8debb449c}");
        
        readonly ILibManObject _libManObject;

        /// <summary>
        /// Starts true; while set, Export only warns and CanBeExported reports the object as not
        /// exportable.
        /// </summary>
        internal bool bNotImplementedYet = true;

        internal LibrariesIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, ILibManObject libManObject) : base(parent, node)
        {
            _libManObject = libManObject;
        }

        public override IecXchangeObjectType Type
        {
            get { return IecXchangeObjectType.LibraryManager; }
        }

        internal override bool CanBeExported(out string reason)
        {
            reason = string.Format(Resources.ExportWarning_NotSupportedByNorm, "Libraries", this.Name);
            return !bNotImplementedYet;
        }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            // Marked as exported before any check, so the flag is set even when nothing is
            // written.
            HasBeenExported = true;
            if (!MarkedForExport)
                return;

            if (bNotImplementedYet)
            {
                reporter.ReportWarning(ProjectHandle, ObjectGuid, string.Format(Resources.ExportWarning_NotSupportedByNorm, "Libraries", this.Name));
                return;
            }

            XElement elemLibraries = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Libraries");
            elem.Add(elemLibraries);

            foreach (ILibManItem lmi in _libManObject.GetAllLibraries(false))
            {
                XElement elemLibrary = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Library",
                                                new XAttribute("name", lmi.Name),
                                                new XAttribute("namespace", lmi.Namespace));
                elemLibraries.Add(elemLibrary);

                ExportLibManItemAttributes(elemLibrary, lmi);

                // Without ILibManObject11 the null-conditional call gives null, and the library
                // gets no nested parameter table; an empty dictionary is skipped as well.
                Dictionary<string, IExpression> parameterValues = (_libManObject as ILibManObject11)?.GetParameterValues(lmi.Name);
                if (parameterValues != null && parameterValues.Count > 0)
                {
                    ExportParameterTable(elemLibrary, parameterValues);
                }
            }

            // Runs after the loop, so the LibraryParameters section follows all Library elements;
            // it lists one parameter table per library id that ILibManObject11 reports as having
            // parameter values.
            ExportParameterTables(elemLibraries);

            ExportPlaceholderRedirections(elemLibraries);
        }

        /// <summary>
        /// Each optional interface adds its own attributes, and an item can implement several, so
        /// the checks are independent rather than else-if. Booleans go through XmlConvert, which
        /// writes lowercase true or false.
        /// </summary>
        private static void ExportLibManItemAttributes(XElement elem, ILibManItem lmi)
        {
            if(lmi is IExtendedLibManItemAttributes eliai)
            {
                elem.SetAttributeValue("hideWhenReferencedAsDependency", XmlConvert.ToString(eliai.HideWhenReferencedAsDependency));
                elem.SetAttributeValue("publishSymbolsInContainer", XmlConvert.ToString(eliai.PublishSymbolsInContainer));
            }

            if (lmi is IExtendedLibManItemAttributes2 eliai2)
            {
                elem.SetAttributeValue("systemLibrary", XmlConvert.ToString(eliai2.SystemLibrary));
            }

            if (lmi is IExtendedLibManItemAttributes3 eliai3)
            {
                elem.SetAttributeValue("linkAllContent", XmlConvert.ToString(eliai3.LinkAllContent));
            }

            if (lmi is IPlaceholderLibManItem pi)
            {
                // SetAttributeValue with a null value removes the attribute, so a null default
                // resolution writes nothing.
                elem.SetAttributeValue("defaultResolution", pi.DefaultResolution);
            }

            if (lmi is IPlaceholderLibManItem2 pi2 && pi2.ResolverGuid != GUID_PLACEHOLDERRESOLUTION)
            {
                elem.SetAttributeValue("resolverGuid", pi2.ResolverGuid.ToString());
            }
        }

        private void ExportParameterTables(XElement elem)
        {
            if(!(_libManObject is ILibManObject11 lmo11))
                return;

            IEnumerable<string> libIds = lmo11.GetAllLibrariesWithParameterValues();
            // When no library has parameter values, no LibraryParameters element is written at
            // all.
            if (!libIds.Any())
                return;
                
            XElement elemParameterValues = new XElement(IecXchangeNamespaces.NS_DEFAULT + "LibraryParameters");
            elem.Add(elemParameterValues);

            foreach (var stLibraryId in libIds)
                ExportParameterTable(elemParameterValues, lmo11, stLibraryId);
        }

        /// <summary>
        /// Wraps one library's parameters in a ParameterList tagged with its id and delegates the
        /// entries to the static overload.
        /// </summary>
        private void ExportParameterTable(XElement elem, ILibManObject11 lmo11, string stLibraryId)
        {
            XElement elemParameterTable = new XElement(IecXchangeNamespaces.NS_DEFAULT + "ParameterList",
                                                        new XAttribute("libraryId", stLibraryId));
            elem.Add(elemParameterTable);
            
            Dictionary<string, IExpression> libManItems = lmo11.GetParameterValues(stLibraryId);
            ExportParameterTable(elemParameterTable, libManItems);
        }

        /// <summary>
        /// Writes a Parameters element with one Parameter per entry in dictionary order. For
        /// example, A mapped to an expression whose text is 5 and B mapped to null yield Parameter
        /// name A with value 5 and Parameter name B with no value attribute.
        /// </summary>
        private static void ExportParameterTable(XElement elem, Dictionary<string, IExpression> libManItems)
        {
            XElement elemParameterValues = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Parameters");
            elem.Add(elemParameterValues);

            foreach (var kvp in libManItems)
            {
                XElement elemValue = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Parameter", new XAttribute("name", kvp.Key));
                elemParameterValues.Add(elemValue);
                if (kvp.Value != null)
                    elemValue.SetAttributeValue("value", kvp.Value.ToString());
            }
        }

        private void ExportPlaceholderRedirections(XElement elem)
        {
            if(!(_libManObject is ILibManObject5 lmo5))
                return;

            var pr = lmo5.PlaceholderRedirection;
            if(pr == null)
                return;

            string[] redirectedNames = pr.GetRedirectedPlaceholderNames();
            // A manager without ILibManObject5, a null redirection object, or a null or empty name
            // list each end the method before any element is added.
            if(redirectedNames == null || redirectedNames.Length == 0)
                return;

            XElement elemPlaceholderRedirection = new XElement(IecXchangeNamespaces.NS_DEFAULT + "PlaceholderRedirections");
            elem.Add(elemPlaceholderRedirection);

            foreach(string ph in redirectedNames)
            {
                // Each redirected placeholder name is paired with the resolution looked up under
                // that name.
                elemPlaceholderRedirection.Add(
                    new XElement(IecXchangeNamespaces.NS_DEFAULT + "PlaceholderRedirection",
                        new XAttribute("placeholder", ph),
                        new XAttribute("redirection", pr.GetRedirectedPlaceholderResolution(ph))));
            }
        }
    }
}
