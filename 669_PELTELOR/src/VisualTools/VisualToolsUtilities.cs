using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace VisualTools
{
	/// <summary>
	/// Utility class for the Visu Editor.
	/// </summary>
	static class VisualToolsUtilities
	{
		/// <summary>
		/// Normalizes the given <paramref name="stPath"/>.
		/// </summary>
		/// <param name="stPath">The path string to normalize.</param>
		/// <param name="bCaseInsensitive">Specifies whether path distinctions are case-sensitive or not.</param>
		/// <returns>The normalized path.</returns>
		static string NormalizePath(string stPath, bool bCaseInsensitive)
		{
			try
			{
				// Relative or malformed paths make the Uri constructor throw; the catch then hands
				// the input back unchanged, not lowered.
				Uri uri = new Uri(stPath);
				stPath = uri.IsFile ? uri.LocalPath : stPath;

				if (bCaseInsensitive)
					stPath = stPath.ToLowerInvariant();

				return stPath;
			}
			catch
			{
				return stPath;
			}
		}
		
		/// <summary>Checks if the given child folder path is located below the given parent folder path.</summary>
		/// <param name="parentFolderAbsolute">Absolute folder path to a visu directory.</param>
		/// <param name="childFolderToCheckAbsolute">Absolute folder path to check.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="childFolderToCheckAbsolute"/> is the same as or a subfolder of <paramref name="parentFolderAbsolute"/>, <c>false</c> otherwise.
		/// </returns>
		internal static bool IsRelativePathBelow(string parentFolderAbsolute, string childFolderToCheckAbsolute)
		{
			if (parentFolderAbsolute == null)
				throw new ArgumentNullException("parentFolderAbsolute");
			if (childFolderToCheckAbsolute == null)
				throw new ArgumentNullException("childFolderToCheckAbsolute");

			// Both sides go through the same normalization, so the comparison ignores case and
			// treats a file URI like the plain path.
			string[] parentFolders = NormalizePath(parentFolderAbsolute, true).Split('\\');
			string[] childFoldersToCheck = NormalizePath(childFolderToCheckAbsolute, true).Split('\\');

			// A parent with more segments than the child can never contain it; this also keeps the
			// loop index inside the child array.
			if (parentFolders.Length > childFoldersToCheck.Length)
				return false;

			// Comparison is per whole segment, so "c:\visu" is not taken as a parent of
			// "c:\visu2". A trailing backslash on the parent adds an empty segment that the child
			// must also have.
			for (int i = 0; i < parentFolders.Length; ++i)
				if (parentFolders[i] != childFoldersToCheck[i])
					return false;

			return true;
		}
		
		/// <summary>
		/// Prevents multiple extensions in a filename (e.g. test.visu01) by removing duplicates.
		/// </summary>
		/// <param name="fileName">File name with extension.</param>
		/// <param name="r">Regex for any kind of filenames</param>
		/// <returns>The validated filename.</returns>
		internal static string PreventMultipleExtensions(string fileName, Regex r)
		{
			Match m = r.Match(fileName);
			if (m.Success && m.Groups.Count > 1)
			{
				// Walk the captures backwards so each removal leaves the indices of the earlier
				// captures valid. Capture 0 stays, so for a pattern repeating an extension group,
				// "test.visu.visu" keeps one ".visu". If the regex has no capturing group, the
				// name comes back unchanged.
				for (int i = m.Groups[1].Captures.Count - 1; i >= 1; --i)
					fileName = fileName.Remove(m.Groups[1].Captures[i].Index, m.Groups[1].Captures[i].Length);
			}
			return fileName;
		}
		
		
		/// <summary>
		/// The unique GUID for the Help service provided by the visu for context-sensitive help.
		/// </summary>
		internal static readonly Guid GUID_ONLINEHELPSERVICE = new Guid("{EF0330CE-5108-4f66-BA7A-100F9D4AF87D}");

		/// <summary>
		/// Checks if context-sensitive online help should be used or the online help homepage instead.
		/// </summary>
		/// <returns>
		/// <c>true</c> if context-sensitive help or the online help homepage is used,
		/// <c>false</c> if the OEM customization disables the online help.
		/// </returns>
		internal static bool ContextSensitiveOnlineHelp()
		{
			// The older boolean key is read first and wins only when set to true; a false value
			// falls through to the newer key.
			if (SystemInstances.Engine is IEngine3 && ((IEngine3)SystemInstances.Engine).OEMCustomization.HasValue("Frame", "ContextSensitiveOnlineHelp") //Backwards-compatibility with ElreVia V3.5 SP1 Patch 3 and older
				&& ((IEngine3)SystemInstances.Engine).OEMCustomization.GetBoolValue("Frame", "ContextSensitiveOnlineHelp")) //TRUE: use context-sensitive help
			{
				return true;
			}
			if (SystemInstances.Engine is IEngine3 && ((IEngine3)SystemInstances.Engine).OEMCustomization.HasValue("Frame", "ContextSensitiveOnlineHelp2"))
			{
				// Value 0, and any value other than 1 or 2, falls through to searching the focused
				// elements.
				switch (((IEngine3)SystemInstances.Engine).OEMCustomization.GetIntValue("Frame", "ContextSensitiveOnlineHelp2"))
				{
					case 0:
						break;
					case 1:
						return true;
					case 2:
						return false;
				}
			}

			IOnlineHelpService help = CreateOnlineHelpService();
			System.Diagnostics.Debug.Assert(help != null);
			// All focused elements are tried against dialog help before any is tried against
			// application help.
			for (int i = 0; i < 2; ++i) //0 = dialog help; 1 = application help
			{
				foreach (Control control in UIHelper.GetFocusedUiElements<object>())
				{
					if (help.HasContextSensitiveHelp(control, i == 1)) //Checks if the element or any parent element has context-sensitive help
					{
						help.ShowContextSensitiveHelp(control);
						return true;
					}
				}
			}

			//Show Online Help website:
			help.ShowHomepage();
			// Reaching the homepage still counts as help being shown, so only the OEM value 2
			// yields false.
			return true;
		}
		/// <summary>
		/// Creates an object of the Online help service implementation depending on the GUID in the OEM customization.
		/// </summary>
		/// <returns>
		/// IOnlineHelpService for the currently active visu, if available.
		/// Otherwise null is returned.
		/// </returns>
		internal static IOnlineHelpService CreateOnlineHelpService()
		{
			Guid onlineHelpServiceGuid = GUID_ONLINEHELPSERVICE;
			// An OEM value replaces the built-in service GUID; it is cast straight to Guid, so it
			// must be stored as one.
			if (SystemInstances.Engine is IEngine3 && ((IEngine3)SystemInstances.Engine).OEMCustomization.HasValue("Frame", "OnlineHelpService"))
				onlineHelpServiceGuid = (Guid)((IEngine3)SystemInstances.Engine).OEMCustomization.GetValue("Frame", "OnlineHelpService");
			// May return null when no component is registered for the GUID; the caller only
			// asserts against that.
			return ComponentManager.Singleton.CreateInstance<IOnlineHelpService>(onlineHelpServiceGuid);
		}
	}
}
