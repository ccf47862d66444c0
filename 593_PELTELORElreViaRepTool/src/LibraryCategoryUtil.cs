/*
 * Reads library category definitions from an XML file and from every file its categories link to
 * through ParentCategory/Path. It creates one category object per Id, using a plug-in type
 * obtained from the component manager. The public entry point runs a private recursive parser that
 * fills shared dictionaries of categories and visited files. It then checks that every parent id
 * was found and packs the categories into an array of the plug-in type. GetDisplayName walks
 * categories upward through their parent ids to build a pipe-separated path name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RepTool
{
	static class LibraryCategoryUtil
	{
		/// <summary>
		/// Plug-in id passed to ComponentManager to look up the concrete type that implements
		/// ILibraryCategory; both the parser and the result array use that type.
		/// </summary>
		private static readonly Guid GUID_LIBRARYCATEGORY = new Guid("{AECB3560-8A8A-40ab-9E88-42F4B333AF8B}");

		/// <summary>
		/// Parses the library categories file and all hierarchically linked library categories files.
		/// </summary>
		/// <param name="stFile">The library categories file.</param>
		/// <param name="categoriesInRootFile">An array containing the category ids defined in <paramref name="stFile"/>.</param>
		/// <returns>An array containing the parse result.</returns>
		public static Array ParseLibraryCategoriesFile(string stFile, out Guid[] categoriesInRootFile)
		{
			// Keyed by category id, so a later definition with the same Id replaces an earlier
			// one; linked files are parsed after the file that links them, so their definitions
			// win.
			Dictionary<Guid, ILibraryCategory> categories = new Dictionary<Guid, ILibraryCategory>();
			Dictionary<string, string> visitedFiles = new Dictionary<string, string>();
			List<Guid> lsCategoriesInRootFile = new List<Guid>();
			ParseLibraryCategoriesFile(stFile, true, categories, visitedFiles, lsCategoriesInRootFile);

			// validate result
			foreach (ILibraryCategory category in categories.Values)
			{
				// This check can only run after all linked files are read, because a parent may be
				// defined in a different file than its child; Guid.Empty marks a top-level
				// category.
				if ((category.ParentCategoryId != Guid.Empty) && !categories.ContainsKey(category.ParentCategoryId))
				{
					throw new ApplicationException(string.Format("The parent category '{0}' could not be found.", category.ParentCategoryId.ToString("B")));
				}
			}

			// return result
			Type type = ComponentManager.Singleton.GetPlugInType(GUID_LIBRARYCATEGORY, true);
			// The array is created with the plug-in element type rather than object, so callers
			// can cast it to a typed array; its order is the dictionary's enumeration order.
			Array allCategories = Array.CreateInstance(type, categories.Count);
			new ArrayList(categories.Values).CopyTo(allCategories);
			categoriesInRootFile = lsCategoriesInRootFile.ToArray();
			return allCategories;
		}

		/// <summary>
		/// Gets the display name of the library category.
		/// </summary>
		/// <param name="categoryId">The library category id.</param>
		/// <param name="allCategories">An array containing all available library categories.</param>
		/// <returns>Returns the locale specific display name of the library category including the parent categories in hierarchical order.</returns>
		public static string GetDisplayName(Guid categoryId, Dictionary<Guid, ILibraryCategory> allCategories)
		{
			if (allCategories == null)
			{
				throw new ArgumentNullException("allCategories");
			}

			// Names are prepended while walking up the parents, so the result reads root first;
			// e.g. leaf Motion under Drives under Application yields Application|Drives|Motion.
			StringBuilder sb = new StringBuilder();
			ILibraryCategory category;
			// An unknown id leaves category null, so the loop never runs and an empty string is
			// returned; a parent id missing from the dictionary ends the walk the same way.
			allCategories.TryGetValue(categoryId, out category);
			while (category != null)
			{
				if (sb.Length > 0)
				{
					sb.Insert(0, '|');
				}
				sb.Insert(0, category.GetLocalizedName(CultureInfo.CurrentUICulture, true));
				if (category.ParentCategoryId == Guid.Empty)
				{
					break;
				}
				allCategories.TryGetValue(category.ParentCategoryId, out category);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Parses the library categories file and all hierarchically linked library categories files.
		/// </summary>
		/// <param name="stFile">The library categories file.</param>
		/// <param name="bRootFile">Indicates whether the <paramref name="stFile"/> is the root file or not.</param>
		/// <param name="categories">The categories container.</param>
		/// <param name="visitedFiles">The visited files container.</param>
		/// <param name="categoriesInRootFile">The container for the category ids defined in <paramref name="stFile"/>.</param>
		private static void ParseLibraryCategoriesFile(string stFile, bool bRootFile, Dictionary<Guid, ILibraryCategory> categories, Dictionary<string, string> visitedFiles, List<Guid> categoriesInRootFile)
		{
			// Paths are compared after lower-casing, so a file reached again, including through a
			// cyclic Path link, is parsed only once.
			if (visitedFiles.ContainsKey(stFile.ToLowerInvariant()))
			{
				return;
			}
			visitedFiles[stFile.ToLowerInvariant()] = stFile.ToLowerInvariant();

			XmlDocument doc = new XmlDocument();
			// With no resolver, the loader does not fetch external DTDs or entities referenced by
			// the file.
			doc.XmlResolver = null;
			doc.Load(stFile);
			List<string> lsSubFiles = new List<string>();

			foreach (XmlNode node in doc.DocumentElement)
			{
				if (!(node is XmlElement) || (node.Name != "LibraryCategory"))
				{
					continue;
				}
				XmlElement eleLibraryCategory = (XmlElement)node;

				XmlElement eleId = eleLibraryCategory["Id"];
				XmlElement eleVersion = eleLibraryCategory["Version"];
				XmlElement eleParentCategory = eleLibraryCategory["ParentCategory"];
				XmlElement eleDefaultName = eleLibraryCategory["DefaultName"];
				XmlElement eleLocalizedNames = eleLibraryCategory["LocalizedNames"];

				// Id, Version and DefaultName are required; a missing or unparsable value aborts
				// the whole parse with an XmlSchemaException prefixed by the file path.
				if (eleId == null)
				{
					throw new XmlSchemaException(string.Format("{0}: {1}", stFile, "The element 'Id' is mandatory."));
				}
				Guid id;
				try
				{
					id = new Guid(eleId.InnerText);
				}
				catch
				{
					throw new XmlSchemaException(string.Format("{0}: {1}", stFile, "The element 'Id' must contain a valid GUID."));
				}

				if (eleVersion == null)
				{
					throw new XmlSchemaException(string.Format("{0}: {1}", stFile, "The element 'Version' is mandatory."));
				}
				Version version;
				try
				{
					version = new Version(eleVersion.InnerText);
				}
				catch
				{
					throw new XmlSchemaException(string.Format("{0}: {1}", stFile, "The element 'Version' must contain a valid version number."));
				}

				Guid parent;
				string subCategoryFile;
				// ParentCategory is optional; when present, its Id is required and its Path,
				// naming another categories file to load, is optional.
				if (eleParentCategory != null)
				{
					XmlElement eleParentCategoryId = eleParentCategory["Id"];
					XmlElement eleSubCategoryPath = eleParentCategory["Path"];
					if (eleParentCategoryId == null)
					{
						throw new XmlSchemaException(string.Format("{0}: {1}", stFile, "The element 'Id' within 'ParentCategory' is mandatory."));
					}
					try
					{
						parent = new Guid(eleParentCategoryId.InnerText);
					}
					catch
					{
						throw new XmlSchemaException(string.Format("{0}: {1}", stFile, "The element 'Id' within 'ParentCategory' must contain a valid GUID."));
					}
					if (eleSubCategoryPath != null)
					{
						subCategoryFile = eleSubCategoryPath.InnerText;
					}
					else
					{
						subCategoryFile = null;
					}
				}
				else
				{
					parent = Guid.Empty;
					subCategoryFile = null;
				}

				if (eleDefaultName == null)
				{
					throw new XmlSchemaException(string.Format("{0}: {1}", stFile, "The element 'DefaultName' is mandatory."));
				}
				string stDefaultName = eleDefaultName.InnerText;

				// Stays null when there is no LocalizedName element, and null is then passed to
				// the category constructor; a repeated Culture keeps the last text.
				Hashtable localizedNames = null;
				if (eleLocalizedNames != null)
				{
					foreach (XmlNode eleLocalizedName in eleLocalizedNames)
					{
						if (!(eleLocalizedName is XmlElement) || (eleLocalizedName.Name != "LocalizedName"))
						{
							continue;
						}
						XmlElement eleLocale = (XmlElement)eleLocalizedName;
						string stCulture = eleLocale.GetAttribute("Culture");
						string stContent = eleLocale.InnerText;
						CultureInfo culture;
						try
						{
							culture = new CultureInfo(stCulture);
						}
						catch
						{
							throw new XmlSchemaException(string.Format("{0}: {1}", stFile, "The attribute 'Culture' within element 'LocalizedName' must contain a valid culture."));
						}

						if (localizedNames == null)
						{
							localizedNames = new Hashtable();
						}
						localizedNames[culture] = stContent;
					}
				}
				Type type = ComponentManager.Singleton.GetPlugInType(GUID_LIBRARYCATEGORY, true);
				System.Diagnostics.Debug.Assert(type != null);
				// The plug-in type must have a public constructor taking (Guid id, Guid parent,
				// string defaultName, Hashtable localizedNames, Version version) in this order.
				ILibraryCategory category = (ILibraryCategory)type.GetConstructor(new Type[] { typeof(Guid), typeof(Guid), typeof(string), typeof(Hashtable), typeof(Version) }).Invoke(new object[] { id, parent, stDefaultName, localizedNames, version });
				categories[id] = category;
				// Only categories from the top-level file are reported as root-file categories;
				// every recursive call passes false.
				if (bRootFile)
				{
					categoriesInRootFile.Add(id);
				}

				if (subCategoryFile != null)
				{
					// A relative Path is resolved against the directory of the file that contains
					// it, not against the current directory.
					if (Path.IsPathRooted(subCategoryFile))
					{
						lsSubFiles.Add(subCategoryFile);
					}
					else
					{
						lsSubFiles.Add(Path.Combine(Path.GetDirectoryName(stFile), subCategoryFile));
					}
				}
			}

			// Linked files are loaded only after all of this file's categories are stored, and
			// they share the same dictionaries.
			foreach (string subCategoryFile in lsSubFiles)
			{
				ParseLibraryCategoriesFile(subCategoryFile, false, categories, visitedFiles, categoriesInRootFile);
			}
		}
	}
}
