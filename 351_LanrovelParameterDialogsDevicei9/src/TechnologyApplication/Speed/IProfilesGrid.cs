/*
 * Profile grid callbacks, each pairing one DataGridViewCell with either a parameter result from a
 * write or online access, or an offline parameter value.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Windows.Forms;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed
{
    public interface IProfilesGrid
    {
        void NotifyWriteResult(DataGridViewCell cell, IParameterResult parameterResult);
        void NotifyOnlineResult(DataGridViewCell cell, IParameterResult parameterResult);
        void NotifyOfflineValue(DataGridViewCell cell, IParameterValue parameterValue);
    }
}
