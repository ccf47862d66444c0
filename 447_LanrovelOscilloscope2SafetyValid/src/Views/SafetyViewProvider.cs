/*
 * Maps a requested view interface to a fresh instance of its safety validation view, so the tool's
 * view factory gets a new object on each call. Each branch compares T for exact equality, so an
 * interface derived from one of these interfaces does not match its base's branch.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.SafetyValidation.Views
{
    /// <summary>
    /// Creates the safety validation's views that the tool's view factory asks for, each new; another view type
    /// gets null.
    /// </summary>
    internal sealed class SafetyViewProvider : IViewProvider
    {
        public T CreateView<T>(IToolBase toolBase) where T : IView
        {
            // The cast goes through object because the compiler allows no direct conversion from a
            // concrete class to the type parameter T. It cannot fail here, since the branch has
            // already checked T.
            if (typeof(T) == typeof(ISafetyNotesWarningView))
            {
                return (T)(object)new SafetyNotesWarningView(toolBase);
            }
            if (typeof(T) == typeof(ISafetyNotesDangerView))
            {
                return (T)(object)new SafetyNotesDangerView(toolBase);
            }
            if (typeof(T) == typeof(ISafetyPreparationView))
            {
                return (T)(object)new SafetyPreparationView(toolBase);
            }
            if (typeof(T) == typeof(IParameterUploadView))
            {
                return (T)(object)new ParameterUploadView(toolBase);
            }
            if (typeof(T) == typeof(ISafetyDeviceDataView))
            {
                return (T)(object)new SafetyDeviceDataView(toolBase);
            }
            if (typeof(T) == typeof(ISelectFunctionTests))
            {
                return (T)(object)new SelectFunctionTestsView(toolBase);
            }
            if (typeof(T) == typeof(IOscilloscopeConfigurationView))
            {
                return (T)(object)new OscilloscopeConfigurationView(toolBase);
            }
            if (typeof(T) == typeof(ISafetyValidationWithoutOscilloscopeView))
            {
                return (T)(object)new SafetyValidationWithoutOscilloscopeView(toolBase);
            }
            // The SD-Out1 interface has a branch of its own and gets the derived class, while the
            // plain interface gets the base view.
            if (typeof(T) == typeof(ISafetyValidationWithoutOscilloscopeViewForSDOut1PositiveTestView))
            {
                return (T)(object)new SafetyValidationWithoutOscilloscopeViewForSDOut1PositiveTestView(toolBase);
            }
            if (typeof(T) == typeof(IMotorActivationView))
            {
                return (T)(object)new MotorActivationView(toolBase);
            }
            // For any other view interface, default here is null.
            return default;
        }
    }
}
