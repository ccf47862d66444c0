/*
 * Event data holding an error message text that handlers may read or replace.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class ErrorEventArgs : EventArgs
	{
		public ErrorEventArgs( string stMessage )
		{
			Message = stMessage;
		}

		public string Message
		{
			get;
			set;
		}
	}
}
