using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using Moq;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.XYChart;
using Common = PELTELOR.ElreVia.VisuElementImplementationExtensions.Common;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>
   /// The XY chart's complex element call as the generated code calls it: the component manager creates it by the type
   /// guid the element's attribute names, and its initialize call fills the chart's structures from the element's property
   /// packet (663's, made for the test with two curves on two axes) and hands the generated code the data provider with
   /// one curve structure per curve. The XY chart element initialization (666's, out for now) converting the enumerations'
   /// editor values is a double that keeps them.
   /// </summary>
   public class XYChartCallTests
   {
      private readonly List<Mock<IXYChartVisuStructCurve>> _curveStructs = new List<Mock<IXYChartVisuStructCurve>>();

      private IComplexElementCall CreateInitializedCall()
      {
         SetHostServices();
         var packet = (IXYChartPropertiesPacket2)ComponentManager.Singleton.CreateInstance(new Guid("{FC9792CD-1F09-4064-921E-9BB0CEFF497F}"));
         packet.InsertAxis(0, new XYChartPropertiesAxis { AxisName = "Speed axis" });
         packet.InsertAxis(1, new XYChartPropertiesAxis { AxisName = "Torque axis" });
         packet.InsertCurve(0, new XYChartPropertiesCurve { CurveName = "Speed", AxisToUse = "Speed axis" });
         packet.InsertCurve(1, new XYChartPropertiesCurve { CurveName = "Torque", AxisToUse = "Torque axis" });

         var chart = new Mock<IVisualElem>();
         chart.Setup(e => e.GetVisualElemMember("XYChart"))
            .Returns(Mock.Of<IVisualElemMember>(m => m.Value == (object)Mock.Of<IXYChartPropertiesPacketContainer>(c => c.Packet == packet)));
         var data = new Mock<IVisualizationData>();
         data.Setup(d => d.GetVisualElem(It.IsAny<IVisualElementIEC>())).Returns(chart.Object);

         var factory = new Mock<IGeneratedAssemblyObjectFactory> { DefaultValue = DefaultValue.Mock };
         factory.As<IVisuGeneratedAssemblyObjectFactory>();
         factory.As<IGeneratedXYChartAssemblyObjectFactory>().Setup(f => f.CreateIXYChartVisuStructCurve(It.IsAny<IGlobalContext>()))
            .Returns(() =>
            {
               var curve = new Mock<IXYChartVisuStructCurve>();
               _curveStructs.Add(curve);
               return curve.Object;
            });

         var initParams = new Mock<IComplexElementCallInitializeParameters>();
         initParams.SetupGet(p => p.VisualizationData).Returns(data.Object);
         initParams.SetupGet(p => p.AssemblyObjectFactory).Returns(factory.Object);
         initParams.SetupGet(p => p.VisuMessageManager).Returns(Mock.Of<IVisuMessageManager>());

         var call = (IComplexElementCall)ComponentManager.Singleton.CreateInstance(new Guid("{1D4B369F-80FE-4363-990F-3B81E7E5E620}"));
         ((IComplexElementCallInitialized)call).Initialize(initParams.Object);
         return call;
      }

      private static Mock<IXYChartStructElementCallParam> CallParams(EXYElementCalltype callType)
      {
         var callParams = new Mock<IXYChartStructElementCallParam>();
         short iError = 0;
         callParams.Setup(p => p.Get_icalltype()).Returns((short)callType);
         callParams.Setup(p => p.Set_ierror(It.IsAny<short>())).Callback((short i) => iError = i);
         callParams.Setup(p => p.Get_ierror()).Returns(() => iError);
         return callParams;
      }

      /// <summary>Each curve of the packet gets its structure with its name and axis, in the packet's order, and the
      /// data provider handed to the generated code holds them with one data curve each.</summary>
      [Fact]
      public void InitializeHandsTheDataProviderWithTheChartsCurves()
      {
         IComplexElementCall call = CreateInitializedCall();
         Mock<IXYChartStructElementCallParam> callParams = CallParams(EXYElementCalltype.ExyEcInitialize);
         IXYChartDataProvider provider = null;
         callParams.Setup(p => p.Set_itfdataprovider(It.IsAny<IXYChartDataProvider>())).Callback((IXYChartDataProvider dp) => provider = dp);

         Assert.True(call.ElementCall(Mock.Of<IVisualElementIEC>(), Mock.Of<IVisualisationIEC>(), callParams.Object, Mock.Of<IGlobalContext>()));

         Assert.NotNull(provider);
         Assert.Equal(2, provider.GetNumberOfCurves(null));
         Assert.Equal(2, provider.GetNumberOfAxes(null));
         Assert.Same(_curveStructs[0].Object, provider.GetPntCurve(0, null));
         Assert.Same(_curveStructs[1].Object, provider.GetPntCurve(1, null));
         _curveStructs[0].Verify(c => c.Set_wscvname("Speed"));
         _curveStructs[0].Verify(c => c.Set_wsaxattach("Speed axis"));
         _curveStructs[1].Verify(c => c.Set_wscvname("Torque"));
         _curveStructs[1].Verify(c => c.Set_wsaxattach("Torque axis"));
         Assert.NotNull(provider.GetDataProviderCurve(1, null));
         callParams.Verify(p => p.Set_itfstringapproxmeasurer(It.IsAny<IXYChartStringApproxMeasure>()));
      }

      /// <summary>A call type the chart does not know is answered with the invalid parameter error and false.</summary>
      [Fact]
      public void AnUnknownCallTypeIsAnsweredWithTheInvalidParameterError()
      {
         IComplexElementCall call = CreateInitializedCall();
         Mock<IXYChartStructElementCallParam> callParams = CallParams((EXYElementCalltype)7);

         Assert.False(call.ElementCall(Mock.Of<IVisualElementIEC>(), Mock.Of<IVisualisationIEC>(), callParams.Object, Mock.Of<IGlobalContext>()));
         Assert.Equal((short)EXYElementCallErrors.ExyEcErrorInvalidParameter, callParams.Object.Get_ierror());
      }

      /// <summary>The host services behind the call's service locator: the XY chart element initialization (a double
      /// that keeps editor values) and the configuration's constant lookup.</summary>
      private static void SetHostServices()
      {
         Assembly assembly = typeof(Common).Assembly;
         Type bagType = assembly.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.DependencyBag");
         object bag = FormatterServices.GetUninitializedObject(bagType);
         var initialization = new Mock<IXYChartElementInitialization>();
         initialization.Setup(i => i.GetEnumValueRT(It.IsAny<EXYEnumForConversion>(), It.IsAny<int>())).Returns((EXYEnumForConversion e, int i) => i);
         initialization.Setup(i => i.GetNumAxisOption()).Returns(8);
         var initializationProvider = new Mock<ISingleInstanceProvider<IXYChartElementInitialization>>();
         initializationProvider.Setup(p => p.Create()).Returns(initialization.Object);
         bagType.GetProperty("XYChartElementInitializationProvider").GetSetMethod(true).Invoke(bag, new object[] { initializationProvider.Object });
         var configurator = new Mock<ISharedSingleInstanceProvider<IXYChartConfigurator2>>();
         configurator.SetupGet(p => p.Value).Returns(Mock.Of<IXYChartConfigurator2>());
         bagType.GetProperty("XYChartConfiguratorProvider").GetSetMethod(true).Invoke(bag, new object[] { configurator.Object });

         Type lazyType = typeof(Lazy<>).MakeGenericType(bagType);
         Delegate factory = Expression.Lambda(typeof(Func<>).MakeGenericType(bagType), Expression.Constant(bag, bagType)).Compile();
         assembly.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.APEnvironment")
            .GetField("s_bag", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Activator.CreateInstance(lazyType, factory));
      }
   }
}
