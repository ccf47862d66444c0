/*
 * Bundles what one run needs so the UI can hand it to the background worker as a single argument.
 * The constructor records the creating thread's culture and UI culture, which only this class can
 * set. Code running on the worker thread can then read those cultures.
 */
#region using directives

using System.Globalization;

using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Strategies;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;

#endregion

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup
{
  class WorkerInput
  {
    #region constants
    #endregion

    #region instance fields

    internal UseCase UseCase;

    internal IDevice Device;

    internal int Offset;

    internal IIndexParameterManager IndexParameterManager;

    internal IMotorCommissioning MotorCommissioningStrategy;

    internal CultureInfo CurrentCulture
    {
      get;
      private set;
    }

    internal CultureInfo CurrentUICulture
    {
      get;
      private set;
    }

    internal IMotorDescription RecentlySelectedMotor;

    internal bool IgnoreLoadMomentOfInertiaForSpeedController;

    #endregion

    #region class properties
    #endregion

    #region constructor / destructor

    internal WorkerInput()
    {
      // Captured at construction, so the input should be built on the UI thread for these to
      // reflect the user's settings.
      CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
      CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
    }

    #endregion

    #region public methods
    #endregion

    #region private methods

    #endregion

  }
}
