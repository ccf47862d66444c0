/*
 * Declares a late-bound (IDispatch) COM event interface whose two callbacks are matched to
 * incoming events by their DispId values, not by method order or name, plus an enum of HTML token
 * kinds.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PELTELOR.OnlineHelp
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	interface DWebBrowserEvents2
	{
		/// <summary>
		/// The cancel argument is passed by reference in and out, so a handler's assignment is
		/// written back to the caller that raised the event.
		/// </summary>
		[DispId(271)]
		void NavigateError(
			[In, MarshalAs(UnmanagedType.IDispatch)] Object pDisp,
			[In] ref Object URL,
			[In] ref Object frame,
			[In] ref Object statusCode,
			[In, Out] ref Boolean cancel);

		[DispId(273)]
		void NewWindow3(
			[In, Out, MarshalAs(UnmanagedType.IDispatch)] ref Object pDisp,
			[In, Out] ref Boolean cancel,
			[In] ref Object flags,
			[In, MarshalAs(UnmanagedType.BStr)] ref string urlContext,
			[In, MarshalAs(UnmanagedType.BStr)] ref string url);
	}

	enum HtmlTokenType
	{
		Error,
		Comment,
		CDATA,
		ServerSideScript,
		Tag,
		Text
	}
}
