/*
 * Helpers for parameter sets: find a section by name, or create it under the top level or under a
 * given section, and build the display name for a PDO folder.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    public class SectionHelper
    {
        /// <summary>
        /// Returns the first section whose name matches exactly (case-sensitive), or null.
        /// </summary>
        static private IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
        {
            foreach (IParameterSection2 section in sections)
            {
                if (section.Name == stName)
                {
                    return section;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the top-level sections when subsection is null, otherwise that section's
        /// sub-sections. A missing section is added with the name as a string reference and an
        /// empty description. Without a string table, nothing is created and null is returned.
        /// </summary>
        public static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
        {
            IParameterSection2 thePDOSection = null;
            IParameterSection2[] arrySections;

            if (subsection == null)
            {
                arrySections = param.GetTopLevelSections();
            }
            else
            {
                arrySections = subsection.SubSections;
            }
            thePDOSection = FindSection(arrySections, stName);
            if ((thePDOSection == null) && (param.StringTable != null))
            {
                IStringTable table = param.StringTable;

                if (subsection == null)
                {
                    thePDOSection = param.AddParameterSection(table.CreateStringRef("","", stName), table.CreateStringRef("", "", ""), -1);
                }
                else
                {
                    thePDOSection = subsection.AddSubSection(table.CreateStringRef("", "", stName), table.CreateStringRef("", "", ""), -1);
                }
            }

            return thePDOSection;
        }
        /// <summary>
        /// Joins the index text and pdo.sName with a space. With bSercos, the low 16 bits of the
        /// index are shown in IDN form, so 0xA017 gives "P-2-0023". Otherwise the IEC converter
        /// formats the index in hexadecimal.
        /// </summary>
        internal static string CreatePDONameFolder(PDOITEM pdo, bool bSercos = false)
        {
            string stNewName = string.Empty;

            IConverterToIEC conv = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            if (bSercos)
            {
                IDN idn = new IDN();
                idn.Bin = (ushort)pdo.uiIndex;
                stNewName = idn.ToString();
            }
            else
            {
                stNewName = conv.GetInteger(pdo.uiIndex, TypeClass.Int);
            }
            return stNewName + " " + pdo.sName;
        }
    }
}
