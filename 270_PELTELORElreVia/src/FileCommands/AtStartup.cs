namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary> 
	/// Actions to be performed when Development System environment is opened.
	/// </summary>
	public enum AtStartup
	{
		/// <summary> loads the last loaded project at startup of the system. </summary>
		LoadLastLoadedProject,
		/// <summary> opens Open Dialog at startup of the system. </summary>
		ShowOpenProjectDialogBox,
		/// <summary> opens New Project Dialog at startup of the system. </summary>
		ShowNewProjectDialogBox,
		/// <summary> empty environment is shown at startup of the system. </summary>
		ShowEmptyEnvironment
	}
}
