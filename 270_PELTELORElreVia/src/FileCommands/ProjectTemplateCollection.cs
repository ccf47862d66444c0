using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Represents a collection of <see cref="ProjectTemplate"/> objects.
	/// </summary>
	/// <threadsafety static="false" instance="false"/>
	// class is internal because FileCommands is the only client
	internal class ProjectTemplateCollection
	{
        /// <summary>
        /// Holds ProjectTemplate instances in the order they were added. Adding the same folder
        /// twice adds its templates twice.
        /// </summary>
        private readonly ArrayList _templates = new ArrayList();

		/// <summary>
		/// Adds the specified template folder and all sub folders to the project template collection.
		/// </summary>
		/// <param name="stTemplateFolder">The template folder that should be scanned for templates, may not be <c>null</c>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="stTemplateFolder"/> is <c>null</c>.</exception>
		/// <remarks>The method recursively goes into all sub folders and adds all valid project templates to the collection.</remarks>
		public Hashtable AddTemplateFolder(string stTemplateFolder)
		{
			if(stTemplateFolder == null)
			{
				throw new ArgumentNullException("stTemplateFolder");
			}

			StringCollection files = new StringCollection();
			EnumerateTemplateFiles(stTemplateFolder, files);

			Hashtable errors = new Hashtable();
			foreach(string file in files)
			{
				try
				{
					ProjectTemplate template = ProjectTemplate.CreateProjectTemplate(file);
					if(template != null)
					{
						_templates.Add(template);
					}
					// Null also covers files for which CreateProjectTemplate returned null, so a
					// null value does not prove a template was added.
					errors[file] = null;
				}
				catch(Exception e)
				{
					errors[file] = e;
				}
			}

			return errors;
		}

		/// <summary>
		/// Gets all project template folders that exist in this collection.
		/// </summary>
		/// <returns>An array of all unique project template folder names.</returns>
		public string[] GetTemplateFolders()
		{
			// Hashtable used as a set of folder names. The order of the returned array is
			// unspecified.
			Hashtable folders = new Hashtable();
			foreach(ProjectTemplate pTemplate in _templates)
			{
				folders[pTemplate.Folder] = null;
			}
			string[] s = new string[folders.Count];
			folders.Keys.CopyTo(s, 0);
			return s;
		}

		/// <summary>
		/// Gets all project templates that are stored in the specified folder.
		/// </summary>
		/// <param name="stFolder">The folder for which the templates should be retrieved, may not be <c>null</c>.</param>
		/// <returns>An array of all project templates that are stored in the specified folder.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="stFolder"/> is <c>null</c>.</exception>
		public ProjectTemplate[] GetTemplates(string stFolder)
		{
			ArrayList a = new ArrayList();
			foreach(ProjectTemplate pTemplate in _templates)
			{
				// Ordinal, case-sensitive comparison, unlike GetTemplateByPath.
				if(pTemplate.Folder == stFolder)
				{
					a.Add(pTemplate);
				}
			}
			ProjectTemplate[] t = new ProjectTemplate[a.Count];
			a.CopyTo(t);
			return t;
		}

		/// <summary>
		/// Gets the <see cref="ProjectTemplate"/> for a specified template file.
		/// </summary>
		/// <param name="stPath">The path of the template file, may not be <c>null</c>.</param>
		/// <returns>The requested <see cref="ProjectTemplate"/>, or <c>null</c> if it was not found in the collection.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="stPath"/> is <c>null</c>.</exception>
		/// <remarks>The search is not case sensitive.</remarks>
		public ProjectTemplate GetTemplateByPath(string stPath)
		{
			if(stPath == null)
			{
				throw new ArgumentNullException("stPath");
			}

			// search ignoring case
			stPath = stPath.ToLowerInvariant();
			foreach(ProjectTemplate pTemplate in _templates)
			{
				if(pTemplate.Path.ToLowerInvariant() == stPath)
				{
					return pTemplate;
				}
			}

			return null;
		}

		/// <summary>
		/// Enumerates all template files (*.template) in the specified folder and sub folders.
		/// </summary>
		/// <param name="stFolder">The folder where the files should be searched.</param>
		/// <param name="collToFill">The collection to fill with all file paths of project templates located in <paramref name="stFolder"/> and sub folders.</param>
		private void EnumerateTemplateFiles(string stFolder, StringCollection collToFill)
		{
			Debug.Assert(stFolder != null);
			Debug.Assert(collToFill != null);

			// A folder that does not exist adds nothing and raises no error.
			if(!Directory.Exists(stFolder))
			{
				return;
			}

			// enumerate files
			DirectoryInfo folder = new DirectoryInfo(stFolder);

			// This folder's files are added before those of its subfolders, giving a depth-first
			// order.
			FileInfo[] files = folder.GetFiles("*.template");
			DirectoryInfo[] folders = folder.GetDirectories();

			if(files != null)
			{
				foreach(FileInfo pFile in files)
				{
					collToFill.Add(pFile.FullName);
				}
			}

			if(folders != null)
			{
				foreach(DirectoryInfo pFolder in folders)
				{
					EnumerateTemplateFiles(pFolder.FullName, collToFill);
				}
			}
		}
	}
}
