/*
 * Declares two commands that act on the active language, one removing it and one renaming it. Both
 * return the shared localization group singleton and are ordered within that group by ordinal, 200
 * before 300. Their names and tooltips come from the resources, only the remove command has an
 * icon, and neither has a shortcut.
 */
using _3S.Html5ControlEditor.Properties;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using PELTELOR.ElreVia.VisualTools;
using System.Drawing;

namespace _3S.Html5ControlEditor.Commands
{
	/// <summary>This command removes the active language.</summary>
	[TypeGuidAttribute("{3474D485-F69E-4861-BCC2-347C8EE0EC89}")]
	public class LocalizationRemoveLanguageCommand : StdCommand, ICommand
	{
		#region ICommandBase Members

		public string Name { get { return Resources.LocalizationRemoveLanguage_Name; } }

		public string Tooltip { get { return Resources.LocalizationRemoveLanguage_Tooltip; } }

		/// <summary>
		/// The icon is looked up by its file name each time this property is read.
		/// </summary>
		public Icon OptionalIcon { get { return IconHelper.GetIcon("RemoveLanguageSmall.ico"); } }

		public ICommandShortcut OptionalShortcut { get { return null; } }

		/// <summary>
		/// Returning the shared singleton places both commands in one group, whose ordinal 4000
		/// orders it among other groups.
		/// </summary>
		public ICommandGroup Group { get { return LocalizationCommandGroup.Singleton; } }

		public int Ordinal { get { return 200; } }
		#endregion
	}
	/// <summary>This command renames the active language.</summary>
	[TypeGuidAttribute("{063FF5B3-9AAC-4CFB-A619-24C360877F58}")]
	public class LocalizationRenameLanguageCommand : StdCommand, ICommand
	{
		#region ICommandBase Members

		public string Name { get { return Resources.LocalizationRenameLanguage_Name; } }

		public string Tooltip { get { return Resources.LocalizationRenameLanguage_Tooltip; } }

		public Icon OptionalIcon { get { return null; } }

		public ICommandShortcut OptionalShortcut { get { return null; } }

		public ICommandGroup Group { get { return LocalizationCommandGroup.Singleton; } }

		/// <summary>
		/// With 300, this command sorts after the remove command's 200 in the same group.
		/// </summary>
		public int Ordinal { get { return 300; } }
		#endregion
	}
}
