/*
 * Carries one comparison outcome: whether the values differ, the value compared against, and
 * whether the parameter counts as a setting.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ExtendedParameterList
{
    public class CompareParameterResult : ICompareParameterResult
    {
        #region ICompareParameterResult

        public bool IsDifferent { get; set; }

        public IParameterValue ComparedParameterValue { get; set; }

        public bool IsSettingsParameter { get; set; }

        #endregion
    }
}
