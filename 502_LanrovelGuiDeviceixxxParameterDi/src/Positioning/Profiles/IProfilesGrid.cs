/*
 * Lets a profiles grid receive, per cell, an offline parameter value, an online result or a write
 * result, each through its own notification method.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Profiles
{
    using System.Windows.Forms;
    using Lanrovel.Engineering.Parameter.Contracts.Model;

    public interface IProfilesGrid
    {
        void NotifyOfflineValue(DataGridViewCell cell, IParameterValue parameterValue);
        void NotifyOnlineResult(DataGridViewCell cell, IParameterResult parameterResult);
        void NotifyWriteResult(DataGridViewCell cell, IParameterResult parameterResult);
    }
}
