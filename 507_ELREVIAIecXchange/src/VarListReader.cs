/*
 * Turns IEC XML variable-list elements into Structured Text declaration blocks. ReadVarList
 * chooses which elements count as lists and which keyword each list opens with, and
 * ReadVarListPlain writes one block with one line per variable. Each variable's type name is
 * passed to one shared StandardLibHandler together with the project handle and parent GUID. A
 * variable with a bad name or type is reported and skipped, and the remaining variables are still
 * written.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IecXchange;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
    internal static class VarListReader
    {
        private static StandardLibHandler _standardLibHandler;
        /// <summary>
        /// Created on first use and then reused by every later call in the process.
        /// </summary>
        private static StandardLibHandler StandardLibHandler
        {
            get
            {
                if (_standardLibHandler == null)
                    _standardLibHandler = new StandardLibHandler();
                return _standardLibHandler;
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        internal static string ReadVarList(XElement element, IIecXchangeReporter reporter, int projectHandle, Guid parentObjGuid, bool considerGlobalVars = false)
        {
            LStringBuilder sbResult = new LStringBuilder();

            XNamespace ns = element.Document.Root.GetDefaultNamespace();
            List<XElement> lstVarListElements = new List<XElement>() { element };

            lstVarListElements.AddRange(element.Elements());

            XElement elInterface = element.Element(ns + "Parameters");
            if (elInterface != null && elInterface.HasElements)
                lstVarListElements.AddRange(elInterface.Elements());

            foreach (XElement elVars in lstVarListElements)
            {
                string stOpener = String.Empty;
                string stCloser = "END_VAR";

                switch (elVars.Name.LocalName.ToString())
                {
                    case "AccessVars":
                        stOpener = "VAR_ACCESS";
                        break;
                    case "ConfigVars":
                        stOpener = "VAR_CONFIG";
                        break;
                    case "GlobalVars":
                        // Global lists are written only when the caller asks for them, because the
                        // same element set is scanned for other callers too.
                        if (!considerGlobalVars)
                            continue;
                        LStringBuilder strBuilder = new LStringBuilder();
                        strBuilder.Append("VAR_GLOBAL");
                        // The constant and retain flags are read from the list being examined. Each
                        // flag is added only when its attribute parses as true.
                        string stConstant = elVars.Attribute("constant")?.Value;
                        // Boolean.TryParse accepts "true" in any letter case but not "1". For
                        // example, constant="True" with retain="1" gives "VAR_GLOBAL CONSTANT".
                        if (!String.IsNullOrEmpty(stConstant) && Boolean.TryParse(stConstant, out bool bConstant) && bConstant)
                            strBuilder.Append(" CONSTANT");
                        string stRetain = elVars.Attribute("retain")?.Value;
                        if (!String.IsNullOrEmpty(stRetain) && Boolean.TryParse(stRetain, out bool bRetain) && bRetain)
                            strBuilder.Append(" RETAIN");
                        stOpener = strBuilder.ToString();
                        break;
                    case "ExternalVars":
                        stOpener = "VAR_EXTERNAL";
                        break;
                    case "TempVars":
                        stOpener = "VAR_TEMP";
                        break;
                    case "OutputVars":
                        stOpener = "VAR_OUTPUT";
                        break;
                    case "InputVars":
                        stOpener = "VAR_INPUT";
                        break;
                    case "InoutVars":
                        stOpener = "VAR_IN_OUT";
                        break;
                    case "Vars":
                        stOpener = "VAR";
                        break;
                    default:
                        break;
                }

                string stVarList = String.Empty;
                // An empty opener means the element was not a list, so no block is produced for
                // it.
                if (!String.IsNullOrEmpty(stOpener))
                    stVarList = ReadVarListPlain(elVars, stOpener, stCloser, reporter, parentObjGuid, projectHandle);

                if (!String.IsNullOrEmpty(stVarList))
                    sbResult.AppendLine(stVarList);
            }

            return sbResult.ToString();
        }
        
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        internal static string ReadVarListPlain(XElement varListElement, string stOpener, string stCloser, IIecXchangeReporter reporter, Guid parentObjGuid, int projectHandle = -1)
        {
            LStringBuilder sbResult = new LStringBuilder();

            XNamespace ns = varListElement.Document.Root.GetDefaultNamespace();

            sbResult.Append(stOpener);
            sbResult.AppendLine();

            foreach (XElement elVar in varListElement.Elements())
            {
                bool isVariable = elVar.Name.LocalName == "Variable";
                bool isVarListMember = elVar.Name.LocalName == "Member";
                bool isConfigVariable = elVar.Name.LocalName == "ConfigVariable";
                if (!isVariable && !isVarListMember && !isConfigVariable)
                    reporter.ReportWarning(string.Format(Resources.ImportWarning_UnexpectedElementInElement, elVar.Name.LocalName, AbstractIecXchangeImportObject.GetElementPos(varListElement)));

                string stName;
                // ConfigVariable elements take their name from instancePathAndName; all others use
                // name.
                if (isConfigVariable)
                    stName = elVar.Attribute("instancePathAndName")?.Value;
                else
                    stName = elVar.Attribute("name")?.Value;
                if (String.IsNullOrEmpty(stName))
                {
                    // A missing name is reported as an error and an empty one as a warning; the
                    // variable is skipped in both cases.
                    if (stName == null)
                        reporter.ReportError(string.Format(Resources.ImportError_AttributeMissingInElement, string.Format(Resources.AorB, "name", "instancePathAndName"), AbstractIecXchangeImportObject.GetElementPos(elVar)));
                    else
                        reporter.ReportWarning(string.Format(Resources.ImportError_AttributeMissingInElement, string.Format(Resources.AorB, "name", "instancePathAndName"), AbstractIecXchangeImportObject.GetElementPos(elVar)));
                    continue;
                }

                XElement elType = elVar.Element(ns + "Type");
                if (elType == null)
                {
                    reporter.ReportError(string.Format(Resources.ImportError_ElementMissingInElement, "Type", AbstractIecXchangeImportObject.GetElementPos(elVar)));
                    continue;
                }
                // stID is preferred over the type name when reading the initial value below.
                string stVarType = TypeReader.ReadDataType(elType, reporter, out string stID);
                if (String.IsNullOrEmpty(stVarType))
                {
                    reporter.ReportError(string.Format(Resources.ImportError_ElementMissingInElement, "TypeName", AbstractIecXchangeImportObject.GetElementPos(elType)));
                    continue;
                }

                // Called for every variable whose type could be read, before its line is written.
                StandardLibHandler.HandleStandardType(stVarType, projectHandle, parentObjGuid, reporter);

                string stInitialValue = null;
                XElement elInitialValue = elVar.Element(ns + "InitialValue");
                if (elInitialValue != null)
                {
                    stInitialValue = AbstractIecXchangeImportObject.ReadValue(elInitialValue, reporter, String.IsNullOrEmpty(stID) ? stVarType : stID, false);
                }

                string stHardwareAddress = null;
                XElement elHardwareAddress = elVar.Element(ns + "Address");
                if (elHardwareAddress != null)
                {
                    string stLocation = elHardwareAddress.Attribute("location")?.Value;
                    string stSize = elHardwareAddress.Attribute("size")?.Value;
                    string stAddress = elHardwareAddress.Attribute("address")?.Value;
                    string stNotYetFixed = elHardwareAddress.Attribute("notYetFixed")?.Value;
                    bool bNotYetFixed = false;
                    if (!String.IsNullOrEmpty(stNotYetFixed))
                        Boolean.TryParse(stNotYetFixed, out bNotYetFixed);
                    // For example, location "I", size "X" and address "0.1" give "%IX0.1". With
                    // notYetFixed="true", the same values give "%I*".
                    if (bNotYetFixed)
                    {
                        stSize = "*";
                        stAddress = String.Empty;
                    }

                    // Missing attributes become empty text here, so an Address element with no
                    // attributes still yields "%".
                    stHardwareAddress = $"%{stLocation}{stSize}{stAddress}";
                }

                // For example, this builds a line such as "\tx AT %IX0.1 : BOOL := TRUE;". The AT
                // part and the := part are left out when their values are empty.
                LStringBuilder sbLine = new LStringBuilder();
                sbLine.Append("\t");
                sbLine.Append(stName);
                if (!String.IsNullOrEmpty(stHardwareAddress))
                    sbLine.Append(" AT " + stHardwareAddress);
                sbLine.Append(" : ");
                sbLine.Append(stVarType);
                if (!String.IsNullOrEmpty(stInitialValue))
                    sbLine.Append(" := " + stInitialValue);
                sbLine.Append(";");

                string stLine = sbLine.ToString();
                sbResult.Append(stLine);
                sbResult.AppendLine();
            }

            sbResult.Append(stCloser);

            return sbResult.ToString();
        }
    }
}
