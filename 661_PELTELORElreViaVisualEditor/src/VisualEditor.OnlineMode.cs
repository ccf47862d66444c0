using System;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.VisualEditor
{
	// The editor's online mode (IHasOnlineMode, IHasOnlineMode2), in no fragment of VisualEditor: the compound visual
	// editor hands these on to it; written from their callers.
	public partial class VisualEditor
	{
		/// <summary>The application and instance the editor shows online; without both, offline.</summary>
		public OnlineState OnlineState
		{
			get { return _onlineState; }
			set
			{
				if (value.OnlineApplication == Guid.Empty || value.InstancePath == null)
					value.OnlineApplication = Guid.Empty;
				_onlineState = value;
			}
		}

		/// <summary>Lets the user choose the application (and instance) in which to show the visualization online.</summary>
		public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
		{
			if (uiServices == null)
				throw new ArgumentNullException("uiServices");
			_duringSelectOnlineState = true;
			try
			{
				return uiServices.SelectOnlineState(_nProjectHandle, _objectGuid, out onlineState);
			}
			finally
			{
				_duringSelectOnlineState = false;
			}
		}

		/// <summary>The online view paints the visualization: it needs the rendering.</summary>
		public bool NotifyOnly()
		{
			return false;
		}
	}
}
