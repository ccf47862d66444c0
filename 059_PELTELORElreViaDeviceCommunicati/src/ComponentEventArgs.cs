/*
 * Event data that hands one component or category, given at construction, to handlers.
 */
using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class ComponentEventArgs : EventArgs
	{
		readonly AbstractCategory _cmpInfo;

		public ComponentEventArgs( AbstractCategory cmpInfo )
		{
			_cmpInfo = cmpInfo;
		}

		public AbstractCategory ComponentInfo
		{
			get
			{
				return _cmpInfo;
			}
		}

	}
}
