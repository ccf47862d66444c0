/*
 * Builds and parses the "name, version (company)" text that identifies a visualization style.
 * BuildDisplayName writes that format, and TryParseDisplayName splits it back at the first comma,
 * the first '(' after it and the next ')'. A name that contains a comma therefore does not survive
 * the round trip. IsValidDisplayName is only a parse whose result is thrown away.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Lib.LibraryManagerInterfaces;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualStyles
{
    static internal class DisplayNameHelper
    {
        internal static string BuildDisplayName(string stName, string stCompany, Version version)
        {
            return string.Format("{0}, {1} ({2})", stName, version, stCompany);
        }

        internal static string BuildDisplayName(IVisualizationStyleIdentification ident)
        {
            return BuildDisplayName(ident.Name, ident.Company, ident.Version);
        }
        
        internal static bool IsValidDisplayName(string displayName)
        {
            IVisualizationStyleIdentification unused;
            // A null argument throws ArgumentNullException from TryParseDisplayName rather than
            // returning false.
            return TryParseDisplayName(displayName, out unused);
        }
        
        public static bool TryParseDisplayName(string stDisplayName, out IVisualizationStyleIdentification ident)
        {
            if (stDisplayName == null)
                throw new System.ArgumentNullException("stDisplayName");

            int i = 0;
            StringBuilder sbName = new StringBuilder();
            StringBuilder sbVersion = new StringBuilder();
            StringBuilder sbCompany = new StringBuilder();
            // name = all chars up to and without first comma
            for (; i < stDisplayName.Length; ++i)
            {
                if (stDisplayName[i] == ',')
                {
                    // Steps past the comma so that the version scan starts on the character after
                    // it.
                    ++i;
                    break;
                }
                sbName.Append(stDisplayName[i]);
            }
            // version = all chars up to and without first paranthesis
            while (i < stDisplayName.Length)
            {
                if (stDisplayName[i] == '(')
                {
                    ++i;
                    break;
                }
                sbVersion.Append(stDisplayName[i]);
                ++i;
            }
            // company = inside paranthesis
            while (i < stDisplayName.Length)
            {
                if (stDisplayName[i] == ')')
                {
                    ++i;
                    break;
                }
                sbCompany.Append(stDisplayName[i]);
                ++i;
            }

            // Without a comma, all of the text ends up in the name and the version text is empty,
            // so the Version constructor throws. Any exception from either constructor gives false
            // with ident set to null, and characters after ')' are never read.
            try
            {
                ident = new VisualizationStyleIdentification(sbName.ToString(), sbCompany.ToString(), new Version(sbVersion.ToString()), null, null);
                return true;
            }
            catch
            {
                ident = null;
                return false;
            }
        }

    }
}
