/*
 * Builds a trace packet through the component manager, installs host services by reflection and
 * initializes the trace call with visualization data, an object factory and an axis type lookup.
 * Each test then sends the call a call structure from CallParams through ElementCall. The
 * structure's configuration helper appends every axis it converts to _convertedAxes and
 * _convertedAxisTypes in conversion order. The plot the call draws on is _fplot, which every
 * element handed out by CallParams returns as m_fplot. Setups added to _factory or _additionalAxis
 * after CreateCall still take effect, because the assertions show they are consulted during
 * ElementCall.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using Moq;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.FPlot;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using Common = PELTELOR.ElreVia.VisuElementImplementationExtensions.Common;
using Elem = PELTELOR.ElreVia.VisualElem;
using VisuTrace = PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>The host's projects: a primary project, whose handle the calls hand the object manager utilities.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      /// <summary>
      /// Handle 1 matches the project handle that the trend tests give their meta objects and pass
      /// to GetAllObjects.
      /// </summary>
      public IProject PrimaryProject { get; } = Mock.Of<IProject>(p => p.Handle == 1);
      public IProject[] Projects => new[] { PrimaryProject };
      /// <summary>
      /// Any handle answers the primary project, so a lookup by handle never fails here.
      /// </summary>
      public IProject GetProjectByHandle(int nProjectHandle) => PrimaryProject;
      /// <summary>
      /// These accessors accept handlers and drop them, so no project switch event is ever raised.
      /// </summary>
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>
   /// The trace element's complex element call as the generated code calls it: the component manager creates it by the
   /// type guid the element's attribute names, and its initialize call (type 0) sets up the generated code's plot from the
   /// element's trace packet (663's, made for the test: a time axis, a common value axis, an additional value axis and two
   /// variables, the first drawn on the additional axis). The visualization is offline, so no packet goes to a device.
   /// </summary>
   public class TraceCallTests
   {
      private readonly Mock<IVisuFbFPlot3> _fplot = new Mock<IVisuFbFPlot3>();
      /// <summary>
      /// Filled by the helper callback in the order the call converts the axes; the assertions
      /// expect index 0 to be the time axis, 1 the common value axis and 2 the additional value
      /// axis.
      /// </summary>
      private readonly List<VisuTrace.IAxisSettings> _convertedAxes = new List<VisuTrace.IAxisSettings>();
      /// <summary>
      /// Parallel to _convertedAxes: the type argument of each conversion, which the lookup set up
      /// in CreateCall maps to 1 for horizontal and 2 for vertical.
      /// </summary>
      private readonly List<short> _convertedAxisTypes = new List<short>();
      /// <summary>
      /// The single entry of the array the factory returns for "VisuFbPlotAxis" with length 1,
      /// which is one slot for the packet's one additional axis.
      /// </summary>
      private readonly Mock<IPlotAxis> _additionalAxis = new Mock<IPlotAxis>();
      /// <summary>
      /// DefaultValue.Mock makes every factory method without a setup return a recursive Moq object
      /// instead of null.
      /// </summary>
      private readonly Mock<IGeneratedAssemblyObjectFactory> _factory = new Mock<IGeneratedAssemblyObjectFactory> { DefaultValue = DefaultValue.Mock };

      private IComplexElementCall CreateCall(Action<Elem.IAppearanceSettings> adjust = null)
      {
         // Host services are installed first, so the services the call looks up during creation
         // and initialization already exist.
         SetHostServices();
         var packet = (Elem.ITraceMgrPacket)ComponentManager.Singleton.CreateInstance(new Guid("{FEE3662D-4A4F-4476-A66F-BBAB4723D827}"));
         var appearance = (Elem.IAppearanceSettings)ComponentManager.Singleton.CreateInstance(new Guid("{4A4BF179-E738-4478-991D-E96EED876CF5}"));
         // Time axis 0 to 10000; it comes back from the conversion as min 0 and max 10000.
         appearance.TimeAxis = Axis(0, 10000, "Time");
         // Common value axis -50 to 150, which is the stored range that value mode overrides in
         // AnAxisInValueModeSpansZeroToItsRange.
         appearance.YAxisCommon = Axis(-50, 150, "Values");
         var diagram = (IDiagramSettings4)ComponentManager.Singleton.CreateInstance(new Guid("{AD62E4A1-2E50-4264-800D-096CB544B9D0}"));
         diagram.DrawBackground = EDiagramBackground.Filled;
         // The description "Speed" is the name the first variable's AttachedYAxis refers to.
         diagram.AdditionalYAxes = new[] { Axis(0, 3000, "Speed") };
         appearance.Diagram = diagram;
         // The adjustment runs after the defaults are set and before the appearance goes into the
         // packet, so it can override any of them.
         adjust?.Invoke(appearance);
         packet.Appearance = appearance;
         // The second variable names no axis, so the additional axis' AddVariable callback ends
         // with the first variable.
         packet.Variables = new[] { Variable("PLC_PRG.rSpeed", "Speed"), Variable("PLC_PRG.rTorque", null) };

         var element = new Mock<IVisualElem>();
         element.SetupGet(e => e.ElementName).Returns("Trace");
         // The call reaches the packet through the element's "Trace" member, whose value is a
         // container holding the packet built above.
         element.Setup(e => e.GetVisualElemMember("Trace"))
            .Returns(Mock.Of<IVisualElemMember>(m => m.Value == (object)Mock.Of<ITraceMgrPacketContainer>(c => c.Packet == packet)));
         var data = new Mock<IVisualizationData>();
         // Any IEC element maps to this one visual element, so the elements made by CallParams all
         // resolve to it.
         data.Setup(d => d.GetVisualElem(It.IsAny<IVisualElementIEC>())).Returns(element.Object);

         // Moq requires As before the object is first read (next line), so the axis object also
         // implements IAdditionalYAxis.
         _additionalAxis.As<IAdditionalYAxis>();
         _factory.Setup(f => f.CreateArray("VisuFbPlotAxis", 1, It.IsAny<IGlobalContext>())).Returns(new IPlotAxis[] { _additionalAxis.Object });
         // Added before _factory.Object is first read at the initialize parameters; the later As
         // calls in the tests reuse this interface.
         _factory.As<IGeneratedTraceAssemblyObjectFactory3>();

         // Members of the initialize parameters without a setup return recursive Moq objects.
         var initParams = new Mock<IComplexElementCallInitializeParameters> { DefaultValue = DefaultValue.Mock };
         initParams.SetupGet(p => p.VisualizationData).Returns(data.Object);
         initParams.SetupGet(p => p.AssemblyObjectFactory).Returns(_factory.Object);
         initParams.SetupGet(p => p.VisuMessageManager).Returns(Mock.Of<IVisuMessageManager>());
         var plotAxisTypes = new Mock<IEnumValueLookup>();
         // Horizontal maps to 1 and vertical to 2; with one time axis and two value axes the
         // recorded types are {1, 2, 2}.
         plotAxisTypes.Setup(l => l.GetEnumValue("EPlotAxisType", "Horiz")).Returns((short)1);
         plotAxisTypes.Setup(l => l.GetEnumValue("EPlotAxisType", "Vert")).Returns((short)2);
         initParams.SetupGet(p => p.EnumValueLookup).Returns(plotAxisTypes.Object);

         // The call is created by its type guid and must be initialized before any ElementCall.
         var call = (IComplexElementCall)ComponentManager.Singleton.CreateInstance(new Guid("{7032D4EB-E769-48E9-B25F-1738261CC016}"));
         ((IComplexElementCallInitialized)call).Initialize(initParams.Object);
         return call;
      }

      private static Elem.IAxisSettings Axis(double min, double max, string description)
      {
         // Each axis settings object is created through the component manager with its description
         // drawn.
         var axis = (Elem.IAxisSettings)ComponentManager.Singleton.CreateInstance(new Guid("{D04B0416-BB4A-4B04-BA29-A3EB4D359FF9}"));
         axis.MinVal = min;
         axis.MaxVal = max;
         axis.Description = description;
         axis.DrawDescription = true;
         return axis;
      }

      private static Elem.ITraceMgrVariable Variable(string name, string yAxis)
      {
         // The object is cast to ITraceMgrVariable4 because AttachedYAxis is set on that
         // interface.
         var variable = (Elem.ITraceMgrVariable4)ComponentManager.Singleton.CreateInstance(new Guid("{0EB41098-5220-4127-8787-FE04D49C366B}"));
         variable.VariableName = name;
         variable.AttachedYAxis = yAxis;
         return variable;
      }

      /// <summary>The generated code's trace element: its plot (m_fplot) and its call structure of the given call type,
      /// whose configuration helper records the axes it converts.</summary>
      private Mock<IVisuStructElementCallParamTrace9> CallParams(short callType, out IVisualElementIEC traceElement)
      {
         var element = new Mock<IVisualElementIEC>();
         // Added before element.Object is read, so the element also implements
         // IGenericGetterProvider and hands out _fplot for "m_fplot".
         element.As<IGenericGetterProvider>().Setup(g => g.GetValueGeneric("m_fplot")).Returns(_fplot.Object);
         traceElement = element.Object;
         var helper = new Mock<IVisuFbConfigurationHelper> { DefaultValue = DefaultValue.Mock };
         // The callback records each axis and type, then returns a fresh config; the plot
         // verifications accept any config.
         helper.Setup(h => h.ConvertAxisSettings(It.IsAny<VisuTrace.IAxisSettings>(), It.IsAny<short>(), It.IsAny<bool>(), It.IsAny<IGlobalContext>()))
            .Returns((VisuTrace.IAxisSettings axis, short type, bool onDemand, IGlobalContext gc) =>
            {
               _convertedAxes.Add(axis);
               _convertedAxisTypes.Add(type);
               return Mock.Of<IVisuStructPlotAxisConfig>();
            });
         var callParams = new Mock<IVisuStructElementCallParamTrace9>();
         // The call type selects what ElementCall does: 0 initializes the plot, and 4 answers a
         // variable name in the tests here.
         callParams.Setup(p => p.Get_icalltype()).Returns(callType);
         callParams.Setup(p => p.Get_itfvisufbconfigurationhelper()).Returns(helper.Object);
         return callParams;
      }

      /// <summary>The plot gets the converted time and common value axes, the additional value axis with the range of its
      /// settings (offline the range comes from the configuration), and the variable whose axis names it is attached to
      /// it; the call's variable name query (type 4) answers the configured name of the variable asked for.</summary>
      [Fact]
      public void InitializeSetsUpThePlotFromTheTracePacket()
      {
         IComplexElementCall call = CreateCall();
         Mock<IVisuStructElementCallParamTrace9> init = CallParams(0, out IVisualElementIEC traceElement);
         var interval = Mock.Of<IVisuStructInterval>();
         // Matches only if the call builds the interval from exactly 0 and 3000, which is the
         // additional axis range from its settings.
         _factory.As<IGeneratedTraceAssemblyObjectFactory3>().Setup(f => f.CreateIVisuStructInterval(0f, 3000f, It.IsAny<IGlobalContext>())).Returns(interval);
         VisuTrace.ITraceMgrVariable attached = null;
         // The callback keeps the last variable added to the additional axis.
         _additionalAxis.As<IAdditionalYAxis>().Setup(a => a.AddVariable(It.IsAny<VisuTrace.ITraceMgrVariable>(), It.IsAny<IGlobalContext>()))
            .Callback((VisuTrace.ITraceMgrVariable v, IGlobalContext gc) => attached = v);

         // The last argument is passed as null, so every verification below expects null as the
         // global context.
         Assert.True(call.ElementCall(traceElement, Mock.Of<IVisualisationIEC>(), init.Object, null));

         // Maxima in conversion order: time 10000, common 150, additional 3000.
         Assert.Equal(new[] { 10000f, 150f, 3000f }, _convertedAxes.ConvertAll(a => ((VisuTrace.IAxisSettings2)a).GetMaxVal(null)));
         Assert.Equal(new[] { 0f, -50f, 0f }, _convertedAxes.ConvertAll(a => ((VisuTrace.IAxisSettings2)a).GetMinVal(null)));
         Assert.Equal(new short[] { 1, 2, 2 }, _convertedAxisTypes);
         _fplot.Verify(f => f.SetCommonXAxisConfig(It.IsAny<IVisuStructPlotAxisConfig>(), null));
         _fplot.Verify(f => f.SetCommonYAxisConfig(It.IsAny<IVisuStructPlotAxisConfig>(), null));
         _fplot.Verify(f => f.AddYAxis(_additionalAxis.Object, null));
         // Offline, the additional axis gets its range from the interval created out of its
         // configured 0 and 3000.
         _additionalAxis.Verify(a => a.SetRange(interval, null));
         Assert.Equal("PLC_PRG.rSpeed", attached.GetVariableName(null));
         // The plot changes are bracketed by BeginUpdate and EndUpdate.
         _fplot.Verify(f => f.BeginUpdate(null));
         _fplot.Verify(f => f.EndUpdate(null));

         // The same initialized call is reused with a new structure of type 4.
         Mock<IVisuStructElementCallParamTrace9> nameQuery = CallParams(4, out traceElement);
         // Index 1 selects the second variable, rTorque.
         nameQuery.Setup(p => p.Get_dwvariableindex()).Returns(1);
         char[] name = null;
         nameQuery.Setup(p => p.Set_svalue(It.IsAny<char[]>())).Callback((char[] s) => name = s);
         Assert.True(call.ElementCall(traceElement, Mock.Of<IVisualisationIEC>(), nameQuery.Object, null));
         // TrimEnd('\0') drops any NUL padding the call leaves in the char array.
         Assert.Equal("PLC_PRG.rTorque", new string(name).TrimEnd('\0'));
      }

      /// <summary>A value axis in value mode spans 0 to its range, whatever minimum and maximum it stores.</summary>
      [Fact]
      public void AnAxisInValueModeSpansZeroToItsRange()
      {
         IComplexElementCall call = CreateCall(appearance =>
         {
            // In value mode with range 500, the stored -50 to 150 range is ignored and the axis
            // spans 0 to 500.
            appearance.YAxisCommon.Mode = EAxisScaleMode.Value;
            appearance.YAxisCommon.Range = 500;
         });

         Mock<IVisuStructElementCallParamTrace9> init = CallParams(0, out IVisualElementIEC traceElement);

         Assert.True(call.ElementCall(traceElement, Mock.Of<IVisualisationIEC>(), init.Object, null));

         // Index 1 is the common value axis in conversion order.
         var yAxisCommon = (VisuTrace.IAxisSettings2)_convertedAxes[1];
         Assert.Equal(0f, yAxisCommon.GetMinVal(null));
         Assert.Equal(500f, yAxisCommon.GetMaxVal(null));
      }

      /// <summary>The host services behind the call's service locator: the online manager, the object manager
      /// utilities (the element belongs to no device here), the engine and the parameter helper.</summary>
      internal static void SetHostServices(IOnlineManager onlineMgr = null, IObjectManagerUtilities3 objectMgrUtilities = null, Action<Type, object> setMore = null)
      {
         // The assembly of the Common type holds the dependency bag and the environment class.
         Assembly assembly = typeof(Common).Assembly;
         Type bagType = assembly.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.DependencyBag");
         // GetUninitializedObject creates the bag without running its constructor; provider
         // properties that are not set below stay at their default.
         object bag = FormatterServices.GetUninitializedObject(bagType);
         // Callers may pass their own online manager or object manager utilities, and null selects
         // these defaults.
         Shared(bagType, bag, "OnlineMgrProvider", onlineMgr ?? new Mock<IOnlineManager6> { DefaultValue = DefaultValue.Mock }.Object);
         Shared(bagType, bag, "ObjectMgrUtilitiesProvider", objectMgrUtilities ?? Mock.Of<IObjectManagerUtilities3>());
         Shared(bagType, bag, "EngineProvider", new Mock<IEngine> { DefaultValue = DefaultValue.Mock }.Object);
         Shared(bagType, bag, "ParamHelperProvider", Mock.Of<IParamHelper>());
         // Lets callers set further providers on the same bag, as the trend tests do.
         setMore?.Invoke(bagType, bag);

         // The environment's static s_bag field is replaced by a Lazy built from a compiled Func
         // that returns this bag. Each call overwrites the process-wide field, so each CreateCall
         // installs its own services.
         Type lazyType = typeof(Lazy<>).MakeGenericType(bagType);
         Delegate factory = Expression.Lambda(typeof(Func<>).MakeGenericType(bagType), Expression.Constant(bag, bagType)).Compile();
         assembly.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.APEnvironment")
            .GetField("s_bag", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Activator.CreateInstance(lazyType, factory));
      }

      internal static void Shared<T>(Type bagType, object bag, string property, T value) where T : class
      {
         // A shared provider answers the given value through Value.
         var provider = new Mock<ISharedSingleInstanceProvider<T>>();
         provider.SetupGet(p => p.Value).Returns(value);
         // GetSetMethod(true) also finds a non-public setter.
         bagType.GetProperty(property).GetSetMethod(true).Invoke(bag, new object[] { provider.Object });
      }

      internal static void Single<T>(Type bagType, object bag, string property, T value) where T : class
      {
         // A single-instance provider answers the given value from Create.
         var provider = new Mock<ISingleInstanceProvider<T>>();
         provider.Setup(p => p.Create()).Returns(value);
         bagType.GetProperty(property).GetSetMethod(true).Invoke(bag, new object[] { provider.Object });
      }
   

      /// <summary>A diagram drawn white or written, in a visualization without a style, gets its background colour: the
      /// style's default ("FALSE") suppresses nothing.</summary>
      [Fact]
      public void AWhiteOrWrittenDiagramWithoutAStyleKeepsItsBackground()
      {
         // Only the diagram background is changed from the defaults in CreateCall.
         IComplexElementCall call = CreateCall(appearance => ((IDiagramSettings4)appearance.Diagram).DrawBackground = EDiagramBackground.WhiteOrWritten);
         Mock<IVisuStructElementCallParamTrace9> init = CallParams(0, out IVisualElementIEC traceElement);

         Assert.True(call.ElementCall(traceElement, Mock.Of<IVisualisationIEC>(), init.Object, null));

         // The third argument true is checked; the two long arguments may be anything.
         _factory.As<IGeneratedTraceAssemblyObjectFactory3>()
            .Verify(f => f.CreateIVisuStructPlotDiagramConfig(It.IsAny<long>(), It.IsAny<long>(), true, null));
      }
   }
}
