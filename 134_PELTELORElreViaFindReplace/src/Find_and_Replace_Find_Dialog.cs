/*
 * Provides a dockable find view and the per-user settings behind it. FindView wraps one
 * FindControl, exposes it as its only pane, and forwards standard commands to Common.
 * FindViewFactory creates a fresh FindView for the frame. UpdateSettings saves all editors, takes
 * the search text from the front editor's selection when none is given, passes it to the control,
 * and sizes a floating window to the control's children. OptionsHelper stores search flags, pick
 * lists and search filters under one user option subkey, and keeps user-defined filters in a
 * static cache that is written back after each add or remove.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{EBE76A71-170A-4cb6-B2DA-BE35135A7E48}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_find.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Find_command.htm")]
	[AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/Find.htm")]
	public class FindView : IView, IDoNotSaveEditorWhenFocused
	{
		/// <summary>
		/// Created with the view and initialized in the constructor with a reference back to it.
		/// Panes, Control, ExecuteStandardCommand and FindWhat all go through this one instance.
		/// </summary>
		private readonly FindControl _control = new FindControl();

		public FindView()
		{
			_control.Initialize(this);
		}

		/// <summary>
		/// Equality depends only on the type, so any two FindView instances are equal. GetHashCode
		/// returns the type's hash to match this.
		/// </summary>
		public override bool Equals(object obj)
		{
			return (obj is FindView);
		}

		public override int GetHashCode()
		{
			return this.GetType().GetHashCode();
		}

		/// <summary>
		/// Wird von Frame aufgerufen, um zu testen, ob ein Standardcommand ausgeführt werden kann, indem es im aufgerufenen Contex sucht.
		/// </summary>
		/// <param name="commandGuid">Guid des Commands</param>
		/// <returns>true, wenn der Befehl im aufgerufenen Kontext etwas tun kann</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return Common.CanExecuteStandardCommand(commandGuid);
		}

		#region IView members

		public Control[] Panes
		{
			// Builds a new one-element array on each call; the control is the view's only pane.
			get { return new Control[] { _control }; }
		}

		public Control Control
		{
			get { return _control; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Caption
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindView_Caption"); }
		}

		public string Description
		{
			get { return Caption; }
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Bottom; }
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			Common.ExecuteStandardCommand(commandGuid, _control);
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FindReplace.Resources.FindSmall.ico"); }
		}

		public DockingPosition PossibleDockingPositions
		{
			get {
				return (DockingPosition.Top |
						DockingPosition.Bottom |
						DockingPosition.Left |
						DockingPosition.Right |
						DockingPosition.Floating);
			}
		}

		public void UpdateSettings(string findWhat, bool entireProjectMode, Rectangle floatingRectangle)
		{
			APEnvironment.Engine.EditorManager.SaveAllEditors(true);
			// With no search text given, the front editor's selection is read instead.
			// GetSelection fills pos and len, which are then passed by ref to GetContentString. If
			// there is no front editor or no object to read, findWhat stays null and reaches the
			// control as null.
			if (findWhat == null)
			{
				IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
				if (view != null)
				{
					long pos;
					int len;
					view.GetSelection(out pos, out len);
					IMetaObject meta = view.Editor.GetObjectToRead();
					if (meta != null)
						findWhat = meta.Object.GetContentString(ref pos, ref len, true);
				}
			}
			_control.UpdateSettings(findWhat, entireProjectMode);
			// Applies only when a floating rectangle is given. The new height is the children's
			// lowest Bottom plus their highest Top. For example, children spanning Top 8 to Bottom
			// 60 give a height of 68, the same margin below as above.
			if (!floatingRectangle.IsEmpty)
			{
				int top = int.MaxValue;
				int bottom = int.MinValue;
				foreach (Control c in _control.Controls)
				{
					top = Math.Min(top, c.Top);
					bottom = Math.Max(bottom, c.Bottom);
				}
				floatingRectangle.Height = bottom + top;
				// The resize happens only if the frame implements IFrame11; otherwise the computed
				// rectangle is dropped.
				IFrame11 frame11 = APEnvironment.Engine.Frame as IFrame11;
				if (frame11 != null)
					frame11.SetFloatingRectangle(this, floatingRectangle, true);
			}
		}

		public string FindWhat {
			get { return _control.FindWhat; }
		}

		#endregion
	}

	[TypeGuid("{A31DAABF-65D5-458e-9F12-D09E311CF17D}")]
	public class FindViewFactory : IViewFactory
	{
		#region IViewFactory Members

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindView_Description"); }
		}

		public IView Create()
		{
			return new FindView();
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindView_Caption"); }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FindReplace.Resources.FindSmall.ico"); }
		}

		public static Guid TypeGuid
		{
			// Reads the TypeGuid attribute declared on this class. Index 0 is valid because that
			// attribute sits on the class declaration.
			get { return ((TypeGuidAttribute)typeof(FindViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}

		#endregion
	}

	internal abstract class OptionsHelper
	{
		#region Properties

		private static readonly string FIND_WHAT_PICK_LIST = "FindWhatPickList";
		private static readonly string REPLACE_WITH_PICK_LIST = "ReplaceWithPickList";
		private static readonly string MATCH_CASE = "MatchCase";
		private static readonly string MATCH_WHOLE_WORD = "MatchWholeWord";
		private static readonly string SEARCH_UP = "SearchUp";
		private static readonly string USE_REGULAR_EXPRESSIONS = "UseRegularExpressions";
		private static readonly string KEEP_MODIFIED_OBJECTS_OPEN = "KeepModifiedObjectsOpen";

		private static readonly string USER_DEFINED_SEARCH_FILTERS = "UserDefinedSearchFilters";
		private static readonly string SELECTED_SEARCH_FILTER = "SelectedSearchFilter";

		/// <summary>
		/// The subkey under the user option root where every value named above is stored.
		/// </summary>
		private static readonly string SUB_KEY = "{4C2D5037-6CA0-4212-88B6-034AE31B842D}";
		#endregion

		#region Members

		/// <summary>
		/// Returns a copy of the stored list, so changing the returned array leaves the pick list
		/// as it is.
		/// </summary>
		public static String[] FindWhatPickList
		{
			get
			{
				ArrayList list = _FindWhatPickList;
				Debug.Assert(list != null);
				string[] items = new string[list.Count];
				list.CopyTo(items);
				return items;
			}
		}

		/// <summary>
		/// Keeps a most-recently-used list. The first equal entry found scanning from the end is
		/// removed, the string goes to index 0, and the list is cut back to 20 entries. For
		/// example, adding "b" to [a, b, c] gives [b, a, c]. The list from _FindWhatPickList is
		/// changed in place and is never assigned back to the key here.
		/// </summary>
		public static void AddToFindWhatPickList(string st)
		{
			ArrayList list = _FindWhatPickList;
			Debug.Assert(list != null);
			for (int n = list.Count - 1; n >= 0; --n)
			{
				if ((string)list[n] == st)
				{
					list.RemoveAt(n);
					break;
				}
			}
			list.Insert(0, st);
			while (list.Count > 20)
				list.RemoveAt(list.Count - 1);
		}

		/// <summary>
		/// If the key holds no ArrayList, an empty one is stored first, so callers never receive
		/// null.
		/// </summary>
		private static ArrayList _FindWhatPickList
		{
			get
			{
				if (!OptionKey.HasValue(FIND_WHAT_PICK_LIST, typeof(ArrayList)))
					OptionKey[FIND_WHAT_PICK_LIST] = new ArrayList();
				return (ArrayList)OptionKey[FIND_WHAT_PICK_LIST];
			}
		}

		public static String[] ReplaceWithPickList
		{
			get
			{
				ArrayList list = _ReplaceWithPickList;
				Debug.Assert(list != null);
				string[] items = new string[list.Count];
				list.CopyTo(items);
				return items;
			}
		}

		/// <summary>
		/// Same most-recently-used rule as the find list: the equal entry moves to the front and
		/// the list is capped at 20.
		/// </summary>
		public static void AddToReplaceWithPickList(string st)
		{
			ArrayList list = _ReplaceWithPickList;
			Debug.Assert(list != null);
			for (int n = list.Count - 1; n >= 0; --n)
			{
				if ((string)list[n] == st)
				{
					list.RemoveAt(n);
					break;
				}
			}
			list.Insert(0, st);
			while (list.Count > 20)
				list.RemoveAt(list.Count - 1);
		}

		private static ArrayList _ReplaceWithPickList
		{
			get
			{
				if (!OptionKey.HasValue(REPLACE_WITH_PICK_LIST, typeof(ArrayList)))
					OptionKey[REPLACE_WITH_PICK_LIST] = new ArrayList();
				return (ArrayList)OptionKey[REPLACE_WITH_PICK_LIST];
			}
		}

		/// <summary>
		/// This and the four flags after it read as false when the key is missing or holds a
		/// non-bool. Each setter stores the bool under its own key.
		/// </summary>
		public static bool MatchCase
		{
			get { return (OptionKey.HasValue(MATCH_CASE, typeof(bool)) && (bool)OptionKey[MATCH_CASE]); }
			set { OptionKey[MATCH_CASE] = value; }
		}

		public static bool MatchWholeWord
		{
			get { return (OptionKey.HasValue(MATCH_WHOLE_WORD, typeof(bool)) && (bool)OptionKey[MATCH_WHOLE_WORD]); }
			set { OptionKey[MATCH_WHOLE_WORD] = value; }
		}

		public static bool SearchUp
		{
			get { return (OptionKey.HasValue(SEARCH_UP, typeof(bool)) && (bool)OptionKey[SEARCH_UP]); }
			set { OptionKey[SEARCH_UP] = value; }
		}

		public static bool UseRegularExpressions
		{
			get { return (OptionKey.HasValue(USE_REGULAR_EXPRESSIONS, typeof(bool)) && (bool)OptionKey[USE_REGULAR_EXPRESSIONS]); }
			set { OptionKey[USE_REGULAR_EXPRESSIONS] = value; }
		}

		public static bool KeepModifiedObjectsOpen
		{
			get { return (OptionKey.HasValue(KEEP_MODIFIED_OBJECTS_OPEN, typeof(bool)) && (bool)OptionKey[KEEP_MODIFIED_OBJECTS_OPEN]); }
			set { OptionKey[KEEP_MODIFIED_OBJECTS_OPEN] = value; }
		}

		public static string[] UserDefinedSearchFilterNames
		{
			get { return UserDefinedSearchFilters.FilterNames; }
		}

		public static UserDefinedSearchFilter GetUserDefinedSearchFilter(string stFilter)
		{
			return UserDefinedSearchFilters.GetFilter(stFilter);
		}

		/// <summary>
		/// Adding or removing a filter writes the whole filter array back to the option key
		/// straight away.
		/// </summary>
		public static void AddUserDefinedSearchFilter(UserDefinedSearchFilter filter)
		{
			UserDefinedSearchFilters.AddFilter(filter);
			StoreUserDefinedSearchFilters();
		}

		public static void RemoveUserDefinedSearchFilter(string stFilter)
		{
			UserDefinedSearchFilters.RemoveFilter(stFilter);
			StoreUserDefinedSearchFilters();
		}

		/// <summary>
		/// With no stored ISearchFilter, each read returns a new EntireProjectSearchFilter, which
		/// is not stored.
		/// </summary>
		public static ISearchFilter SelectedSearchFilter
		{
			get
			{
				if (OptionKey.HasValue(SELECTED_SEARCH_FILTER, typeof(ISearchFilter)))
					return (ISearchFilter)OptionKey[SELECTED_SEARCH_FILTER];
				else
					return new EntireProjectSearchFilter();
			}
			set { OptionKey[SELECTED_SEARCH_FILTER] = value; }
		}

		/// <summary>
		/// Loads the stored filter array once and caches it in a static field; later reads use the
		/// cache, not the option key. A missing or wrongly typed value gives an empty array.
		/// </summary>
		private static UserDefinedSearchFilters UserDefinedSearchFilters
		{
			get
			{
				if (s_userDefinedFilters == null)
				{
					UserDefinedSearchFilter[] arrFilters = new UserDefinedSearchFilter[0];
					if (OptionKey.HasValue(USER_DEFINED_SEARCH_FILTERS, typeof(UserDefinedSearchFilter[])))
						arrFilters = (UserDefinedSearchFilter[])OptionKey[USER_DEFINED_SEARCH_FILTERS];
					s_userDefinedFilters = new UserDefinedSearchFilters();
					s_userDefinedFilters.Filters = arrFilters;
				}
				return s_userDefinedFilters;
			}
		}

		/// <summary>
		/// Writes only if the cache exists. Add and Remove always create it first through
		/// UserDefinedSearchFilters.
		/// </summary>
		private static void StoreUserDefinedSearchFilters()
		{
			if (s_userDefinedFilters != null)
				OptionKey[USER_DEFINED_SEARCH_FILTERS] = s_userDefinedFilters.Filters;
		}

		/// <summary>
		/// Each access fetches the user root key and calls CreateSubKey again; the key object is
		/// not cached.
		/// </summary>
		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
		}

		private static UserDefinedSearchFilters s_userDefinedFilters;

		#endregion
	}

}
