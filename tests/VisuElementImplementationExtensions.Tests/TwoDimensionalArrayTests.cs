/*
 * Drives the analyzer through its complex element call the way screen code does. SetHostServices
 * puts a prepared dependency bag into the environment's static lazy field. CreateInitializedCall
 * builds the element, its array description and an online manager that records each path it
 * registers. Each test then issues ElementCall with a call structure whose call type picks
 * initialize, monitor, read or write. Tests inspect the shared _registered and _messages
 * afterwards; xUnit builds a new instance per test, so these start empty each time.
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
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions;
using Common = PELTELOR.ElreVia.VisuElementImplementationExtensions.Common;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>
   /// The two-dimensional array analyzer (VisuFb_AnalyzeTwoDimensionalArray) as the generated visualization uses it: the
   /// component manager creates its complex element call by the type guid the element's attribute names, the type node
   /// collector initializes it with the element's array path, and the screen code calls it with its call structure.
   /// The host services behind its service locator are doubles (the table delegate is 663's, out for now; the stand-in
   /// has no language model utilities); the token replacer is the host's.
   /// </summary>
   public class TwoDimensionalArrayTests
   {
      /// <summary>
      /// Values of the call structure's m_icalltype; the analyzer picks its action by them.
      /// </summary>
      private const short MonitorSubrange = 3, GetValueAsString = 4, SetValueAsReal = 7, Initialize = 1;

      /// <summary>
      /// Every variable the analyzer registered, keyed by the exact path it asked for; registering
      /// the same path again replaces the earlier entry.
      /// </summary>
      private readonly Dictionary<string, Mock<IVisuOnlineVariable>> _registered = new Dictionary<string, Mock<IVisuOnlineVariable>>();
      private readonly Mock<IVisuMessageManager> _messages = new Mock<IVisuMessageManager>();
      /// <summary>
      /// The table delegate reads this field on each query. It starts equal to the description's
      /// DataArrayType, so no mismatch is reported unless a test changes it before the analyzer
      /// asks.
      /// </summary>
      private string _currentDeclaration = "ARRAY[0..9, 1..3] OF INT";

      private IComplexElementCall CreateInitializedCall()
      {
         // Runs first so the bag is in place before the created call or its initialization looks
         // up any service.
         SetHostServices();
         var call = (IComplexElementCall)ComponentManager.Singleton.CreateInstance(new Guid("{90EF91D8-7289-49DC-9BB5-762BFDEE41CF}"));

         // The array: rows 0..9, columns 1..3 (INT, BOOL, STRING), each column's cell named with the row token INDEX.
         var description = new Mock<IArrayVariableDescription>();
         // These bounds match ARRAY[0..9, 1..3]. The first test expects lower X bound 1, upper X
         // bound 3 (1 + 3 - 1) and upper Y bound 9 (0 + 10 - 1).
         description.SetupGet(d => d.FirstColumnIndex).Returns(1);
         description.SetupGet(d => d.ColumnCount).Returns(3);
         description.SetupGet(d => d.FirstRowIndex).Returns(0);
         description.SetupGet(d => d.RowCount).Returns(10);
         // Column order is 1 INT, 2 BOOL, 3 STRING, so a read of column 3 reports T_STRING and a
         // real written to column 2 is refused.
         description.SetupGet(d => d.ColumnTypes).Returns(new[] { TypeClass.T_INT, TypeClass.T_BOOL, TypeClass.T_STRING });
         description.SetupGet(d => d.ColumnNames).Returns(new[] { "PLC_PRG.aData[INDEX].iValue", "PLC_PRG.aData[INDEX].xFlag", "PLC_PRG.aData[INDEX].sName" });
         description.SetupGet(d => d.DataArrayType).Returns("ARRAY[0..9, 1..3] OF INT");

         var element = new Mock<IVisualElem>();
         // Both member names start with "DataArray", the member name passed to Initialize below.
         element.Setup(e => e.GetVisualElemMember("DataArray")).Returns(Mock.Of<IVisualElemMember>(m => m.Value == (object)"PLC_PRG.aData"));
         element.Setup(e => e.GetVisualElemMember("DataArray.m_DataArrayType")).Returns(Mock.Of<IVisualElemMember>(m => m.Value == (object)description.Object));
         element.SetupGet(e => e.InstanceName).Returns("Analyzer");

         var data = new Mock<IVisualizationData>();
         // Every IEC element maps to this one element.
         data.Setup(d => d.GetVisualElem(It.IsAny<IVisualElementIEC>())).Returns(element.Object);

         var onlineManager = new Mock<IVisuOnlineManagerInitialized>();
         // Registration is set up on the IVisuOnlineManager side of the same mock via As. Each
         // variable reads as "value of " plus its path, so a read shows which cell was used, e.g.
         // "value of PLC_PRG.aData[2].sName".
         onlineManager.As<IVisuOnlineManager>()
            .Setup(m => m.RegisterVariable(It.IsAny<IVisualElementIEC>(), It.IsAny<string>(), It.IsAny<IGlobalContext>()))
            .Returns((IVisualElementIEC owner, string stPath, IGlobalContext context) =>
            {
               var variable = new Mock<IVisuOnlineVariable>();
               variable.Setup(v => v.IsGood(It.IsAny<IGlobalContext>())).Returns(true);
               variable.Setup(v => v.Resume(It.IsAny<IGlobalContext>())).Returns(true);
               variable.Setup(v => v.GetValueAsString(It.IsAny<IGlobalContext>())).Returns("value of " + stPath);
               _registered[stPath] = variable;
               return variable.Object;
            });

         var initParams = new Mock<IComplexElementCallInitializeParameters>();
         initParams.SetupGet(p => p.VisualizationData).Returns(data.Object);
         initParams.SetupGet(p => p.VisuOnlineManager).Returns(onlineManager.Object);
         initParams.SetupGet(p => p.VisuMessageManager).Returns(_messages.Object);

         ((IComplexElementCallInitialized2)call).Initialize(initParams.Object, "DataArray");
         return call;
      }

      /// <summary>The host services the analyzer's service locator hands out, set in its dependency bag.</summary>
      private void SetHostServices()
      {
         Assembly assembly = typeof(Common).Assembly;
         Type bagType = assembly.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.DependencyBag");
         // No constructor runs, so only the providers set below are present on the bag; every
         // other one stays null.
         object bag = FormatterServices.GetUninitializedObject(bagType);

         var tableDelegate = new Mock<ITableComplexElementDelegate6>();
         // Answers only for the path "PLC_PRG.aData"; the lambda defers reading
         // _currentDeclaration until the call.
         tableDelegate.Setup(d => d.GetVariableDeclarationInfo("PLC_PRG.aData", It.IsAny<int>(), It.IsAny<Guid>(), It.IsAny<Guid>(), It.IsAny<Guid>()))
            .Returns(() => _currentDeclaration);

         // Parsing a declaration gives a compiled type that reads as the declaration's text.
         var lmManager = new Mock<ILanguageModelManager22>();
         var context = new Mock<IPreCompileContext>();
         context.Setup(c => c.GetSignature(It.IsAny<Guid>())).Returns(Mock.Of<ISignature>());
         lmManager.Setup(m => m.GetPrecompileContext(It.IsAny<Guid>())).Returns(context.Object);
         // The scanner's ToString returns the source text, and the parsed type's ToString returns
         // the scanner's. A parsed declaration therefore reads as its own text, so "...OF INT" and
         // "...OF REAL" compare unequal.
         lmManager.Setup(m => m.CreateScanner(It.IsAny<string>(), false, false, false, false))
            .Returns((string st, bool a, bool b, bool c, bool d) => Mock.Of<IScanner>(s => s.ToString() == st));
         lmManager.Setup(m => m.CreateParser(It.IsAny<IScanner>()))
            .Returns((IScanner scanner) =>
            {
               var type = new Mock<ICompiledType>();
               type.Setup(t => t.ToString()).Returns(scanner.ToString());
               return Mock.Of<IParser>(p => p.ParseTypeDeclaration() == type.Object);
            });

         Set(bag, "TableComplexElementDelegateProvider", tableDelegate.Object);
         // DefaultValue.Mock makes unset members return mocks rather than null.
         Set(bag, "ObjectMgrProvider", new Mock<IObjectManager> { DefaultValue = DefaultValue.Mock }.Object);
         Set(bag, "EngineProvider", Mock.Of<IEngine>());
         Set(bag, "LanguageModelMgrProvider", lmManager.Object);
         // This real replacer puts the row number in for INDEX, turning
         // "PLC_PRG.aData[INDEX].sName" into "PLC_PRG.aData[3].sName".
         Set(bag, "TokenBasedReplacerProvider", (ITokenBasedReplacer)ComponentManager.Singleton.GetSharedInstance(typeof(ITokenBasedReplacer)));

         // The bag's type is known only at run time, so the Func returning it is built with an
         // expression. The static field keeps this bag for later tests in the same process.
         Type lazyType = typeof(Lazy<>).MakeGenericType(bagType);
         Delegate factory = Expression.Lambda(typeof(Func<>).MakeGenericType(bagType), Expression.Constant(bag, bagType)).Compile();
         assembly.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.APEnvironment")
            .GetField("s_bag", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Activator.CreateInstance(lazyType, factory));
      }

      /// <summary>
      /// Wraps a value in the provider kind the bag property declares: shared providers hand it out
      /// through Value, the others through Create. The setter is fetched with nonPublic true. A
      /// misspelled property name gives a null PropertyInfo and fails at the type check.
      /// </summary>
      private static void Set<T>(object bag, string stProperty, T value)
      {
         PropertyInfo property = bag.GetType().GetProperty(stProperty);
         object provider;
         if (property.PropertyType == typeof(ISharedSingleInstanceProvider<T>))
         {
            var shared = new Mock<ISharedSingleInstanceProvider<T>>();
            shared.SetupGet(p => p.Value).Returns(value);
            provider = shared.Object;
         }
         else
         {
            var single = new Mock<ISingleInstanceProvider<T>>();
            single.Setup(p => p.Create()).Returns(value);
            provider = single.Object;
         }
         property.GetSetMethod(true).Invoke(bag, new[] { provider });
      }

      private static Mock<IVisuStructTwoDimensionalArrayElementCallParam> CallParams(short iCallType, int iX = 0, int iY = 0)
      {
         // DefaultValue.Mock and SetupAllProperties let unset getters return mocks and let set
         // properties keep their values.
         var callParams = new Mock<IVisuStructTwoDimensionalArrayElementCallParam> { DefaultValue = DefaultValue.Mock };
         callParams.SetupAllProperties();
         callParams.Setup(p => p.Get_m_icalltype()).Returns(iCallType);
         callParams.Setup(p => p.Get_m_diindexx()).Returns(iX);
         callParams.Setup(p => p.Get_m_diindexy()).Returns(iY);
         // Rows 2..3 are monitored in every call. With three columns, monitoring registers 2 x 3 =
         // 6 cells.
         callParams.Setup(p => p.Get_m_diyindexfrom()).Returns(2);
         callParams.Setup(p => p.Get_m_diyindexto()).Returns(3);
         return callParams;
      }

      /// <summary>Initializing sets the function block's bounds from the array; monitoring a row range registers each
      /// column's cell with the row put in for INDEX, and a cell's value is read back by its column and row.</summary>
      [Fact]
      public void MonitorsTheRowRangeAndReadsACellByColumnAndRow()
      {
         IComplexElementCall call = CreateInitializedCall();

         var fb = new Mock<IVisuFbAnalyzeTwoDimensionalArray>();
         var init = CallParams(Initialize);
         init.Setup(p => p.Get_m_pvisufbanalyzetwodimensionalarray()).Returns(fb.Object);
         // ElementCall must return true. The bounds come from the description: X 1..3 from the
         // columns, upper Y 9 from the rows.
         Assert.True(call.ElementCall(null, null, init.Object, null));
         fb.Verify(f => f.SetLowerBoundX(1, null));
         fb.Verify(f => f.SetUpperBoundX(3, null));
         fb.Verify(f => f.SetUpperBoundY(9, null));
         _messages.Verify(m => m.AddError(It.IsAny<string>(), It.IsAny<long>()), Times.Never());

         // Registers rows 2 and 3 of each of the three columns, six paths in all.
         call.ElementCall(null, null, CallParams(MonitorSubrange).Object, null);
         Assert.Equal(6, _registered.Count);
         Assert.Contains("PLC_PRG.aData[3].sName", _registered.Keys);

         // iX is the column and iY the row. Column 3 is sName and row 2 replaces INDEX, giving the
         // path read below.
         var read = CallParams(GetValueAsString, iX: 3, iY: 2);
         call.ElementCall(null, null, read.Object, null);
         read.Verify(p => p.Set_m_svalue("value of PLC_PRG.aData[2].sName"));
         read.Verify(p => p.Set_m_itype((short)TypeClass.T_STRING));
         read.Verify(p => p.Set_m_xindexoutofbounds(false));
      }

      /// <summary>A cell outside the array's bounds is reported and left empty; a real written to a BOOL column is a
      /// type mismatch and is not written.</summary>
      [Fact]
      public void RefusesCellsOutOfBoundsAndRealsForABooleanColumn()
      {
         IComplexElementCall call = CreateInitializedCall();
         call.ElementCall(null, null, CallParams(MonitorSubrange).Object, null);

         // Column 4 lies past the upper X bound 3.
         var outside = CallParams(GetValueAsString, iX: 4, iY: 2);
         call.ElementCall(null, null, outside.Object, null);
         outside.Verify(p => p.Set_m_svalue(string.Empty));
         outside.Verify(p => p.Set_m_xindexoutofbounds(true));

         // Column 2 is the BOOL column. Monitoring already registered row 2, so its variable
         // exists to prove no write reached it.
         var write = CallParams(SetValueAsReal, iX: 2, iY: 2);
         call.ElementCall(null, null, write.Object, null);
         write.Verify(p => p.Set_m_xtypemismatch(true));
         _registered["PLC_PRG.aData[2].xFlag"].Verify(v => v.WriteValueAsDouble(It.IsAny<double>(), It.IsAny<IGlobalContext>()), Times.Never());
      }

      /// <summary>When the array's declaration in the application no longer matches the configured one, the analyzer
      /// reports the mismatch at its source position.</summary>
      [Fact]
      public void ReportsAnArrayWhoseDeclarationChanged()
      {
         // The description still says INT, so the delegate's REAL declaration differs. One read is
         // enough for a single error naming the path.
         _currentDeclaration = "ARRAY[0..9, 1..3] OF REAL";
         CreateInitializedCall().ElementCall(null, null, CallParams(GetValueAsString, iX: 1, iY: 0).Object, null);

         _messages.Verify(m => m.AddError(It.Is<string>(s => s.Contains("PLC_PRG.aData")), It.IsAny<long>()), Times.Once());
      }
   }
}
