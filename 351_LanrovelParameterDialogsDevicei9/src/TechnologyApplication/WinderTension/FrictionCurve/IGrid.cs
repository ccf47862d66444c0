/*
 * Friction curve grid callbacks that pass one DataGridViewCell together with a parameter result
 * from a write or online access, or an offline parameter value.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Windows.Forms;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.FrictionCurve
{
    public interface IGrid
    {
        void NotifyWriteResult(DataGridViewCell cell, IParameterResult parameterResult);
        void NotifyOnlineResult(DataGridViewCell cell, IParameterResult parameterResult);
        void NotifyOfflineValue(DataGridViewCell cell, IParameterValue parameterValue);
    }
}
