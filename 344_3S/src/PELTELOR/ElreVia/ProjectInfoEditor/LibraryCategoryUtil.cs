/*
 * Reads library category definitions from XML files and turns a category id into a display path
 * through its parent categories. The public parse method starts a recursive private parser from a
 * root file. The parser follows each category's ParentCategory/Path reference into further files,
 * adds every category it finds to one shared dictionary keyed by id, and records which ids came
 * from the root file. Parent references are checked only after the whole recursion has finished.
 * GetDisplayName then walks ParentCategoryId links through such a dictionary to build a
 * "|"-separated name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using System.Globalization;
using PELTELOR.ElreVia.Utilities;
using System.Text;

using _3S.ElreVia.ProjectInfoEditor;

namespace PELTELOR.ElreVia.ProjectInfoEditor
{
	/// <summary>
	/// Defines utility functionality to parse library categories files and to resolve the category hierarchy.
	/// </summary>
	internal static class LibraryCategoryUtil
	{
        /// <summary>
        /// Returns every category from the root file and from all files it includes directly or
        /// indirectly. The out array lists the ids defined in the root file, in document order.
        /// Throws ApplicationException when a non-empty parent id matches no loaded category.
        /// </summary>
        public static LibraryCategory[] ParseLibraryCategoriesFile(string stFile, out System.Guid[] categoriesInRootFile)
        {
            Dictionary<Guid, LibraryCategory> categories = new Dictionary<Guid, LibraryCategory>();
            Dictionary<string, string> visitedFiles = new Dictionary<string, string>();
            List<Guid> loadedCategoriesFromRootFile = new List<Guid>();

            // These collections are shared by every recursive call, so categories from all files
            // end up in the same dictionary.
            ParseLibraryCategoriesFile(stFile, /*bRootFile=*/true, categories, visitedFiles, loadedCategoriesFromRootFile);

            foreach (LibraryCategory libraryCategory in categories.Values)
            {
                // The parent check runs only here, after all files are loaded, because a parent is
                // often defined in an included file that is parsed after the child.
                if (libraryCategory.ParentCategoryId != Guid.Empty)
                {
                    // all referenced parent categories must exist
                    if (!categories.ContainsKey(libraryCategory.ParentCategoryId))
                        throw new ApplicationException(string.Format("The parent category '{0}' could not be found.", libraryCategory.ParentCategoryId.ToString("B")));                  
                }
            }

            // The array follows the dictionary's enumeration order, which is not tied to the order
            // of ids in categoriesInRootFile.
            LibraryCategory[] retVal = new LibraryCategory[categories.Count];
            categories.Values.CopyTo(retVal, 0);

            categoriesInRootFile = loadedCategoriesFromRootFile.ToArray();
            return retVal;
        }

		/// <summary>
		/// Recursive worker. It fills categories, visitedFiles and categoriesInRootFile in place.
		/// Only calls with bRootFile set to true add ids to categoriesInRootFile.
		/// </summary>
		private static void ParseLibraryCategoriesFile(string stFile, bool bRootFile, Dictionary<Guid, LibraryCategory> categories, Dictionary<string, string> visitedFiles, List<System.Guid> categoriesInRootFile)
		{
			// Currently we parse all library categories files recursively. 
			// We just assume that the library categories are structured well, so it is sufficient to process every file
			// just once when it's referenced.
			if (visitedFiles.ContainsKey(stFile.ToLowerInvariant()))
				return;

			// The file is marked before it is loaded, so a cycle of Path references ends when it
			// reaches this file again. The key is lower-cased, so paths that differ only in case
			// count as one file.
			visitedFiles[stFile.ToLowerInvariant()] = stFile.ToLowerInvariant();

			XmlDocument doc = new XmlDocument();
			// The stream is disposed as soon as the document has loaded, before any elements are
			// processed.
			using (AuthFileStream fs = AuthFile.OpenRead(stFile))
				doc.Load(fs);

			List<string> includedFiles = new List<string>();

			// LibraryCategories
			foreach (XmlNode curEntry in doc.DocumentElement)
			{
				// Comments, whitespace and elements with any other name at the top level are
				// skipped.
				if (curEntry is XmlElement &&
					curEntry.Name == "LibraryCategory")
				{
					XmlElement libCateg = (XmlElement)curEntry;

					// The indexer returns the first child element with that name, or null when
					// there is none.
					XmlElement nodeId = libCateg["Id"];
					XmlElement nodeVersion = libCateg["Version"];
					XmlElement nodeParentCategory = libCateg["ParentCategory"];               
					XmlElement nodeDefaultName = libCateg["DefaultName"];
					XmlElement nodeLocalizedName = libCateg["LocalizedNames"];

					// the element 'Id' is mandatory
					if (nodeId == null)
						throw new XmlSchemaException(string.Format("{0}: {1}", stFile, @"The element 'Id' is mandatory."));

					Guid id;
					// Any GUID parse failure is rethrown as XmlSchemaException, with the file path
					// as prefix so the bad file can be found.
					try { id = new System.Guid(nodeId.InnerText); }
					catch { throw new XmlSchemaException(string.Format("{0}: {1}", stFile, @"The element 'Id' must contain a valid GUID.")); }

					// the element 'Version' is mandatory
					if (nodeVersion == null)
						throw new XmlSchemaException(string.Format("{0}: {1}", stFile, @"The element 'Version' is mandatory."));

					System.Version version;
					try { version = new Version(nodeVersion.InnerText); }
					catch { throw new XmlSchemaException(string.Format("{0}: {1}", stFile, @"The element 'Version' must contain a valid version number.")); }

					Guid parentCategoryId;
					string stIncludedFile = null;
					// A missing ParentCategory gives Guid.Empty, which marks a top-level category.
					if (nodeParentCategory != null)
					{
						// the element 'Id' within 'ParentCategory' is mandatory
						XmlElement nodeParentCategoryId = nodeParentCategory["Id"];
						if (nodeParentCategoryId == null)
							throw new XmlSchemaException(string.Format("{0}: {1}", stFile, @"The element 'Id' within 'ParentCategory' is mandatory."));

						XmlElement nodePath = nodeParentCategory["Path"];

						try { parentCategoryId = new Guid(nodeParentCategoryId.InnerText); }
						catch { throw new XmlSchemaException(string.Format("{0}: {1}", stFile, @"The element 'Id' within 'ParentCategory' must contain a valid GUID.")); }

						// Path is optional. When it is present, the referenced file is parsed
						// after this file is finished.
						if (nodePath != null)
							stIncludedFile = nodePath.InnerText;
					}
					else
						parentCategoryId = Guid.Empty;

					// the element 'DefaultName' is mandatory
					if (nodeDefaultName == null)
						throw new XmlSchemaException(string.Format("{0}: {1}", stFile, @"The element 'DefaultName' is mandatory."));

					string defaultName;
					// An empty DefaultName element gives an empty string, not an error.
					defaultName = nodeDefaultName.InnerText;

					// parse localized names if specified
					Hashtable localizedNames = null;
					// localizedNames stays null unless at least one LocalizedName element is
					// found, and it is passed to the constructor as null in that case.
					if (nodeLocalizedName != null)
					{
						foreach (XmlNode curEntry2 in nodeLocalizedName)
						{
							if (curEntry2 is XmlElement && curEntry2.Name == "LocalizedName")
							{
								XmlElement libCateg2 = (XmlElement)curEntry2;

								// GetAttribute returns an empty string when Culture is missing,
								// and new CultureInfo("") gives the invariant culture rather than
								// throwing.
								string stCulture = libCateg2.GetAttribute("Culture");
								string stText = libCateg2.InnerText;

								CultureInfo ci;
								try { ci = new CultureInfo(stCulture); }
								catch { throw new XmlSchemaException(string.Format("{0}: {1}", stFile, @"The attribute 'Culture' within element 'LocalizedName' must contain a valid culture.")); }

								if (localizedNames == null)
									localizedNames = new Hashtable();

								// A second entry for the same culture overwrites the first one.
								localizedNames[ci] = stText;
							}
						}
					}

					LibraryCategory libraryCategory = new LibraryCategory(id, parentCategoryId, defaultName, localizedNames, version);
					// A duplicate id overwrites the earlier entry, so the category from the file
					// parsed later wins.
					categories[id] = libraryCategory;
					if (bRootFile)
						categoriesInRootFile.Add(id);

					// specified included library category path?
					if (stIncludedFile != null)
					{
						// A relative path is resolved against the directory of the including file.
						// For example, "sub\cat.xml" referenced from "C:\lib\root.xml" becomes
						// "C:\lib\sub\cat.xml".
						if (System.IO.Path.IsPathRooted(stIncludedFile))
							includedFiles.Add(stIncludedFile);
						else
							includedFiles.Add(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(stFile), stIncludedFile));
					}
				}
			}

			// process included files after we are done with the root file to prevent cases where a referenced
			// parent category is missing in the root file.
			foreach (string stCurIncludedFile in includedFiles)
				ParseLibraryCategoriesFile(stCurIncludedFile, false, categories, visitedFiles, categoriesInRootFile);
		}
        
        /// <summary>
        /// Builds the name from the top ancestor down to the category, using each localized name
        /// for the current UI culture. For example, B under A gives "A|B". An unknown id gives an
        /// empty string.
        /// </summary>
        public static string GetDisplayName(Guid categoryId, Dictionary<Guid, LibraryCategory> allCategories)
        {
            if (allCategories == null)
                throw new ArgumentNullException("allCategories");

            StringBuilder displayName = new StringBuilder();
            LibraryCategory libCategory;
            allCategories.TryGetValue(categoryId, out libCategory);
            while (libCategory != null)
            {
                if (displayName.Length > 0)
                    displayName.Insert(0, "|");
                // Each ancestor is inserted at the front, so the loop runs from child to root but
                // the result reads from root to child.
                displayName.Insert(0, libCategory.GetLocalizedName(CultureInfo.CurrentUICulture, /*fallBackToDefault=*/true));

                if (libCategory.ParentCategoryId == Guid.Empty)
                    break;
                // TryGetValue sets libCategory to null when the parent is not in the dictionary.
                // The loop then ends, and the name holds only the part found so far.
                allCategories.TryGetValue(libCategory.ParentCategoryId, out libCategory);               
            }

            return displayName.ToString();
        }
	}
}
