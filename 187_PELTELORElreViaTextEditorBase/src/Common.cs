/*
 * Works with the editor control, its buffer and the buffer's fold objects only through reflection,
 * by member name, with no compile-time reference to their types. FocusedSynEdControl finds the
 * control by its full type name. The SynEdControl_ helpers read or drive that control, and the
 * Buffer_ helpers act on the object that SynEdControl_GetBuffer returns. The OffsetManager_ and
 * FoldVisibilityManager_ helpers act on objects the buffer exposes. Every helper throws
 * ArgumentNullException for a null target. If a property or method is missing, the chained call
 * throws NullReferenceException, except IsExplicitlyCollapsed; exceptions thrown inside a member
 * arrive wrapped in TargetInvocationException.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TextEditorBase
{
	abstract class Common
	{
		/// <summary>
		/// Returns the first focused element, in the order GetFocusedUiElements yields them, whose
		/// runtime full type name matches exactly. Subclasses don't match because the name is
		/// compared as a string. Returns null if nothing matches.
		/// </summary>
		public static object FocusedSynEdControl
		{
			get
			{
				foreach (Control control in UIHelper.GetFocusedUiElements<Control>())
				{
					if (control.GetType().FullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
					{
						return control;
					}
				}

				return null;
			}
		}

		public static bool SynEdControl_GetOverwrite(object synEdControl)
		{
			if (synEdControl == null)
				throw new ArgumentNullException("synEdControl");
			// The unboxing cast requires the property to be exactly bool; any other type throws
			// InvalidCastException.
			return (bool)synEdControl.GetType().GetProperty("Overwrite").GetGetMethod().Invoke(synEdControl, null);
		}

		public static void SynEdControl_SetOverwrite(object synEdControl, bool bOverwrite)
		{
			if (synEdControl == null)
				throw new ArgumentNullException("synEdControl");
			synEdControl.GetType().GetProperty("Overwrite").GetSetMethod().Invoke(synEdControl, new object[] { bOverwrite });
		}

		public static int SynEdControl_GetCaretLine(object synEdControl)
		{
			if (synEdControl == null)
				throw new ArgumentNullException("synEdControl");
			return (int)synEdControl.GetType().GetProperty("CaretLine").GetGetMethod().Invoke(synEdControl, null);
		}

		public static int SynEdControl_GetCaretPosition(object synEdControl)
		{
			if (synEdControl == null)
				throw new ArgumentNullException("synEdControl");
			return (int)synEdControl.GetType().GetProperty("CaretPosition").GetGetMethod().Invoke(synEdControl, null);
		}

		public static void SynEdControl_SetCaretPosition(object synEdControl, int nPosition)
		{
			if (synEdControl == null)
				throw new ArgumentNullException("synEdControl");
			synEdControl.GetType().GetProperty("CaretPosition").GetSetMethod().Invoke(synEdControl, new object[] { nPosition });
		}

		public static object SynEdControl_GetBuffer(object synEdControl)
		{
			if (synEdControl == null)
				throw new ArgumentNullException("synEdControl");
			return synEdControl.GetType().GetProperty("Buffer").GetGetMethod().Invoke(synEdControl, null);
		}

		public static string SynEdControl_GetText(object synEdControl)
		{
			if (synEdControl == null)
				throw new ArgumentNullException("synEdControl");
			return (string)synEdControl.GetType().GetProperty("Text").GetGetMethod().Invoke(synEdControl, null);
		}

		public static string SynEdControl_GetSelectedText(object synEdControl)
		{
			if (synEdControl == null)
				throw new ArgumentNullException("synEdControl");
			return (string)synEdControl.GetType().GetProperty("SelectedText").GetGetMethod().Invoke(synEdControl, null);
		}

		public static void SynEdControl_ToUpperCase(object synEdControl)
		{
			if (synEdControl == null)
				throw new ArgumentNullException("synEdControl");
			// An empty Type array selects the parameterless overload. NO_ARGS can be shared
			// because Invoke is given no arguments to fill.
			synEdControl.GetType().GetMethod("ToUpperCase", new Type[] { }).Invoke(synEdControl, NO_ARGS);
		}

		public static void SynEdControl_ToLowerCase(object synEdControl)
		{
			if (synEdControl == null)
				throw new ArgumentNullException("synEdControl");
			synEdControl.GetType().GetMethod("ToLowerCase", new Type[] { }).Invoke(synEdControl, NO_ARGS);
		}

		public static void SynEdControl_GotoMatchingBracket(object synEdControl)
		{
			if (synEdControl == null)
				throw new ArgumentNullException("synEdControl");
			synEdControl.GetType().GetMethod("GotoMatchingBracket", new Type[] { }).Invoke(synEdControl, NO_ARGS);
		}

		public static void SynEdControl_SelectToMatchingBracket(object synEdControl)
		{
			if (synEdControl == null)
				throw new ArgumentNullException("synEdControl");
			synEdControl.GetType().GetMethod("SelectToMatchingBracket", new Type[] { }).Invoke(synEdControl, NO_ARGS);
		}

		public static object Buffer_GetOffsetManager(object buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			// Unlike the public-only lookups above, NonPublic together with GetGetMethod(true)
			// also reaches a non-public OffsetManager property.
			return buffer.GetType().GetProperty("OffsetManager", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetGetMethod(true).Invoke(buffer, null);
		}

		public static object Buffer_GetFoldVisibilityManager(object buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			// Uses the same non-public lookup as Buffer_GetOffsetManager; ExpansionStateTracker
			// passes the result to the FoldVisibilityManager_ helpers.
			return buffer.GetType().GetProperty("FoldVisibilityManager", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetGetMethod(true).Invoke(buffer, null);
		}

		public static int Buffer_GetLineCount(object buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			return (int)buffer.GetType().GetProperty("LineCount").GetGetMethod().Invoke(buffer, null);
		}

		public static int Buffer_GetLineStartOffset(object buffer, int nLine)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			// nLine is a zero-based line index; CaretPositionStatusField passes its one-based line
			// minus one.
			return (int)buffer.GetType().GetMethod("GetLineStartOffset", new Type[] { typeof(int) }).Invoke(buffer, new object[] { nLine });
		}

		public static int Buffer_GetVirtualWidth(object buffer, int nLine, int nOffset)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			// The int, int signature selects the overload; nOffset is a zero-based column within
			// line nLine.
			return (int)buffer.GetType().GetMethod("GetVirtualWidth", new Type[] { typeof(int), typeof(int) }).Invoke(buffer, new object[] { nLine, nOffset });
		}

		public static void Buffer_Insert(object buffer, int nCaretPosition, string stText)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			// The argument order matches the Insert(int, string) signature: offset first, then
			// text.
			buffer.GetType().GetMethod("Insert", new Type[] { typeof(int), typeof(string) }).Invoke(buffer, new object[] { nCaretPosition, stText});
		}

		public static bool OffsetManager_IsExplicitlyCollapsed(object offsetManager, int line)
		{
			if (offsetManager == null)
				throw new ArgumentNullException("offsetManager");
			// This is the only helper that tolerates a missing method. It returns false, so a
			// manager without IsExplicitlyCollapsed reports no collapsed lines.
			MethodInfo method = offsetManager.GetType().GetMethod("IsExplicitlyCollapsed", new Type[] { typeof(int) });
			return method == null ? false : (bool)method.Invoke(offsetManager, new object[] { line });
		}

		public static void FoldVisibilityManager_CollapseFold(object foldVisibilityManager, int line)
		{
			if (foldVisibilityManager == null)
				throw new ArgumentNullException("foldVisibilityManager");
			foldVisibilityManager.GetType().GetMethod("CollapseFold", new Type[] { typeof(int) }).Invoke(foldVisibilityManager, new object[] { line });
		}

		public static void FoldVisibilityManager_ExpandAllFolds(object foldVisibilityManager)
		{
			if (foldVisibilityManager == null)
				throw new ArgumentNullException("foldVisibilityManager");
			// Type.EmptyTypes selects the parameterless overload, and a null argument array is
			// accepted for a method with no parameters.
			foldVisibilityManager.GetType().GetMethod("ExpandAllFolds", Type.EmptyTypes).Invoke(foldVisibilityManager, null);
		}
		
		
		/// <summary>
		/// A shared empty argument array for the parameterless method invocations above.
		/// </summary>
		private static readonly object[] NO_ARGS = new object[0];
	}
}
