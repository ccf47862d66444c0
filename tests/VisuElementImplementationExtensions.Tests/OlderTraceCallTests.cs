/*
 * Builds the older trace call against a mix of doubles and real components, then drives it the way
 * generated code does: Initialize once, then ElementCall with a call value. CreateCall wires
 * several pieces into the host services: a trace holding one record with two variables, an object
 * manager double that finds it, a language model that types every variable as REAL, the real trace
 * delegate and plot library, and an online manager that records each registered path.
 * GlobalContext supplies the numbers the call compares its input against. xUnit creates a new
 * instance for each test, so _plotLib and _registered start empty in both tests.
 */
using System;
using System.Collections.Generic;
using Moq;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>
   /// The older trace element's complex element call (Obsolete/TraceComplexElementCall) as the generated code calls it:
   /// the component manager creates it by the type guid the element's attribute names; its init call finds the trace
   /// object the element names (654's, made for the test with two variables), builds the IEC plot library's axis system
   /// and one graph per visible variable from the record's plot library settings, and registers the trace buffer's
   /// variables online; the query call answers a variable's name.
   /// </summary>
   public class OlderTraceCallTests
   {
      /// <summary>
      /// Any two distinct values serve here. The global context reports them as the init and update
      /// values, and the tests pass the same numbers to ElementCall.
      /// </summary>
      private const long InitFlags = 1, UpdateFlags = 2;
      /// <summary>
      /// The plot library the trace element hands out as "m_plotLib". The tests check the axes, the
      /// graphs and the initialized flag on it.
      /// </summary>
      private readonly Mock<IVisu_FbPlotLib2> _plotLib = new Mock<IVisu_FbPlotLib2>();
      /// <summary>
      /// Collects every path passed to RegisterVariable by the online manager double set up in
      /// CreateCall.
      /// </summary>
      private readonly List<string> _registered = new List<string>();

      private IComplexElementCall CreateCall()
      {
         // The trace object of this version (654's) holds one record; its record and variables are 654's.
         var record = new _3S.ElreVia.TraceObject.TraceRecord("Trace");
         // With no further settings, both variables count as visible, as the expected count of two
         // graphs shows.
         foreach (string stName in new[] { "PLC_PRG.rSpeed", "PLC_PRG.rTorque" })
         {
            ITraceVariable variable = new TraceVariable();
            variable.stVariableName = stName;
            record.VariableList.Add(variable);
         }
         // This guid links the element's "Trace" member to the object manager's lookups below.
         Guid gdTrace = Guid.NewGuid();
         var trace = new Mock<ITraceObject6>();
         trace.SetupGet(t => t.Record).Returns(record);
         var metaTrace = Mock.Of<IMetaObject>(m => m.Name == "SpeedTrace" && m.ObjectGuid == gdTrace && m.Object == trace.Object);
         // The meta object and the trace point at each other, so the call can reach either one
         // from the other. The registered path checked in the first test begins with this name.
         trace.SetupGet(t => t.MetaObject).Returns(metaTrace);
         var objectMgr = new Mock<IObjectManager>();
         // Both setups accept any project handle; only the trace's guid matters.
         objectMgr.Setup(o => o.ExistsObject(It.IsAny<int>(), gdTrace)).Returns(true);
         objectMgr.Setup(o => o.GetObjectToRead(It.IsAny<int>(), gdTrace)).Returns(metaTrace);

         // DefaultValue.Mock makes WatchExpression and its Type automatic mocks, so the next line
         // can give the type the text "REAL". That text ends the registered cast as "OF REAL".
         var varRef = new Mock<IVarRef> { DefaultValue = DefaultValue.Mock };
         Mock.Get(varRef.Object.WatchExpression.Type).Setup(t => t.ToString()).Returns("REAL");
         var languageModel = new Mock<ILanguageModelManager22>();
         // GetVarReference is set up on the ILanguageModelManager30 view of a mock registered as
         // ILanguageModelManager22. Only a caller that sees it as the newer interface gets this
         // reference.
         languageModel.As<ILanguageModelManager30>().Setup(l => l.GetVarReference(It.IsAny<Guid>(), It.IsAny<string>())).Returns(varRef.Object);
         // The setMore callback adds this test's providers to the bag that SetHostServices builds.
         TraceCallTests.SetHostServices(setMore: (bagType, bag) =>
         {
            TraceCallTests.Shared(bagType, bag, "ObjectMgrProvider", objectMgr.Object);
            TraceCallTests.Shared(bagType, bag, "LanguageModelMgrProvider", languageModel.Object);
            TraceCallTests.Shared(bagType, bag, "CompilerVersionMgrProvider", Mock.Of<ICompilerVersionManager6>(m => m.CompilerVersionGreaterEq(3, 4, 1, 0) == true));
            // The delegate and the plot library below are real components created by their type
            // guids, not doubles.
            TraceCallTests.Single(bagType, bag, "TraceComplexElementCallDelegateProvider",
               (ITraceComplexElementCallDelegate)ComponentManager.Singleton.CreateInstance(new Guid("{33A9F00F-4C4B-40f8-A4D1-8F3BEBD53D88}")));
            TraceCallTests.Single(bagType, bag, "PlotlibProvider",
               (IPlotLib)ComponentManager.Singleton.CreateInstance(new Guid("{E18B8A7C-A226-4818-8776-C974A197E1D0}")));
         });

         var element = new Mock<IVisualElem>();
         // The element's "Trace" member names the trace by guid; the name carried next to it is
         // "App.Trace".
         element.Setup(e => e.GetVisualElemMember("Trace"))
            .Returns(Mock.Of<IVisualElemMember>(m => m.Value == (object)Mock.Of<INameGuidObject>(n => n.Guid == gdTrace && n.Name == "App.Trace")));
         var data = new Mock<IVisualizationData>();
         // Every IEC element maps to this one element.
         data.Setup(d => d.GetVisualElem(It.IsAny<IVisualElementIEC>())).Returns(element.Object);
         // As<> has to come before the first access of factory.Object, otherwise Moq throws. The
         // extra interfaces let casts to the visu and trace factories succeed.
         var factory = new Mock<IGeneratedAssemblyObjectFactory> { DefaultValue = DefaultValue.Mock };
         factory.As<IVisuGeneratedAssemblyObjectFactory>();
         factory.As<IGeneratedTraceAssemblyObjectFactory2>();
         var visuOnlineManager = new Mock<IVisuOnlineManagerInitialized> { DefaultValue = DefaultValue.Mock };
         // Each registration is recorded and answered with a fresh variable double.
         visuOnlineManager.As<IVisuOnlineManager>()
            .Setup(m => m.RegisterVariable(It.IsAny<IVisualElementIEC>(), It.IsAny<string>(), It.IsAny<IGlobalContext>()))
            .Callback((IVisualElementIEC e, string stName, IGlobalContext gc) => _registered.Add(stName))
            .Returns(Mock.Of<IVisuOnlineVariable>());

         var initParams = new Mock<IComplexElementCallInitializeParameters> { DefaultValue = DefaultValue.Mock };
         initParams.SetupGet(p => p.VisualizationData).Returns(data.Object);
         initParams.SetupGet(p => p.AssemblyObjectFactory).Returns(factory.Object);
         initParams.SetupGet(p => p.VisuMessageManager).Returns(Mock.Of<IVisuMessageManager>());
         var alignments = new Mock<IEnumValueLookup>();
         // Every enum lookup answers 0, whatever type and name are asked for.
         alignments.Setup(l => l.GetEnumValue(It.IsAny<string>(), It.IsAny<string>())).Returns((short)0);
         initParams.SetupGet(p => p.EnumValueLookup).Returns(alignments.Object);
         initParams.SetupGet(p => p.VisuOnlineManager).Returns(visuOnlineManager.Object);

         // Initialize has to run before any ElementCall, since it hands the call all of its
         // services.
         var call = (IComplexElementCall)ComponentManager.Singleton.CreateInstance(new Guid("{F5266E15-2EF3-4160-8E97-3CB0DBE3AAB8}"));
         ((IComplexElementCallInitialized)call).Initialize(initParams.Object);
         return call;
      }

      /// <summary>
      /// Builds a context that answers the init value 1 and the update value 2, and gives 5 as the
      /// call type for a variable-name query.
      /// </summary>
      private static IGlobalContext GlobalContext()
      {
         var globalContext = new Mock<IGlobalContext>();
         globalContext.As<IVisuGlobalContextAccess>().Setup(g => g.GetVisuComplexInitValue()).Returns(InitFlags);
         globalContext.As<IVisuGlobalContextAccess>().Setup(g => g.GetVisuComplexUpdateValue()).Returns(UpdateFlags);
         globalContext.As<IVisuGlobalContextTraceAccess>().Setup(g => g.GetElementCallGetVariableNameValue()).Returns(5);
         return globalContext.Object;
      }

      /// <summary>The init call gives the plot library one axis system and a graph for each of the two visible
      /// variables, tells the element the number of variables and registers each variable's trace buffer with its type;
      /// the query call of the call type the context names answers the second variable's name.</summary>
      [Fact]
      public void InitBuildsThePlotFromTheTraceRecordAndTheQueryAnswersAVariablesName()
      {
         IComplexElementCall call = CreateCall();
         var traceElement = new Mock<IVisualElementIEC>();
         // The call fetches the plot library through the element's generic getter.
         traceElement.As<IGenericGetterProvider>().Setup(g => g.GetValueGeneric("m_plotLib")).Returns(_plotLib.Object);
         // The setter view lets the test verify the count written to "m_nTraceVarInfos".
         var setter = traceElement.As<IGenericSetterProvider>();
         IGlobalContext globalContext = GlobalContext();

         Assert.True(call.ElementCall(traceElement.Object, Mock.Of<IVisualisationIEC>(), InitFlags, globalContext));

         _plotLib.Verify(p => p.AddAxis(It.IsAny<IVisu_FbAxisSystem>(), globalContext), Times.Once());
         _plotLib.Verify(p => p.AddGraph(It.IsAny<IVisu_FbAxisSystem>(), It.IsAny<IVisu_FbGraphTypeConfig>(), It.IsAny<IVisu_FbLineGraph>(), globalContext), Times.Exactly(2));
         _plotLib.Verify(p => p.__setInitialized(true, globalContext));
         setter.Verify(s => s.SetValueGeneric("m_nTraceVarInfos", 2));
         // Only the prefix and the suffix are checked, so the array bound between them can be any
         // value.
         Assert.Contains(_registered, s => s.StartsWith("__CAST(SpeedTrace_Trace_Visu.TraceManager.m_pArrTraceVar_1, POINTER TO ARRAY[0..") && s.EndsWith("] OF REAL)^"));

         var query = new Mock<IGenericGetterProvider>();
         // Call type 5 matches the value the global context gives for a variable-name query.
         query.Setup(q => q.GetValueGeneric("iCallType")).Returns((short)5);
         // The index is zero based: 1 selects the second variable, PLC_PRG.rTorque.
         query.Setup(q => q.GetValueGeneric("dwVariableIndex")).Returns(1);
         var answer = query.As<IGenericSetterProvider>();
         Assert.True(call.ElementCall(traceElement.Object, Mock.Of<IVisualisationIEC>(), query.Object, globalContext));
         // The answer is written back into the query object's "sValue".
         answer.Verify(a => a.SetValueGeneric("sValue", "PLC_PRG.rTorque"));
      }
   

      /// <summary>When the element's trace holds no record named after its draw space, the init call reports that and
      /// builds no plot, and the update calls after it leave the plot alone.</summary>
      [Fact]
      public void AnOlderTraceWithoutItsRecordBuildsNoPlot()
      {
         Guid gdTrace = Guid.NewGuid();
         // An older trace whose record list is empty, so no record can match the name the element
         // uses.
         var trace = new Mock<ITraceObject5>();
         trace.SetupGet(t => t.RecordList).Returns(Mock.Of<ITraceRecordList>(l => l.Count == 0));
         var metaTrace = Mock.Of<IMetaObject>(m => m.Name == "SpeedTrace" && m.ObjectGuid == gdTrace && m.Object == trace.Object);
         trace.SetupGet(t => t.MetaObject).Returns(metaTrace);
         var objectMgr = new Mock<IObjectManager>();
         objectMgr.Setup(o => o.ExistsObject(It.IsAny<int>(), gdTrace)).Returns(true);
         objectMgr.Setup(o => o.GetObjectToRead(It.IsAny<int>(), gdTrace)).Returns(metaTrace);
         TraceCallTests.SetHostServices(setMore: (bagType, bag) =>
         {
            TraceCallTests.Shared(bagType, bag, "ObjectMgrProvider", objectMgr.Object);
            TraceCallTests.Single(bagType, bag, "TraceComplexElementCallDelegateProvider",
               (ITraceComplexElementCallDelegate)ComponentManager.Singleton.CreateInstance(new Guid("{33A9F00F-4C4B-40f8-A4D1-8F3BEBD53D88}")));
         });
         var element = new Mock<IVisualElem>();
         element.Setup(e => e.GetVisualElemMember("Trace"))
            .Returns(Mock.Of<IVisualElemMember>(m => m.Value == (object)Mock.Of<INameGuidObject>(n => n.Guid == gdTrace && n.Name == "App.Missing")));
         var messages = new Mock<IVisuMessageManager>();
         var initParams = new Mock<IComplexElementCallInitializeParameters> { DefaultValue = DefaultValue.Mock };
         initParams.SetupGet(p => p.VisualizationData).Returns(Mock.Of<IVisualizationData>(d => d.GetVisualElem(It.IsAny<IVisualElementIEC>()) == element.Object));
         initParams.SetupGet(p => p.VisuMessageManager).Returns(messages.Object);
         var call = (IComplexElementCall)ComponentManager.Singleton.CreateInstance(new Guid("{F5266E15-2EF3-4160-8E97-3CB0DBE3AAB8}"));
         ((IComplexElementCallInitialized)call).Initialize(initParams.Object);
         var traceElement = new Mock<IVisualElementIEC>();
         // The plot library stays reachable, so the Never check at the end would see any
         // initialization.
         traceElement.As<IGenericGetterProvider>().Setup(g => g.GetValueGeneric("m_plotLib")).Returns(_plotLib.Object);
         IGlobalContext globalContext = GlobalContext();

         Assert.True(call.ElementCall(traceElement.Object, Mock.Of<IVisualisationIEC>(), InitFlags, globalContext));
         // An update call after a failed init must leave the plot untouched.
         call.ElementCall(traceElement.Object, Mock.Of<IVisualisationIEC>(), UpdateFlags, globalContext);

         // The error may be reported with any long value.
         messages.Verify(m => m.AddError(StringsVisuElementImplementationExtensions.TraceUnknownDrawspaceName_Error, It.IsAny<long>()));
         _plotLib.Verify(p => p.__setInitialized(true, It.IsAny<IGlobalContext>()), Times.Never());
      }
   }
}
