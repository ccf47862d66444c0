/*
 * Turns an application description in XML into an LXD document tree, reading it either from an
 * already loaded XmlDocument or from an "Application.xml" extracted out of a zip file.
 * CreateApplicationDescription checks the root's ApplicationCodeType and creates the LXD root. It
 * then appends the application identity, the code list and the menu, in that order. Each
 * "Parameter" or "ParameterPLCExt" element becomes a code or subcode, and CreateParameter fills it
 * with name, types, select list, limits, default, unit and attributes. Numbers are parsed with the
 * settable SourceCulture, and resource IDs such as "C262_S1_N" are formatted with the fixed
 * invariant TargetCulture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Lanrovel.Engineering.Compression.Zip;
using DorsaVo;

namespace SelleVik
{
    /// <summary>
    /// Holds no conversion state besides the two cultures, so one instance can convert several
    /// documents in turn.
    /// </summary>
    public class ApplicationXml2LxdConverter
    {

        /// <summary>
        /// Returns null when the argument is null, the zip no longer exists, it has no directory,
        /// or no Application.xml appears after extraction. The Unzip and Load calls sit outside any
        /// try block, so their exceptions reach the caller.
        /// </summary>
        public LXD CreateApplicationDescriptionFromAppInfoZip(FileInfo appInfoZip)
        {
            if (appInfoZip == null)
            {
                return null;
            }

            // Refresh re-reads the file system, so Exists reflects the zip's current state rather
            // than what was cached when the FileInfo was built.
            appInfoZip.Refresh();
            if (!appInfoZip.Exists || appInfoZip.DirectoryName == null)
            {
                return null;
            }

            // Only the entry named Application.xml is requested, and it goes into the zip's own
            // directory, next to the archive.
            QuickZip.Unzip(appInfoZip.FullName, appInfoZip.DirectoryName, true, true, true, "Application.xml");

            var fileAppDescr = new FileInfo(Path.Combine(appInfoZip.DirectoryName, "Application.xml"));
            if (!fileAppDescr.Exists)
            {
                return null;
            }

            var xDocIncl = new XmlDocument();
            xDocIncl.Load(fileAppDescr.FullName);

            // The zip's FileInfo, not the extracted XML's, is passed on, so the resulting
            // LXD.FileInfo points at the archive.
            return CreateApplicationDescription(xDocIncl, appInfoZip);

        }

        /// <summary>
        /// Returns null for a null document, an empty document or a root whose ApplicationCodeType
        /// is not "PlcProject". Otherwise it returns a tree with the identity, plus the code list
        /// and menu when their elements exist.
        /// </summary>
        public LXD CreateApplicationDescription(XmlDocument doc, FileInfo file)
        {
            if (doc?.DocumentElement == null)
            {
                return null;
            }

            // Any exception raised while building, such as a missing required child element or an
            // unparsable number, is caught, and null is returned instead of a partly built tree.
            try
            {
                var root = doc.DocumentElement;

                //Is ApplicationCodeType supported
                if (root.GetAttribute("ApplicationCodeType") != "PlcProject")
                {
                    return null;
                }

                var lxd = new LXD
                {
                    Culture = LXD.CiEnUs,
                    SchemaVersion = "1.0",
                    FileInfo = file
                };

                var lxdApplication = lxd.CreateChild<LXDApplication>();
                // Identity comes first, so the application element's children start with the
                // identity, then the code list, then the menu.
                CreateApplicationIdentity(root, lxdApplication);

                CreateCodeList(root, lxdApplication);

                CreateMenu(root, lxdApplication);

                return lxd;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Requires an ApplicationTypeName element with at least one child node, since a missing
        /// one throws and the caller returns null. Id and Version are copied as strings, and an
        /// absent attribute gives an empty string.
        /// </summary>
        private void CreateApplicationIdentity(XmlElement root, LXDApplication lxdApplication)
        {
            var xmlAppType = root["ApplicationTypeName"];

            var lxdAppIdentity = lxdApplication.CreateChild<LXDApplicationIdentity>();
            lxdAppIdentity.AddAttribute("Id", xmlAppType.GetAttribute("ApplicationID"));
            lxdAppIdentity.AddAttribute("Version", xmlAppType.GetAttribute("ApplicationVersion"));

            var appName = lxdAppIdentity.CreateChild<LXDLocalizedElement>("Name");
            appName.CDATA = xmlAppType.FirstChild.InnerText;
            appName.RID = "ApplName";
        }

        private void CreateCodeList(XmlElement root, LXDApplication lxdApplication)
        {
            var xmlPlcProjCodeList = root["PlcProjectCodeList"];
            if (xmlPlcProjCodeList == null)
            {
                return;
            }

            var lxdCodeList = lxdApplication.CreateChild<LXDCodeList>();
            // Holds the "Parameter" elements already consumed while an earlier "ParameterPLCExt"
            // built their code, so the main loop skips them when it reaches them.
            var parametersCreatedEarly = new HashSet<XmlElement>();

            // Text and comment nodes are skipped, and elements with other names are ignored.
            foreach (var xmlChild in xmlPlcProjCodeList.ChildNodes)
            {
                if (!(xmlChild is XmlElement xmlElement))
                {
                    continue;
                }

                if (xmlElement.Name == "Parameter")
                {
                    if (parametersCreatedEarly.Contains(xmlElement))
                    {
                        continue;
                    }

                    var lxdCode = lxdCodeList.CreateChild<LXDCode>();
                    // A "Parameter" element creates a new code unless an earlier subcode already
                    // built its code from it, so a repeated CodeNumber
                    // yields two codes with the same number; the subcode branch below looks codes
                    // up instead.
                    lxdCode.Number = int.Parse(xmlElement.GetAttribute("CodeNumber"), SourceCulture);
                    CreateParameter(xmlElement, lxdCode, lxdCode.Number);
                }
                else if (xmlElement.Name == "ParameterPLCExt")
                {
                    var codeNumber = int.Parse(xmlElement.GetAttribute("CodeNumber"), SourceCulture);
                    // A "ParameterPLCExt" may come before or after its "Parameter", or have none
                    // at all; when no code exists yet, the code is built from its later "Parameter",
                    // or else a placeholder code named "C<number>" is created so the subcode has a
                    // parent.
                    var existingLxdCode = lxdCodeList.GetCode(codeNumber);
                    if (existingLxdCode == null)
                    {
                        existingLxdCode = lxdCodeList.CreateChild<LXDCode>();
                        existingLxdCode.Number = int.Parse(xmlElement.GetAttribute("CodeNumber"), SourceCulture);

                        // Scans every "Parameter" element from the start and parses each one's
                        // CodeNumber, so one bad number anywhere throws. For example, with
                        // ParameterPLCExt(5, subcode 1) before Parameter(5), code 5 is filled from
                        // Parameter(5), which is then recorded and skipped later, leaving one code
                        // 5 with subcode 1.
                        var xmlLaterParameter = xmlPlcProjCodeList.ChildNodes.OfType<XmlElement>()
                            .FirstOrDefault(e => e.Name == "Parameter" && int.Parse(e.GetAttribute("CodeNumber"), SourceCulture) == codeNumber);
                        if (xmlLaterParameter != null)
                        {
                            CreateParameter(xmlLaterParameter, existingLxdCode, existingLxdCode.Number);
                            parametersCreatedEarly.Add(xmlLaterParameter);
                        }
                        else
                        {
                            var codeName = existingLxdCode.CreateChild<LXDLocalizedElement>("Name");
                            // For example, code number 7 with no "Parameter" gets the name "C7"
                            // and the RID "C7_N".
                            codeName.CDATA = string.Format(TargetCulture, "C{0}", codeNumber);
                            codeName.RID = string.Format(TargetCulture, "C{0}_N", codeNumber);
                        }
                    }

                    // Subcodes of the same code share one SubCodeRecord, which is created only by
                    // the first subcode.
                    var subCodeRecord = existingLxdCode.SubCodeRecord ?? existingLxdCode.CreateChild<LXDSubCodeRecord>();
                    var lxdSubCode = subCodeRecord.CreateChild<LXDSingleRecordSubCode>();
                    lxdSubCode.Number = int.Parse(xmlElement.GetAttribute("Subcode"), SourceCulture);
                    CreateParameter(xmlElement, lxdSubCode, existingLxdCode.Number, lxdSubCode.Number);
                }
            }

        }

        /// <summary>
        /// Appends children to the given code or subcode in a fixed order: Name, ParameterType,
        /// DataType, SelectList, DisplayFactor and Limits, Default, Unit, Attributes. A subCode of
        /// 0 selects code-level resource IDs.
        /// </summary>
        private void CreateParameter(XmlElement xmlParameter, LXDCodeElementsGroup lxdCode, int code, int subCode = 0)
        {
            // The template name is null when there is no Template element. It is only used when no
            // Attributes element is present.
            var template = xmlParameter["Template"]?.GetAttribute("Name");

            var xmlParameterName = xmlParameter["ParameterName"];

            var lxdParameterName = lxdCode.CreateChild<LXDLocalizedElement>("Name");
            // ParameterName and DataType are required, because their absence throws a
            // NullReferenceException here or at the DataType lookup.
            lxdParameterName.CDATA = xmlParameterName.FirstChild.InnerText;

            if (subCode == 0)
            {
                //e.g. C262_N
                lxdParameterName.RID = string.Format(TargetCulture, "C{0}_N", code);
            }
            else
            {
                //e.g. C262_S1_N
                lxdParameterName.RID = string.Format(TargetCulture, "C{0}_S{1}_N", code, subCode);
            }
            
            var lxdParameterType = lxdCode.CreateChild<LXDParameterType>();
            lxdParameterType.Value = xmlParameter.GetAttribute("ParameterType");

            var xmlDataType = xmlParameter["DataType"];
            var lxdDataType = lxdCode.CreateChild<LXDDataType>();
            lxdDataType.Value = xmlDataType.GetAttribute("Type");


            // Unknown type names give null, and ByteLength is then left unset.
            var byteLength = GetByteLength(lxdDataType.Value);
            if (byteLength != null)
            {
                lxdDataType.ByteLength = byteLength;
            }

            var xmlSelectList = xmlParameter["SelectList"];
            if (xmlSelectList != null)
            {
                CreateSelectList(xmlSelectList, lxdCode, code, subCode);
            }

            // Only linear values get a display factor and limits, and both are always created for
            // them, using defaults when the XML elements are absent.
            if (lxdParameterType.Value == "LinearValue")
            {
                CreateDisplayFactor(xmlParameter["DisplayFactor"], lxdCode);
                CreateLimits(xmlParameter["Limits"], xmlParameter["Step"], lxdCode);
            }

            var xmlDefaultValues = xmlParameter["DefaultValues"];
            if (xmlDefaultValues != null)
            {
                CreateDefaultValue(xmlDefaultValues, lxdCode);
            }

            var xmlUnit = xmlParameter["Unit"];
            if (xmlUnit != null)
            {
                var lxdUnit = lxdCode.CreateChild<LXDLocalizedElement>("Unit");
                lxdUnit.CDATA = xmlUnit.FirstChild.InnerText;
                // The unit RID carries only the code number, so code 262 and each of its subcodes
                // all get "C262_U".
                lxdUnit.RID = string.Format(TargetCulture, "C{0}_U", code);
            }

            CreateAttributes(xmlParameter["Attributes"], template, lxdCode);
        }

        /// <summary>
        /// Maps the signed and unsigned 8, 16, 32 and 64 bit integer types to 1, 2, 4 and 8 bytes,
        /// and VISIBLE_STRING to 256. Any other type gives null.
        /// </summary>
        private string GetByteLength(string dataType)
        {
            switch (dataType)
            {
                case "INTEGER_8":
                    return "1";
                case "UNSIGNED_8":
                    return "1";
                case "INTEGER_16":
                    return "2";
                case "UNSIGNED_16":
                    return "2";
                case "INTEGER_32":
                    return "4";
                case "UNSIGNED_32":
                    return "4";
                case "INTEGER_64":
                    return "8";
                case "UNSIGNED_64":
                    return "8";
                case "VISIBLE_STRING":
                    return "256";
                default:
                    //no further specification needed - default sizes is used
                    return null;
            }

        }

        /// <summary>
        /// Creates one select text per child, taking its Value attribute and the inner text of its
        /// first child node. Children are cast to XmlElement in the loop, so the list must hold
        /// only elements.
        /// </summary>
        private void CreateSelectList(XmlElement xmlSelectList, LXDCodeElementsGroup lxdCode, int codeNumber, int subCode = 0)
        {
            var lxdSelectList = lxdCode.CreateChild<LXDSelectList>();

            foreach (XmlElement xmlChild in xmlSelectList.ChildNodes)
            {
                var lxdSelectText = lxdSelectList.CreateChild<LXDSelectText>();
                lxdSelectText.Value = xmlChild.GetAttribute("Value");
                lxdSelectText.CDATA = xmlChild.FirstChild.InnerText;

                if (subCode == 0)
                {
                    //e.g. C222_V_0
                    lxdSelectText.RID = string.Format(TargetCulture, "C{0}_V_{1}", codeNumber, lxdSelectText.Value);
                }
                else
                {
                    //e.g. C234_S1_V_0
                    lxdSelectText.RID = string.Format(TargetCulture, "C{0}_S{1}_V_{2}", codeNumber, subCode, lxdSelectText.Value);
                }
            }
        }

        /// <summary>
        /// An explicit Attributes element wins over the template, and each flag present there is
        /// read with bool.Parse ("true" or "false"). Absent flags are not set, and NoTransfer is
        /// stored as ExcludeFromDownload. Without Attributes, only the templates "WriteParameter"
        /// and "ReadParameter" produce a node, and any other template produces none.
        /// </summary>
        private void CreateAttributes(XmlElement xmlAttributes, string template, LXDCodeElementsGroup lxdCode)
        {
            if (xmlAttributes != null)
            {
                var lxdCodeAttributes = lxdCode.CreateChild<LXDCodeAttributes>();

                if (xmlAttributes.HasAttribute("AccessRead"))
                {
                    lxdCodeAttributes.AccessRead = bool.Parse(xmlAttributes.GetAttribute("AccessRead"));
                }

                if (xmlAttributes.HasAttribute("AccessWrite"))
                {
                    lxdCodeAttributes.AccessWrite = bool.Parse(xmlAttributes.GetAttribute("AccessWrite"));
                }

                if (xmlAttributes.HasAttribute("CinhDependend"))
                {
                    lxdCodeAttributes.CinhDependend = bool.Parse(xmlAttributes.GetAttribute("CinhDependend"));
                }

                if (xmlAttributes.HasAttribute("PlcStopDependend"))

                {
                    lxdCodeAttributes.PlcStopDependend = bool.Parse(xmlAttributes.GetAttribute("PlcStopDependend"));
                }

                if (xmlAttributes.HasAttribute("NoTransfer"))
                {
                    lxdCodeAttributes.ExcludeFromDownload = bool.Parse(xmlAttributes.GetAttribute("NoTransfer"));
                }

                lxdCodeAttributes.Invisible = false;
            }
            else if (template == "WriteParameter")
            {
                var lxdCodeAttributes = lxdCode.CreateChild<LXDCodeAttributes>();
                lxdCodeAttributes.AccessRead = true;
                lxdCodeAttributes.AccessWrite = true;
                lxdCodeAttributes.CinhDependend = false;
                lxdCodeAttributes.PlcStopDependend = false;
                lxdCodeAttributes.ExcludeFromDownload = false;
                lxdCodeAttributes.Invisible = false;
            }
            else if (template == "ReadParameter")
            {
                var lxdCodeAttributes = lxdCode.CreateChild<LXDCodeAttributes>();
                lxdCodeAttributes.AccessRead = true;
                lxdCodeAttributes.AccessWrite = false;
                lxdCodeAttributes.CinhDependend = false;
                lxdCodeAttributes.PlcStopDependend = false;
                lxdCodeAttributes.ExcludeFromDownload = false;
                lxdCodeAttributes.Invisible = false;
            }
        }

        /// <summary>
        /// The numerator is always "1", and the denominator is the Gain string. For example, Gain
        /// "10" gives 1/10, and a missing DisplayFactor element gives 1/1.
        /// </summary>
        private void CreateDisplayFactor(XmlElement xmlDisplayFactor, LXDCodeElementsGroup lxdCode)
        {
            var lxdDisplayFactor = lxdCode.CreateChild<LXDDisplayFactor>();
            if (xmlDisplayFactor != null)
            {
                lxdDisplayFactor.Numerator = "1";
                lxdDisplayFactor.Denominator = xmlDisplayFactor.GetAttribute("Gain");
            }
            else
            {
                //Valid defaults
                lxdDisplayFactor.Numerator = "1";
                lxdDisplayFactor.Denominator = "1";
            }
        }

        /// <summary>
        /// Low and high limits are copied as strings only when a Limits element exists. The step
        /// comes from Step's Value attribute, defaulting to "1".
        /// </summary>
        private void CreateLimits(XmlElement xmlLimits, XmlElement xmlStep, LXDCodeElementsGroup lxdCode)
        {
            var lxdLimits = lxdCode.CreateChild<LXDLimits>();
            if (xmlLimits != null)
            {
                lxdLimits.LowLimit = xmlLimits.GetAttribute("LowLimit");
                lxdLimits.HighLimit = xmlLimits.GetAttribute("HighLimit");
            }

            lxdLimits.Step = xmlStep != null ? xmlStep.GetAttribute("Value") : "1";
        }

        /// <summary>
        /// Only the first element child becomes a Default, using its inner text as Value. With no
        /// element child, no Default is created.
        /// </summary>
        private void CreateDefaultValue(XmlElement xmlDefaultValues, LXDCodeElementsGroup lxdCode)
        {
            foreach (var xmlChild in xmlDefaultValues.ChildNodes)
            {
                if (!(xmlChild is XmlElement xmlElement))
                {
                    continue;
                }

                var lxdDefaultValue = lxdCode.CreateChild<LXDElement>("Default");
                lxdDefaultValue.SetAttribute("Value", xmlElement.InnerText);

                //no RID needed, only the first default value is taken

                return;
            }
        }

        private void CreateMenu(XmlElement root, LXDApplication lxdApplication)
        {
            var xmlCodeListMenu = root["CodeListMenu"];
            if (xmlCodeListMenu == null)
            {
                return;
            }

            var lxdMenu = lxdApplication.CreateChild<LXDMenu>();
            // The submenus are built recursively first, and only then is the first top-level
            // submenu's index overwritten below.
            CreateSubMenus(xmlCodeListMenu, lxdMenu);

            //Console fix - we have to set default index of first LXDSubMenu to 150
            var firstSubMenu = lxdMenu.SubMenus.FirstOrDefault();
            if (firstSubMenu != null)
            {
                firstSubMenu.Index = 150;
            }
        }

        /// <summary>
        /// The counter increases for every element child, including "Parameter" ones, so a
        /// submenu's index is its 1-based position among all its siblings. For example, children
        /// Parameter, SubMenu, SubMenu give the submenus indexes 2 and 3. Each nested level starts
        /// its own count from 0.
        /// </summary>
        private void CreateSubMenus(XmlElement xmlParent, LXDElement lxdParent)
        {
            var subMenuIndex = 0;
            foreach (XmlElement xmlChild in xmlParent)
            {
                subMenuIndex++;

                if (xmlChild.Name == "SubMenu")
                {

                    var lxdSubMenu = lxdParent.CreateChild<LXDSubMenu>();
                    lxdSubMenu.Index = subMenuIndex;
                    lxdSubMenu.SystemName = "ApplicationMenu1";

                    var xmlName = xmlChild["Name"];
                    if (xmlName != null)
                    {
                        var lxdName = lxdSubMenu.CreateChild<LXDLocalizedElement>("Name");
                        lxdName.CDATA = xmlName.FirstChild.InnerText;
                        // The RID is copied from the XML rather than generated, and it is empty
                        // when the attribute is missing.
                        lxdName.RID = xmlName.GetAttribute("RID");
                    }

                    CreateSubMenus(xmlChild, lxdSubMenu);
                }
                else if (xmlChild.Name == "Parameter")
                {
                    // Both CodeNumber and Subcode are required here. A missing Subcode makes
                    // int.Parse throw, and the whole conversion returns null.
                    var lxdCode = lxdParent.CreateChild<LXDCodeRef>();
                    lxdCode.Number =  int.Parse(xmlChild.GetAttribute("CodeNumber"), SourceCulture);
                    lxdCode.SubCode = int.Parse(xmlChild.GetAttribute("Subcode"), SourceCulture);
                }
            }
        }

        /// <summary>
        /// Used for every number parsed from the XML, so it must be set before conversion to match
        /// how the source writes numbers.
        /// </summary>
        public CultureInfo SourceCulture { get; set; } = CultureInfo.InvariantCulture;

        /// <summary>
        /// Used only to format resource IDs and placeholder names, so they come out the same
        /// whatever SourceCulture is.
        /// </summary>
        private readonly CultureInfo TargetCulture = CultureInfo.InvariantCulture;
    }
}
