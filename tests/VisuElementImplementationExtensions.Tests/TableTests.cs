using System;
using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using Moq;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
using PELTELOR.ElreVia.VisuGenerated;
using Common = PELTELOR.ElreVia.VisuElementImplementationExtensions.Common;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>
   /// The table's complex element call as the web visualization uses it: the component manager creates it by the type
   /// guid the element's attribute names, the generated code calls it with the array's highest row, and the online
   /// container asks it, as its variable preprocessor, for each cell's expression with the row token INDEX resolved; the combo box
   /// (derived from the table) hands the selected row's text.
   /// The table element is made for the test (two of its three columns selected, ten rows); its delegate is 663's
   /// TableComplexElementDelegate, created by its type guid, with the host's token replacer.
   /// </summary>
   public class TableTests
   {
      private static ITypeNodeAttributes Attributes(params string[] names)
      {
         var attributes = new Mock<ITypeNodeAttributes>();
         attributes.Setup(a => a.HasAttribute(It.IsAny<string>())).Returns((string st) => names.Contains(st));
         return attributes.Object;
      }

      private static T Node<T>(ITypeNodeAttributes attributes, params ITypeNode[] children) where T : class, ITypeNode
      {
         var node = new Mock<T>();
         node.SetupGet(n => n.Attributes).Returns(attributes);
         node.SetupGet(n => n.ChildCount).Returns(children.Length);
         node.Setup(n => n.GetChild(It.IsAny<int>())).Returns((int i) => children[i]);
         node.Setup(n => n.GetEnumerator()).Returns(() => children.GetEnumerator());
         return node.Object;
      }

      private static IBasicTypeNode Value(string stAttribute, object value)
      {
         var node = new Mock<IBasicTypeNode>();
         node.SetupGet(n => n.Attributes).Returns(Attributes(stAttribute));
         node.SetupGet(n => n.Value).Returns(value);
         return node.Object;
      }

      private static IStructuredTypeNode Column(bool bSelected, params ITypeNode[] more)
      {
         return Node<IStructuredTypeNode>(Attributes(), new ITypeNode[] { Value("AssignDest", bSelected) }.Concat(more).ToArray());
      }

      private static IVisualElemMember Member(object value)
      {
         return Mock.Of<IVisualElemMember>(m => m.Value == value);
      }

      private static TableComplexElementCall CreateInitializedTable(short iHighestArrayRow)
      {
         SetHostServices();
         var table = new Mock<IVisualElem>();
         table.SetupGet(e => e.ElementName).Returns("Table");
         table.Setup(e => e.GetVisualElemMember("Columns")).Returns(Member(Node<IStructuredTypeNode>(Attributes(),
            Node<IDynamicArrayNode>(Attributes(), Column(true, Value("RowCount", (short)10)), Column(false), Column(true)))));
         table.Setup(e => e.GetVisualElemMember("RowHeight")).Returns(Member((short)20));
         table.Setup(e => e.GetVisualElemMember("m_StaticPosition.iHeight")).Returns(Member(100));

         var data = new Mock<IVisualizationData>();
         data.Setup(d => d.GetVisualElem(It.IsAny<IVisualElementIEC>())).Returns(table.Object);
         data.As<IVisualizationData3>().Setup(d => d.GetOnlineVarRefCreateArgumentsFactory()).Returns(new OnlineVarRefCreateArgumentsFactory());
         var initParams = new Mock<IComplexElementCallInitializeParameters>();
         initParams.SetupGet(p => p.VisualizationData).Returns(data.Object);
         initParams.SetupGet(p => p.VisuMessageManager).Returns(Mock.Of<IVisuMessageManager>());

         var call = (TableComplexElementCall)ComponentManager.Singleton.CreateInstance(new Guid("{5AD87B97-CED9-4624-B401-45034FFB7B86}"));
         call.Initialize(initParams.Object);
         var callParams = new Mock<IGenericGetterProvider>();
         callParams.Setup(p => p.GetValueGeneric("iCallType")).Returns((short)5);
         callParams.Setup(p => p.GetValueGeneric("iRow")).Returns(iHighestArrayRow);
         Assert.True(call.ElementCall(Mock.Of<IVisualElementIEC>(), Mock.Of<IVisualisationIEC>(), callParams.Object, Mock.Of<IGlobalContext>()));
         return call;
      }

      private static string CellExpression(TableComplexElementCall call, string stExpression, int iRow)
      {
         var cell = new TableCellVisualElement(Mock.Of<IVisualElem>(), Mock.Of<IVisualElementIEC>(), 0) { RowIndex = iRow };
         return call.PreprocessVariableExpression(new OnlineVarRefCreateArgumentsFactory().CreateInstance(stExpression), cell).GetVariableName();
      }

      /// <summary>Each cell's INDEX is its row, held to the array's highest row; the token counts only as a whole
      /// name, and an expression without it comes back as it was given.</summary>
      [Fact]
      public void HandsTheWebVisualizationTheCellsExpressionsWithTheRowResolved()
      {
         TableComplexElementCall call = CreateInitializedTable(7);

         Assert.Equal("PLC_PRG.aData[3].iValue", CellExpression(call, "PLC_PRG.aData[INDEX].iValue", 3));
         Assert.Equal("PLC_PRG.aData[7].iValue + 7", CellExpression(call, "PLC_PRG.aData[index].iValue + INDEX", 9));
         Assert.Equal("PLC_PRG.aData[PLC_PRG.INDEXED]", CellExpression(call, "PLC_PRG.aData[PLC_PRG.INDEXED]", 3));

         IOnlineVarRefCreateArguments plain = new OnlineVarRefCreateArgumentsFactory().CreateInstance("PLC_PRG.iCount");
         Assert.Same(plain, call.PreprocessVariableExpression(plain, new TableCellVisualElement(Mock.Of<IVisualElem>(), Mock.Of<IVisualElementIEC>(), 0) { RowIndex = 2 }));
      }

      /// <summary>The combo box (a table of one column whose cells are the list's rows) made for the test: the column's
      /// text variable is the array of texts by the row token; the generated code initializes it and then selects the
      /// third row: the text converter gets that row's text variable, and the formatted text goes to the call
      /// structure as the selection text.</summary>
      [Fact]
      public void TheComboBoxHandsTheSelectedRowsText()
      {
         SetHostServices();
         var textVariable = new Mock<IAssignment>();
         textVariable.SetupGet(a => a.CompletePath).Returns("Columns.Column.[0].Template.pVarText");
         textVariable.SetupGet(a => a.Value).Returns("PLC_PRG.asTexts[INDEX]");
         textVariable.Setup(a => a.CreateCopy(It.IsAny<object>())).Returns((object value) => Mock.Of<IAssignment>(a => a.Value == value));

         var countNode = new Mock<ITypeNode>();
         countNode.SetupGet(n => n.CRCIdNumber).Returns(4711L);
         var column = Column(true, Value("RowCount", (short)10), Node<IStructuredTypeNode>(Attributes("ColumnTemplate")));
         var comboBox = new Mock<IVisualElem>();
         comboBox.SetupGet(e => e.ElementName).Returns("ComboBoxTable");
         comboBox.Setup(e => e.GetVisualElemMember("Columns")).Returns(Member(Node<IStructuredTypeNode>(Attributes(), Node<IDynamicArrayNode>(Attributes(), column), countNode.Object)));
         comboBox.Setup(e => e.GetVisualElemMember("Columns.Column.[0].UseTemplate")).Returns(Member(false));
         comboBox.As<IVisualElem8>();

         IAssignment[] initializeAssignments = { textVariable.Object };
         IUpdateAssignment[] updateAssignments = null;
         var collector = new Mock<ITypeNodeCollector>();
         collector.Setup(c => c.CollectAssignments(It.IsAny<ITypeNode>(), It.IsAny<int>(), out initializeAssignments, out updateAssignments));

         var converter = new Mock<IGenericSetterProvider>();
         converter.As<IVisuFbAnalyzeTextVarsConverted>().Setup(c => c.Getpstformat(It.IsAny<IGlobalContext>())).Returns("Third\0".ToCharArray());
         var factory = new Mock<IGeneratedAssemblyObjectFactory>();
         factory.Setup(f => f.CreateInstance("VisuFbAnalyzeTextVarsConverted", It.IsAny<IGlobalContext>())).Returns(converter.Object);
         factory.Setup(f => f.CreateArray(It.IsAny<string>(), It.IsAny<int>(), It.IsAny<IGlobalContext>())).Returns((string stType, int iLength, IGlobalContext gc) =>
         {
            var cells = new object[iLength];
            for (int i = 0; i < iLength; i++)
               cells[i] = stType == "VisuFbElemSimple" ? (object)Mock.Of<IVisualElementIECGenericAccess>() : Mock.Of<IGenericSetterProvider>();
            return cells;
         });

         var assignmentTools = new Mock<IAssignmentTools>();
         assignmentTools.Setup(t => t.GetAssignments(It.IsAny<IAssignment[]>())).Returns(() => new Hashtable());
         var data = new Mock<IVisualizationData> { DefaultValue = DefaultValue.Mock };
         data.Setup(d => d.GetVisualElem(It.IsAny<IVisualElementIEC>())).Returns(comboBox.Object);
         data.SetupGet(d => d.AssignmentTools).Returns(assignmentTools.Object);
         data.As<IVisualizationData3>().Setup(d => d.GetOnlineVarRefCreateArgumentsFactory()).Returns(new OnlineVarRefCreateArgumentsFactory());
         var initParams = new Mock<IComplexElementCallInitializeParameters> { DefaultValue = DefaultValue.Mock };
         initParams.SetupGet(p => p.VisualizationData).Returns(data.Object);
         initParams.SetupGet(p => p.TypeNodeCollector).Returns(collector.Object);
         initParams.SetupGet(p => p.AssemblyObjectFactory).Returns(factory.Object);

         var call = (TableComplexElementCall)ComponentManager.Singleton.CreateInstance(new Guid("{338AD3A1-4164-43D9-9895-E5A6F2172002}"));
         call.Initialize(initParams.Object);
         var element = new Mock<IVisualElementIEC>();
         element.As<IVisualElementIECGenericAccess>();
         element.As<IDynamicArrayElementGetterProvider>().Setup(p => p.GetDynamicArrayElementGeneric(It.IsAny<string>(), It.IsAny<int>())).Returns(Mock.Of<IGenericSetterProvider>());
         var initialize = new Mock<IGenericGetterProvider>();
         initialize.Setup(p => p.GetValueGeneric("iCallType")).Returns((short)0);
         Assert.True(call.ElementCall(element.Object, Mock.Of<IVisualisationIEC>(), initialize.Object, Mock.Of<IGlobalContext>()));

         var select = new Mock<IGenericGetterProvider>();
         select.Setup(p => p.GetValueGeneric("iCallType")).Returns((short)6);
         select.Setup(p => p.GetValueGeneric("iSelectedRow")).Returns((short)2);
         select.Setup(p => p.GetValueGeneric("iColumn")).Returns((short)0);
         var selection = select.As<PELTELOR.ElreVia.VisuInterfaceExtensions.ComboBoxArray.IVisuStructElementCallParam>();
         Assert.True(call.ElementCall(element.Object, Mock.Of<IVisualisationIEC>(), select.Object, Mock.Of<IGlobalContext>()));

         converter.Verify(c => c.SetValueGeneric("pVarText", "PLC_PRG.asTexts[2]"));
         selection.Verify(p => p.Set_pstseltext(It.Is<char[]>(text => new string(text) == "Third\0")));
      }

      /// <summary>A host service of the call's service locator that the test does not look at: a double whose members
      /// answer doubles.</summary>
      private static void SetShared<T>(object bag, string stProperty) where T : class
      {
         var shared = new Mock<ISharedSingleInstanceProvider<T>>();
         shared.SetupGet(p => p.Value).Returns(new Mock<T> { DefaultValue = DefaultValue.Mock }.Object);
         bag.GetType().GetProperty(stProperty).GetSetMethod(true).Invoke(bag, new object[] { shared.Object });
      }

      /// <summary>The host services behind the call's service locator: 663's table delegate, created by its type guid
      /// as the host hands it out, and a profile manager of a profile older than 3.5.14 (the static row count).</summary>
      private static void SetHostServices()
      {
         Assembly assembly = typeof(Common).Assembly;
         Type bagType = assembly.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.DependencyBag");
         object bag = FormatterServices.GetUninitializedObject(bagType);
         var tableDelegate = new Mock<ISingleInstanceProvider<ITableComplexElementDelegate6>>();
         tableDelegate.Setup(p => p.Create()).Returns(() => (ITableComplexElementDelegate6)ComponentManager.Singleton.CreateInstance(new Guid("{7BCF1132-711F-4482-B2EE-8362AFE0CA49}")));
         bagType.GetProperty("TableComplexElementDelegateProvider").GetSetMethod(true).Invoke(bag, new object[] { tableDelegate.Object });
         var profiles = new Mock<ISharedSingleInstanceProvider<IVisualizationProfileManager6>>();
         profiles.SetupGet(p => p.Value).Returns(Mock.Of<IVisualizationProfileManager6>());
         bagType.GetProperty("VisualizationProfileMgrProvider").GetSetMethod(true).Invoke(bag, new object[] { profiles.Object });
         SetShared<PELTELOR.ElreVia.Core.Objects.IObjectManager>(bag, "ObjectMgrProvider");
         SetShared<PELTELOR.ElreVia.Core.IEngine>(bag, "EngineProvider");
         SetShared<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22>(bag, "LanguageModelMgrProvider");

         // The element model's own service locator (663) keeps its bag; only its profile manager (the repository's,
         // 665, which this test does not load) is a double without an active profile.
         Assembly elementModel = typeof(ITableComplexElementDelegate6).Assembly;
         object elementModelLazyBag = elementModel.GetType("PELTELOR.ElreVia.VisualElem.APEnvironment")
            .GetField("s_bag", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
         object elementModelBag = elementModelLazyBag.GetType().GetProperty("Value").GetValue(elementModelLazyBag);
         elementModelBag.GetType().GetProperty("VisualProfileMgrProvider").GetSetMethod(true).Invoke(elementModelBag, new object[] { profiles.Object });

         Type lazyType = typeof(Lazy<>).MakeGenericType(bagType);
         Delegate factory = Expression.Lambda(typeof(Func<>).MakeGenericType(bagType), Expression.Constant(bag, bagType)).Compile();
         assembly.GetType("PELTELOR.ElreVia.VisuElementImplementationExtensions.APEnvironment")
            .GetField("s_bag", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Activator.CreateInstance(lazyType, factory));
      }
   }

   /// <summary>Test helper: the visual object's interface service (666's is out for now), which the element model's
   /// utilities ask the host for: no interface variables.</summary>
   [TypeGuid("{C3A41E52-7B0D-4F6A-9E18-2D5B6C7A8F41}")]
   public class TableTestVisualizationInterfaceService : IVisualInterfaceService2
   {
      public void Initialize(PELTELOR.ElreVia.VisualObject.IVisualObject vo) { }
      public IVisualInterfaceVariable[] GetVariables(PELTELOR.ElreVia.VisualObject.GetVariablesRequest req) => new IVisualInterfaceVariable[0];
      public PELTELOR.ElreVia.VisualObject.IVisualInterfaceErrorMessage[] GetErrorMessages() => new PELTELOR.ElreVia.VisualObject.IVisualInterfaceErrorMessage[0];
      public string GetDeclarationForLanguageModel() => string.Empty;
   }
}
