using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// Helpers the editor's views and models share: the command guids it answers, the check box
	/// images, name comparison and the loading of the library contexts.
	/// </summary>
	internal static class Common
	{
		internal static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		internal static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		internal static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
		/// <summary>The version selection page of the project settings (the workspace editor).</summary>
		internal static readonly Guid GUID_VERSIONSELECTION = new Guid("{B2A7E6A4-5E0C-4B7D-9F8B-2B6C8E7C1D35}");

		internal static readonly Image Checkbox_Checked = Strings.Checkbox_Checked;
		internal static readonly Image Checkbox_Unchecked = Strings.Checkbox_Unchecked;
		internal static readonly Image Checkbox_Indeterminate = Strings.Checkbox_Indeterminate;
		internal static readonly Image Checkbox_Wildcard = Strings.Checkbox_Wildcard;
		internal static readonly Image Checkbox_Disabled_Checked = Strings.Checkbox_Disabled_Checked;
		internal static readonly Image Checkbox_Disabled_Unchecked = Strings.Checkbox_Disabled_Unchecked;
		internal static readonly Image Checkbox_Disabled_Indeterminate = Strings.Checkbox_Disabled_Indeterminate;
		internal static readonly Image Checkbox_Disabled_Wildcard = Strings.Checkbox_Disabled_Wildcard;

		/// <summary>Names in this editor are compared ordinally and without regard to case.</summary>
		internal static StringComparer CommonStringComparer
		{
			get { return StringComparer.OrdinalIgnoreCase; }
		}

		/// <summary>
		/// The check box image of a check state, the disabled variant if not enabled; an
		/// indeterminate state shown as wildcard gets the wildcard image.
		/// </summary>
		internal static Image ImageForCheckState(CheckState checkState, bool bEnabled, bool bAsWildcard)
		{
			switch (checkState)
			{
				case CheckState.Checked:
					return bEnabled ? Checkbox_Checked : Checkbox_Disabled_Checked;
				case CheckState.Unchecked:
					return bEnabled ? Checkbox_Unchecked : Checkbox_Disabled_Unchecked;
				case CheckState.Indeterminate:
					if (bAsWildcard)
						return bEnabled ? Checkbox_Wildcard : Checkbox_Disabled_Wildcard;
					return bEnabled ? Checkbox_Indeterminate : Checkbox_Disabled_Indeterminate;
				default:
					return null;
			}
		}

		/// <summary>A comment as the comment column shows it: in one line, without surrounding blanks.</summary>
		internal static string FilterComments(string stComment)
		{
			return Regex.Replace(stComment, @"\s*[\r\n]+\s*", " ").Trim();
		}

		/// <summary>
		/// Direct I/O access is offered for a symbol configuration that has the setting, below a
		/// device, from compiler 3.5.8.0 on (the object reports the same version as an obstacle).
		/// </summary>
		internal static bool IsDirectIOAccessSupported(ISymbolConfigObject9 symbolConfigObject, ITargetSettings targetSettings)
		{
			return symbolConfigObject != null && targetSettings != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0);
		}

		/// <summary>Has the language model load the compile contexts of all libraries.</summary>
		internal static void EnsurePreCompileContextsArePresent()
		{
			IPreCompileUtilities6 precompileUtils = (IPreCompileUtilities6)APEnvironment.LanguageModelUtilities.PreCompileUtils;
			IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			try
			{
				precompileUtils.EnforcePresenceOfAllPreCompileContexts(progressCallback);
			}
			finally
			{
				progressCallback.Finish();
			}
		}
	}
}
