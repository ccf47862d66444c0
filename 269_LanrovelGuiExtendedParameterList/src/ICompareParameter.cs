/*
 * Contract for comparing one parameter value against factory or offline values, and for asking
 * which device is selected or linked.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;

using Lanrovel.Model.Device;

namespace Lanrovel.Gui.ExtendedParameterList;

public interface ICompareParameter
{
    ICompareParameterResult CompareFactoryParameter(IParameterValue parameterValue);

    ICompareParameterResult CompareOffineParameter(IParameterValue parameterValue);

    bool IsSelectedOfflineDevice();

    IDevice GetSelectedOnlineDevice();

    bool HasLinkedDevice();
}
