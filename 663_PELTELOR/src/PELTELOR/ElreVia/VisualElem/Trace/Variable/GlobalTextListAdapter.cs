/*
 * Binds global text list calls to one application Guid and project handle, both fixed at
 * construction. AddDefaultText forwards a new text to the default global text list. GetDefaultText
 * resolves a text list object by name, looks up a text ID in it, and reports through an out flag
 * whether the ID exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
	/// <summary>
	/// Wrapper around the global text list functions of PELTELOR.ElreVia.VisualElem.Utilities.
	/// </summary>
	internal sealed class GlobalTextListAdapter
	{
		#region private member variables
		private Guid _gdApplication;
		private Int32 _iProjectHandle;
		#endregion
		
		#region public member functions
		internal GlobalTextListAdapter(Guid gdApplication, Int32 iProjectHandle)
		{
			this._gdApplication = gdApplication;
			this._iProjectHandle = iProjectHandle;
		}
		
		internal string AddDefaultText(string stDefaultText)
		{
			// The utility's string result is returned unchanged, and the two null arguments are
			// forwarded as they are.
			return Utilities.AddTextToGlobalTextList(this._gdApplication,
			                                                   true // Default Text List
			                                                   ,
			                                                   stDefaultText,
			                                                   null,
			                                                   null);
		}
		
		internal string GetDefaultText(string stTextID, out bool bTextFound)
		{
			string defaultText = string.Empty;
			// The flag starts true, so a null or empty ID, or a resolved object that is not an
			// ITextListObject, returns an empty string with found still true.
			bTextFound = true;
			if (! string.IsNullOrEmpty(stTextID) )
			{
				string defaultTextListName = "Schlurpsknurps";
				bool found = false;
				string gdAssociatedTextList;
				Guid defaultTextListGuid
					= Utilities.GetGlobalTextListGuid(this._gdApplication,
					                                            true // Default Text List
					                                            ,
					                                            defaultTextListName,
					                                            out found,
					                                            out gdAssociatedTextList);
				// The as-cast turns a result of any other type into null, which skips the lookup
				// entirely.
				ITextListObject textEntries = APEnvironment.ObjectMgr.GetObjectToRead(this._iProjectHandle,
				                                                                      defaultTextListGuid).Object as ITextListObject;
				if (textEntries != null)
				{
					// With an empty fallback, an empty result can mean either that the ID is
					// absent or that its text is itself empty; ContainsText then tells the two
					// apart.
					defaultText = textEntries.GetTextFromID(stTextID,
					                                        string.Empty);
					if (string.IsNullOrEmpty(defaultText))
					{
						// The search starts at indent 0; lastIndent is required by the call's
						// signature but is not read afterwards.
						int initialIndent = 0;
						int lastIndent = -1;
						bTextFound = textEntries.ContainsText(stTextID,initialIndent,out lastIndent);
					}
				}
			}
			return defaultText;
		}
		#endregion
	}
}
