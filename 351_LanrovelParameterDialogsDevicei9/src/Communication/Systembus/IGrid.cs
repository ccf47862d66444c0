/*
 * Callbacks hand a grid, for one DataGridViewCell, a parameter result after a write or online
 * access, or an offline parameter value.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Windows.Forms;

namespace Lanrovel.ParameterDialogs.Devicei900.Communication.Systembus
{
    public interface IGrid
    {
        void NotifyWriteResult(DataGridViewCell cell, IParameterResult parameterResult);
        void NotifyOnlineResult(DataGridViewCell cell, IParameterResult parameterResult);
        void NotifyOfflineValue(DataGridViewCell cell, IParameterValue parameterValue);
    }
}
