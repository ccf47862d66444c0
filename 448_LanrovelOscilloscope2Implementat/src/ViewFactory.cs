/*
 * Maps requested view, dialog and helper contracts to concrete Windows Forms implementations for a
 * tool. CreateView and the popup methods compare the requested type parameter against a fixed list
 * of interfaces and construct the matching class, passing the tool along. Safety-related view
 * interfaces are not built here but obtained from a safety validation created through the tool's
 * factory. The printer view is the only instance kept between calls, so each ViewFactory holds at
 * most one. Unmatched type parameters yield default, so callers must handle null.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Implementations.View.Dialogs;
using Lanrovel.Oscilloscope2.Implementations.View.Views;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    public class ViewFactory : IViewFactory
    {
        private IPrinterView _printerView;

        /// <summary>
        /// Resolution is by exact type equality, so requesting an interface that merely derives
        /// from one listed here falls through to default; the checks run top to bottom and the
        /// first match wins.
        /// </summary>
        public T CreateView<T>(IToolBase toolBase) where T : IView
        {
            if (typeof(T) == typeof(ILoadSourceFromProjectDecisionView))
            {
                // The detour through object lets the compiler accept converting a concrete class
                // to the type parameter T; the runtime cast then checks the instance against the
                // interface T was found to equal.
                return (T)(object)new LoadSourceFromProjectDecisionView(toolBase);
            }
            if (typeof(T) == typeof(ILoadSourceDecisionView))
            {
                return (T)(object)new LoadSourceDecisionView(toolBase);
            }
            if (typeof(T) == typeof(ISimpleRequestView))
            {
                return (T)(object)new SimpleRequestView(toolBase);
            }
            if (typeof(T) == typeof(IGroupedProjectFileSaveView))
            {
                return (T)(object)new GroupedProjectFileSaveView(toolBase);
            }
            if (typeof(T) == typeof(IGroupedProjectFilesSelectionView))
            {
                return (T)(object)new GroupedProjectFilesSelectionView(toolBase);
            }
            if (typeof(T) == typeof(ISignalSourceSelectionView))
            {
                return (T)(object)new SignalSourceSelectionView(toolBase);
            }
            if (typeof(T) == typeof(ISignalSourcePickOutView))
            {
                return (T)(object)new SignalSourcePickOutView(toolBase);
            }
            if (typeof(T) == typeof(IMathChannelConfigurationView))
            {
                return (T)(object)new MathChannelConfigurationView(toolBase);
            }
            if (typeof(T) == typeof(ILoadOscillogramRequestView))
            {
                return (T)(object)new LoadOscillogramRequestView(toolBase);
            }
            if (typeof(T) == typeof(IToolSettingsView))
            {
                return (T)(object)new ToolSettingsView(toolBase);
            }
            if (typeof(T) == typeof(IChannelListView))
            {
                return (T)(object)new ChannelListView(toolBase);
            }
            if (typeof(T) == typeof(IGraphView))
            {
                return (T)(object)new GraphView(toolBase);
            }
            if (typeof(T) == typeof(ISeparatedToolBarView))
            {
                return (T)(object)new SeparatedToolBarView(toolBase);
            }
            if (typeof(T) == typeof(IToolBarView))
            {
                return (T)(object)new ToolBarView(toolBase);
            }
            if (typeof(T) == typeof(IStatusView))
            {
                return (T)(object)new StatusView(toolBase);
            }
            if (typeof(T) == typeof(IOscilloscopeView))
            {
                return (T)(object)new OscilloscopeView(toolBase);
            }
            if (typeof(T) == typeof(ISettingsView))
            {
                return (T)(object)new SettingsView(toolBase);
            }
            if (typeof(T) == typeof(IOscillogramSelectionView))
            {
                return (T)(object)new OscillogramSelectionView(toolBase);
            }
            if (typeof(T) == typeof(IPrinterView))
            {
                // Created lazily on the first request and reused afterward, so the toolBase passed
                // on later calls is ignored for this view and all callers share one printer view
                // per factory.
                return (T)(_printerView ?? (_printerView = new PrinterView(toolBase)));
            }
            if (typeof(T) == typeof(IParameterUploadView))
            {
                // Each request creates a fresh safety validation and asks its view provider for
                // the view; if the factory, the validation or its provider is null, the
                // null-conditional chain yields null and the caller receives null.
                IParameterUploadView view = toolBase.FrameSafetyValidationFactory?.CreateSafetyValidation()?.ViewProvider?.CreateView<IParameterUploadView>(toolBase);

                // Casting null to T is allowed here because T equals the interface type, so an
                // unavailable provider yields null rather than an exception.
                return (T)view;
            }
            if (typeof(T) == typeof(ISelectFunctionTests))
            {
                ISelectFunctionTests view = toolBase.FrameSafetyValidationFactory?.CreateSafetyValidation()?.ViewProvider?.CreateView<ISelectFunctionTests>(toolBase);

                return (T)view;
            }
            if (typeof(T) == typeof(IOscilloscopeConfigurationView))
            {
                IOscilloscopeConfigurationView view = toolBase.FrameSafetyValidationFactory?.CreateSafetyValidation()?.ViewProvider?.CreateView<IOscilloscopeConfigurationView>(toolBase);
                
                return (T)view;
            }
            if (typeof(T) == typeof(ISafetyNotesWarningView))
            {
                ISafetyNotesWarningView view = toolBase.FrameSafetyValidationFactory?.CreateSafetyValidation()?.ViewProvider?.CreateView<ISafetyNotesWarningView>(toolBase);

                return (T)view;
            }
            if (typeof(T) == typeof(ISafetyNotesDangerView))
            {
                ISafetyNotesDangerView view = toolBase.FrameSafetyValidationFactory?.CreateSafetyValidation()?.ViewProvider?.CreateView<ISafetyNotesDangerView>(toolBase);

                return (T)view;
            }
            if (typeof(T) == typeof(ISafetyDeviceDataView))
            {
                ISafetyDeviceDataView view = toolBase.FrameSafetyValidationFactory?.CreateSafetyValidation()?.ViewProvider?.CreateView<ISafetyDeviceDataView>(toolBase);

                return (T)view;
            }
            if (typeof(T) == typeof(ISafetyPreparationView))
            {
                ISafetyPreparationView view = toolBase.FrameSafetyValidationFactory?.CreateSafetyValidation()?.ViewProvider?.CreateView<ISafetyPreparationView>(toolBase);

                return (T)view;
            }
            if (typeof(T) == typeof(ISafetyValidationWithoutOscilloscopeView))
            {
                ISafetyValidationWithoutOscilloscopeView view = toolBase.FrameSafetyValidationFactory?.CreateSafetyValidation()?.ViewProvider?.CreateView<ISafetyValidationWithoutOscilloscopeView>(toolBase);

                return (T)view;
            }
            if (typeof(T) == typeof(ISafetyValidationWithoutOscilloscopeViewForSDOut1PositiveTestView))
            {
                ISafetyValidationWithoutOscilloscopeViewForSDOut1PositiveTestView view = toolBase.FrameSafetyValidationFactory?.CreateSafetyValidation()?.ViewProvider?.CreateView<ISafetyValidationWithoutOscilloscopeViewForSDOut1PositiveTestView>(toolBase);

                return (T)view;
            }
            if (typeof(T) == typeof(IMotorActivationView))
            {
                IMotorActivationView view = toolBase.FrameSafetyValidationFactory?.CreateSafetyValidation()?.ViewProvider?.CreateView<IMotorActivationView>(toolBase);

                return (T)view;
            }
            // Unlisted view types reach this; since T is constrained only to IView, default is
            // null for interface and class types but a zeroed value if T were a struct
            // implementing IView.
            return default;
        }

        /// <summary>
        /// Uses the same exact-type dispatch as CreateView, limited to file open, file save and the
        /// generic view-container dialog; each call returns a new wrapper bound to the given tool.
        /// </summary>
        public T CreatePopupDialog<T>(IToolBase toolBase) where T : IPopupDialog
        {
            if (typeof(T) == typeof(IFileOpenPopupDialog))
            {
                return (T)(object)new FileOpenPopupDialogWrapper(toolBase);
            }
            if (typeof(T) == typeof(IFileSavePopupDialog))
            {
                return (T)(object)new FileSavePopupDialogWrapper(toolBase);
            }
            if (typeof(T) == typeof(IViewContainerPopupDialog))
            {
                return (T)(object)new PopupDialog(toolBase);
            }
            return default;
        }

        /// <summary>
        /// Only the extended container interface itself is recognised; any other type satisfying
        /// the constraint returns default.
        /// </summary>
        public T CreatePopupDialogExtended<T>(IToolBase toolBase) where T : IViewContainerPopupDialogExtended
        {
            if (typeof(T) == typeof(IViewContainerPopupDialogExtended))
            {
                return (T)(object)new PopupDialogExtended(toolBase);
            }
            return default;
        }

        /// <summary>
        /// Unlike the views, these helpers are constructed directly without type dispatch, and each
        /// call returns a new instance.
        /// </summary>
        public IAutoScaler CreateAutoScaler(IToolBase toolBase)
        {
            return new AutoScaler(toolBase);
        }

        /// <summary>
        /// The clipboard operator is the only product here that receives no tool.
        /// </summary>
        public IClipboardOperator CreateClipboardOperator()
        {
            return new ClipboardOperator();
        }

        public IOsciGraphManager CreateOsciGraphManager(IToolBase toolBase)
        {
            return new OsciGraphManager(toolBase);
        }

        /// <summary>
        /// Returns a new, independently controlled timer on every call; it stays disabled until
        /// Enabled is set or Start is called.
        /// </summary>
        public ITimer CreateTimer()
        {
            return new TimerWrapper();
        }
    }
}
