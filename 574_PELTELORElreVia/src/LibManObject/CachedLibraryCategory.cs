/*
 * Builds a library category from an XML element and writes any ILibraryCategory back in the same
 * element and attribute layout. The constructor reads the Id, ParentCategoryId, DefaultName and
 * Version attributes and collects LocalizedName children into a culture-to-name dictionary. Save
 * finds localized names by calling GetLocalizedName for every culture the system reports, so a
 * name is written only if its culture appears in that list.
 */
using System;
using System.Globalization;
using System.Security;
using System.Security.Permissions;
using System.Xml;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class CachedLibraryCategory: ILibraryCategory
    {
        /// <summary>
        /// Computed once for the type. Save checks every entry, so the number of lookups per saved
        /// category is the system's culture count.
        /// </summary>
        private static readonly CultureInfo[] ALL_CULTURES = CultureInfo.GetCultures(CultureTypes.AllCultures);

        public Guid Id {get;}

        public Guid ParentCategoryId {get;}

        public string DefaultName {get;}

        public IVersion Version {get;} = APEnvironment.CreateVersionImpl();

        /// <summary>
        /// Null until the first LocalizedName is read, and stays null when there is none.
        /// </summary>
        private readonly LDictionary<CultureInfo, string> _localizedNames;

        internal CachedLibraryCategory(XmlElement xmlElement)
        {
            System.Diagnostics.Debug.Assert(xmlElement != null);

            // An Id or ParentCategoryId that Guid cannot parse throws, so the constructor fails.
            // Localized names, by contrast, are parsed entry by entry.
            Id = new Guid(xmlElement.GetAttribute("Id"));
            ParentCategoryId = new Guid(xmlElement.GetAttribute("ParentCategoryId"));
            DefaultName = xmlElement.GetAttribute("DefaultName");
            Version.FromString(xmlElement.GetAttribute("Version"));

            foreach(XmlNode xmlSubNode in xmlElement.ChildNodes)
            {
                try
                {
                    // Each entry has its own try, so a culture name that CultureInfo rejects skips
                    // only that entry. A repeated culture keeps the last value.
                    if(xmlSubNode is XmlElement && xmlSubNode.Name == "LocalizedName")
                    {
                        CultureInfo ci = new CultureInfo(((XmlElement)xmlSubNode).GetAttribute("Culture"));
                        string stValue = ((XmlElement)xmlSubNode).GetAttribute("Value");
                        if(_localizedNames == null)
                            _localizedNames = new LDictionary<CultureInfo, string>();
                        _localizedNames[ci] =  stValue;
                    }
                }
                catch
                {}
            }
        }
        /// <summary>
        /// Lookup needs an exact culture match, with no fallback to a parent culture: asking for
        /// de-DE does not find a name stored under de. A missing name gives DefaultName or null,
        /// depending on the flag.
        /// </summary>
        public string GetLocalizedName(CultureInfo cultureInfo, bool bReturnDefaultNameIfNotPresent)
        {
            if(cultureInfo == null)
                throw new ArgumentNullException("cultureInfo");
            if(_localizedNames != null)
            {
                string stLocalizedName;
                _localizedNames.TryGetValue(cultureInfo, out stLocalizedName);
                if(stLocalizedName == null)
                {
                    if(!bReturnDefaultNameIfNotPresent)
                        return null;
                    return DefaultName;
                }

                return stLocalizedName;
            }
            if(!bReturnDefaultNameIfNotPresent)
                return null;
            return DefaultName;
        }
        internal static void Save(XmlWriter writer, ILibraryCategory libraryCategory)
        {
            System.Diagnostics.Debug.Assert(writer != null);
            System.Diagnostics.Debug.Assert(libraryCategory != null);

            writer.WriteStartElement("LibraryCategory");
            // The B format writes the Guid in braces, which the Guid constructor in the reader
            // accepts.
            writer.WriteAttributeString("Id", libraryCategory.Id.ToString("B"));
            writer.WriteAttributeString("ParentCategoryId", libraryCategory.ParentCategoryId.ToString("B"));
            writer.WriteAttributeString("DefaultName", libraryCategory.DefaultName);
            writer.WriteAttributeString("Version", libraryCategory.Version.ToString());

            foreach(CultureInfo ci in ALL_CULTURES)
            {
                // Passing false makes a missing name come back as null, so DefaultName is not
                // written again as a localized entry.
                string stLocalizedName = libraryCategory.GetLocalizedName(ci, false);
                if(stLocalizedName != null)
                {
                    writer.WriteStartElement("LocalizedName");
                    writer.WriteAttributeString("Culture", ci.Name);
                    writer.WriteAttributeString("Value", stLocalizedName);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
    }
}
