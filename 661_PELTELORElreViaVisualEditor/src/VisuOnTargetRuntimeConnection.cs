using System;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The visualization on target runtime connection encapsulates communication with the visualization on the target using
	/// OnlineServices (e.g. "Control.RegisterClient"). This specific visualization corresponds with a running application 
	/// (i.e. a concrete target server connection).
	/// </summary>
	/// <seealso cref="VisuEmulationRuntimeConnection"/>
	public class VisuOnTargetRuntimeConnection : RuntimeConnectionBase
	{
		/// <summary>
		/// Set only by the offline state while connecting; reading it before that throws.
		/// </summary>
		private IOnlineDevice _onlineDevice;

		public VisuOnTargetRuntimeConnection(Guid appGuid, OnlineRenderer rend)
			: base(appGuid, rend)
		{ }

		protected override RuntimeConnectionStateBase CreateInitialState()
		{
			return new VisuOnTargetOfflineState(this);
		}

		internal IOnlineDevice OnlineDevice
		{
			get
			{
				if (_onlineDevice == null)
				{
					throw new InvalidOperationException("OnlineDevice not yet assigned; probably call from invalid state!");
				}

				return _onlineDevice;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("OnlineDevice");
				}
				_onlineDevice = value;
			}
		}

		/// <summary>
		/// Only the running state takes visibility changes; in the other states the call is
		/// ignored.
		/// </summary>
		public override void OnVisibilityChanged(bool bVisible, int iProjectHandleVisu, Guid gdVisu)
		{
			IVisualEditorVisibilityChangeListener listenerCurrentState = _currentState as IVisualEditorVisibilityChangeListener;
			if (listenerCurrentState != null)
				listenerCurrentState.OnVisibilityChanged(bVisible, iProjectHandleVisu, gdVisu);
		}

		
	}
}
