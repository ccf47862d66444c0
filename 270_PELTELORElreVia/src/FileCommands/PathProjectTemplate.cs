using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Represents a project template for physical files.
	/// </summary>
	internal class PathProjectTemplate : ProjectTemplate
	{
		private readonly string _stTemplatePath;

		/// <summary>
		/// Creates a new <see cref="PathProjectTemplate"/> instance.
		/// </summary>
		/// <param name="stPath">The path of the template file.</param>
		/// <param name="stName">The name of the template as displayed to the user.</param>
		/// <param name="stFolder">The folder where this template is located.</param>
		/// <param name="stDescription">The description of the template.</param>
		/// <param name="icon">The icon of the template.</param>
		/// <param name="stDefaultFileName">The default file name as proposed to the user.</param>
		/// <param name="stExtension">The file extension.</param>
		/// <param name="stTemplatePath">The path to the actual template that should be opened as a new project.</param>
        /// <param name="versionUpdateFlags">Bit field specifying for which PLCs versions update may be performed.</param>
		internal PathProjectTemplate(
			string stPath, 
			string stName, 
			string stFolder, 
			string stDescription, 
			Icon icon, 
			string stDefaultFileName, 
			string stExtension, 
			string stTemplatePath,
            string versionUpdateFlags)
			: base(stPath, stName, stFolder, stDescription, icon, stDefaultFileName, stExtension, versionUpdateFlags)
		{
			// Only the template path is checked here. The other arguments are left to the base
			// constructor.
			if(stTemplatePath == null)
			{
				throw new ArgumentNullException("stTemplatePath");
			}

			_stTemplatePath = stTemplatePath;
		}

		/// <summary>
		/// Gets the icon of this project template.
		/// </summary>
		/// <returns>The icon of this project template or <c>null</c> if no icon is known for this template.</returns>
		public override Icon Icon
		{
			get 
			{
				// The template's own icon wins, then the OEM customization icon, then the built-in
				// resource.
				if (_icon != null)
					return _icon;
				// get icon from OEM customization
				if (APEnvironment.Engine.OEMCustomization.HasValue(null, "Icon"))
					return (Icon)APEnvironment.Engine.OEMCustomization.GetValue(null, "Icon");

				// default icon
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FileCommands.Resources.ELREVIA.ico");
			}
		}

		/// <summary>
		/// Gets the path of the template that will be opened as a new project
		/// when the project template is executed.
		/// </summary>
		/// <value>The path of the template.</value>
		public string TemplatePath
		{
			get
			{
				return _stTemplatePath;
			}
		}

		/// <summary>
		/// Executes the project template. A new project is returned that is ready to use.
		/// </summary>
		/// <param name="stName">The name of the new project, may not be <c>null</c>.</param>
		/// <param name="stLocation">The location of the new project, may not be <c>null</c>.</param>
		/// <returns>A newly opened project based on this project template.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="stName"/> or <paramref name="stLocation"/> is <c>null</c>.</exception>
		public override IProject Execute(string stName, string stLocation)
		{
			string stProjectFile = GetPath(stName, stLocation);
			// Only an explicit No cancels. Any other prompt result goes on, and the copy below
			// overwrites the existing file.
			if (AuthFile.Exists(stProjectFile))
			{
				string message = Properties.Resources.ProjectAlreadyExists;
				PromptResult pr = APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.No, "ProjectAlreadyExists");
				if(pr == PromptResult.No)
				{
					return null;
				}
			}

			// please keep this or relative paths in projects will break
			string stOldCurrentDirectory = Environment.CurrentDirectory;
			try
			{
				// Relative paths inside the project resolve against the current directory. It is
				// set to the folder of the template file (Path), not of TemplatePath, and is
				// restored in finally even when the copy or the open throws.
				Environment.CurrentDirectory = global::System.IO.Path.GetDirectoryName(Path);

				// copy file
				AuthFile.Copy(TemplatePath, stProjectFile, true);

				// remove read-only flag
				AuthFile.SetAttributes(stProjectFile, AuthFile.GetAttributes(stProjectFile) & ~FileAttributes.ReadOnly);

				IProject pProject;
				if(APEnvironment.Engine.Projects is IProjects4 p)
				{
					pProject = p.OpenProject(stProjectFile, true, new[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
				}
				else
				{
					pProject = APEnvironment.Engine.Projects.OpenProject(stProjectFile, new[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
				}
				Debug.Assert(pProject != null);
				if(pProject.HasAttribute(ProjectAttributes.Primary))
				{
					// The integrity check is on by default. Only the OEM value
					// Security/DisableProjectFileIntegrity set to true turns it off, and only
					// primary projects are checked.
					bool disableIntegrityCheck = false;
					if(APEnvironment.Engine.OEMCustomization != null && APEnvironment.Engine.OEMCustomization.HasValue("Security", "DisableProjectFileIntegrity"))
					{
						disableIntegrityCheck = APEnvironment.Engine.OEMCustomization.GetBoolValue("Security", "DisableProjectFileIntegrity");
					}
					if(!disableIntegrityCheck)
						APEnvironment.ObjectMgr.EnableProjectIntegrityCheck(pProject.Handle);
				}
				return pProject;
			}
			finally
			{
				Environment.CurrentDirectory = stOldCurrentDirectory;
			}
		}
	}
}
