/*
 * Keeps per-user document-project choices, a list of object GUIDs and two flags, under a fixed
 * sub-key of the user option root. Each property reads through HasValue with its expected type and
 * falls back to a default when the value is absent.
 */
namespace PELTELOR.ElreVia.PrintEngine
{
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Options;

	internal static class UserProjectOptionsHelper
	{
		static readonly string DOCUMENT_PROJECT_SELECTED_OBJECTS = "DocumentProjectSelectedObjects";
		static readonly string DOCUMENT_PROJECT_TITLE_PAGE = "DocumentProjectTitlePage";
		static readonly string DOCUMENT_PROJECT_TABLE_OF_CONTENTS = "DocumentProjectTableOfContents";
		static readonly string SUB_KEY = "{610A57F9-7981-4e59-8019-EA71D5EACA1A}";

		internal static Guid[] DocumentProjectSelectedObjects
		{
			get
			{
				// Returns null, not an empty array, when nothing of type Guid[] is stored; the
				// setter stores whatever it is given, null included.
				if (OptionKey.HasValue(DOCUMENT_PROJECT_SELECTED_OBJECTS, typeof(Guid[])))
					return (Guid[])OptionKey[DOCUMENT_PROJECT_SELECTED_OBJECTS];

				return null;
			}
			set
			{
				OptionKey[DOCUMENT_PROJECT_SELECTED_OBJECTS] = value;
			}
		}

		internal static bool DocumentProjectTitlePage
		{
			get
			{
				// Both flags read as true until a bool value is stored.
				return (OptionKey.HasValue(DOCUMENT_PROJECT_TITLE_PAGE, typeof(bool)))
						? (bool)OptionKey[DOCUMENT_PROJECT_TITLE_PAGE] : true;
			}
			set
			{
				OptionKey[DOCUMENT_PROJECT_TITLE_PAGE] = value;
			}
		}

		internal static bool DocumentProjectTableOfContents
		{
			get
			{
				return (OptionKey.HasValue(DOCUMENT_PROJECT_TABLE_OF_CONTENTS, typeof(bool)))
						? (bool)OptionKey[DOCUMENT_PROJECT_TABLE_OF_CONTENTS] : true;
			}
			set
			{
				OptionKey[DOCUMENT_PROJECT_TABLE_OF_CONTENTS] = value;
			}
		}

		private static IOptionKey OptionKey
		{
			get
			{
				// These values are read from the user root, not the project root that
				// OptionsHelper uses.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
			}
		}
	}
}
