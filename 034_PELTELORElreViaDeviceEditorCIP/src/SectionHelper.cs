/*
 * Extension method that finds a parameter section by name, either at top level or inside a given
 * parent section, and adds it when missing, so repeated calls with the same name reuse one
 * section.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public static class SectionHelper
    {
        /// <summary>
        /// Linear search by exact, case-sensitive name; returns the first match or null.
        /// </summary>
        private static IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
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

        public static IParameterSection2 GetOrCreateSection(this IParameterSet2 param, IParameterSection2 subsection, string stName, string stDescription)
        {
            IParameterSection2 section = null;
            if( subsection == null)
                section = FindSection(param.GetTopLevelSections(), stName);
            else
                section = FindSection(subsection.SubSections, stName);
            // A missing section is only created when the parameter set has a string table;
            // otherwise null is returned. Name and description are wrapped as string references,
            // each created with two empty strings as its first arguments.
            if ( section == null && param.StringTable != null)
            {
                IStringTable table = (IStringTable)param.StringTable;
                if (subsection == null)
                    section = param.AddParameterSection( table.CreateStringRef("", "", stName), table.CreateStringRef("", "", stDescription), -1);
                else
                    section = subsection.AddSubSection( table.CreateStringRef("", "", stName), table.CreateStringRef("", "", stDescription), -1 );
            } 
            return section;
        }
    }
}
