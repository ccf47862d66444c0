/*
 * Holds one comparison outcome: whether the values differ, the value compared against, and a
 * settings flag.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ExtendedParameterList;

public interface ICompareParameterResult
{
    bool IsDifferent { get; set; }

    IParameterValue ComparedParameterValue { get; set; }

    bool IsSettingsParameter { get; set; }
}
