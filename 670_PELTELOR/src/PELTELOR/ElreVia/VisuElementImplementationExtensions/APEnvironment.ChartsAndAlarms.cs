/*
 * Hands out trace, XY chart, trend recording, plot and alarm manager helpers through providers
 * held in the dependency bag. Each factory method reads its provider from s_bag.Value and calls
 * Create. The XY chart configurator instead comes from a shared provider's Value. The
 * DependencyBag half declares these providers as properties marked for injection with private
 * setters, so nothing in this code assigns them.
 */
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions;
using PELTELOR.ElreVia.VisuInterfaceExtensions.AlarmTable;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.VisuInterfaceExtensions.XYChart;
using PELTELOR.ElreVia.RuntimeStorage;
using System;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions
{
    // The members of APEnvironment and its DependencyBag that the trace, trend, XY chart and alarm table calls use,
    // moved here unchanged (the trend recording contract named by its namespace, 657's RuntimeStorage).
    static partial class APEnvironment
    {
        public static IPlotLib CreatePlotlib()
        {
            // Create runs on every call and nothing is cached here, so what a caller receives is
            // whatever the provider's Create returns each time.
            return s_bag.Value.PlotlibProvider.Create();
        }

        public static IAlarmManagerServiceClient2 CreateAlarmMgrServiceClient()
        {
            return s_bag.Value.AlarmMgrServiceClientProvider.Create();
        }

        public static ITraceComplexElementCallDelegate CreateTraceComplexElementCallDelegate()
        {
            return s_bag.Value.TraceComplexElementCallDelegateProvider.Create();
        }

        /// <summary>
        /// Its provider is the only one in the bag marked Optional, so an implementation may not be
        /// present.
        /// </summary>
        public static ITrendRecordingObject2 TryCreateTrendRecordingObject()
        {
            return s_bag.Value.TrendRecordingObjectProvider.Create();
        }

        public static IXYChartElementInitialization CreateXYChartElementInitialization()
        {
            return s_bag.Value.XYChartElementInitializationProvider.Create();
        }

        /// <summary>
        /// A property rather than a factory: it reads the provider's Value instead of calling
        /// Create, so every caller gets what the shared provider holds.
        /// </summary>
        public static IXYChartConfigurator2 XYChartConfigurator
        {
            get
            {
                return s_bag.Value.XYChartConfiguratorProvider.Value;
            }
        }
    }

    partial class DependencyBag
    {
        /// <summary>
        /// The attribute marks the property for injection; with a private setter, the value has to
        /// come through that injection and not from callers.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPlotLib> PlotlibProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IAlarmManagerServiceClient2> AlarmMgrServiceClientProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITraceComplexElementCallDelegate> TraceComplexElementCallDelegateProvider { get; private set; }

        /// <summary>
        /// Optional = true sets this provider apart from the others here;
        /// TryCreateTrendRecordingObject is the member that reads it.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<ITrendRecordingObject2> TrendRecordingObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IXYChartElementInitialization> XYChartElementInitializationProvider { get; private set; }

        /// <summary>
        /// Shared = true goes with the ISharedSingleInstanceProvider type, whose Value the
        /// XYChartConfigurator property returns.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IXYChartConfigurator2> XYChartConfiguratorProvider { get; private set; }
    }
}
