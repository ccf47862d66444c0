/*
 * Tracks whether a compound login is in progress by subscribing to a login service's started and
 * finished events and flipping a flag that DuringLogin exposes. The flag only changes after
 * InitializeLoginService has run. The service sits in a static field, so a later initialization
 * from any instance replaces it.
 */
using PELTELOR.ElreVia.OnlineCommands;

namespace PELTELOR.ElreVia.VisualObject
{
	class VisuDownloadLoginService
	{
		internal static ILoginService _svc = null;
		private bool _bDuringLogin = false;

		public VisuDownloadLoginService()
		{
		}

		private void CompoundAfterLoginFinished(object sender, PELTELOR.ElreVia.OnlineCommands.LoginServiceEventArgs e)
		{
			if (_bDuringLogin == true)
				_bDuringLogin = false;
		}
		private void CompoundLoginStarted(object sender, PELTELOR.ElreVia.OnlineCommands.LoginServiceEventArgs e)
		{
			if (_bDuringLogin == false)
				_bDuringLogin = true;
		}
		public bool DuringLogin
		{
			get 
			{ 
				return _bDuringLogin; 
			}
		}

		internal void InitializeLoginService()
		{
			try
			{
				// Any exception from creating the service or attaching the handlers is caught and
				// dropped, so DuringLogin then stays false.
				_svc = APEnvironment.CreateLoginService();
				_svc.CompoundLoginStarted += new PELTELOR.ElreVia.OnlineCommands.CompoundLoginStartedHandler(CompoundLoginStarted);
				_svc.CompoundAfterLoginFinished += new PELTELOR.ElreVia.OnlineCommands.CompoundAfterLoginFinishedHandler(CompoundAfterLoginFinished);
			}
			catch
			{ 
			}
		}
	}
}
