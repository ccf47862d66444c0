/*
 * Defines menu metadata for three localization commands, add, remove and rename language, and the
 * group they share. Each command returns fixed resource text, an optional icon, no shortcut and an
 * ordinal. All three return the one LocalizationCommandGroup instance, so they fall under a single
 * heading.
 */
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.VisualStylesEditor.Properties;

namespace PELTELOR.VisualStylesEditor.Commands
{
    /// <summary>
    /// The icon is loaded anew on each OptionalIcon read; ordinal 100 is the lowest of the three
    /// localization ordinals (100, 200, 300).
    /// </summary>
    [TypeGuid("{BFA67012-96BB-4FB9-8F26-BD3B80509EAE}")]
    public class LocalizationAddLanguageCommand : StdCommand, ICommand
    {
        public string Name
        {
            get { return Resources.LocalizationAddLanguage_Name; }
        }

        public string Tooltip
        {
            get { return Resources.LocalizationAddLanguage_Tooltip; }
        }

        public System.Drawing.Icon OptionalIcon
        {
            get { return IconHelper.GetIcon("AddLanguageSmall.ico"); }
        }

        public ICommandShortcut OptionalShortcut
        {
            get { return null; }
        }

        public ICommandGroup Group
        {
            get { return LocalizationCommandGroup.Singleton; }
        }

        public int Ordinal
        {
            get { return 100; }
        }
    }

    /// <summary>
    /// Middle ordinal, 200, between add and rename; like add it carries an icon but no shortcut.
    /// </summary>
    [TypeGuid("{3474D485-F69E-4861-BCC2-347C8EE0EC89}")]
    public class LocalizationRemoveLanguageCommand : StdCommand, ICommand
    {
        public string Name
        {
            get { return Resources.LocalizationRemoveLanguage_Name; }
        }

        public string Tooltip
        {
            get { return Resources.LocalizationRemoveLanguage_Tooltip; }
        }

        public System.Drawing.Icon OptionalIcon
        {
            get { return IconHelper.GetIcon("RemoveLanguageSmall.ico"); }
        }

        public ICommandShortcut OptionalShortcut
        {
            get { return null; }
        }

        public ICommandGroup Group
        {
            get { return LocalizationCommandGroup.Singleton; }
        }

        public int Ordinal
        {
            get { return 200; }
        }
    }

    /// <summary>
    /// The only localization command without an icon; its ordinal 300 is the highest of the three.
    /// </summary>
    [TypeGuid("{063FF5B3-9AAC-4CFB-A619-24C360877F58}")]
    public class LocalizationRenameLanguageCommand : StdCommand, ICommand
    {
        public string Name
        {
            get { return Resources.LocalizationRenameLanguage_Name; }
        }

        public string Tooltip
        {
            get { return Resources.LocalizationRenameLanguage_Tooltip; }
        }

        public System.Drawing.Icon OptionalIcon
        {
            get { return null; }
        }

        public ICommandShortcut OptionalShortcut
        {
            get { return null; }
        }

        public ICommandGroup Group
        {
            get { return LocalizationCommandGroup.Singleton; }
        }

        public int Ordinal
        {
            get { return 300; }
        }
    }

    /// <summary>
    /// Shared group for the localization commands; Singleton provides one instance, so every
    /// command refers to the same group object.
    /// </summary>
    public class LocalizationCommandGroup : ICommandGroup
    {
        public static readonly ICommandGroup Singleton = new LocalizationCommandGroup();

        public string Name
        {
            get { return Resources.Localization; }
        }

        public int Ordinal
        {
            // Group ordinal 4000, against 3000 for the style entry group.
            get { return 4000; }
        }
    }
}
