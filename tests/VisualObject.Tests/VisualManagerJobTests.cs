using System;
using System.IO;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The visual manager's jobs that the visual editor (661) and the manager ask the host for.</summary>
   public class VisualManagerJobTests
   {
      static VisualManagerJobTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualManagerJobTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The providers as the visual editor's dependency bag (661) declares them: the host injects them.</summary>
      private sealed class EditorBag
      {
         public EditorBag()
         {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
         }

         [InjectSingleInstance]
         public ISingleInstanceProvider<IVisualizationInterfaceChecksumCalculator> VisualizationInterfaceChecksumCalculatorProvider { get; private set; }

         [InjectSingleInstance]
         public ISingleInstanceProvider<IElementsForLoginVisu> ElementsForLoginVisuProvider { get; private set; }
      }

      /// <summary>A frame's parameter node whose children are the referenced visualization's inputs.</summary>
      private static ITypeNode ParameterNode(params ITypeNode[] children)
      {
         var node = new Mock<ITypeNode>();
         node.SetupGet(n => n.ChildCount).Returns(children.Length);
         node.Setup(n => n.GetChild(It.IsAny<int>())).Returns<int>(i => children[i]);
         return node.Object;
      }

      private static ITypeNode Input(string stName, string stType, params ITypeNode[] children)
      {
         var node = Mock.Get(ParameterNode(children));
         node.SetupGet(n => n.Name).Returns(stName);
         node.SetupGet(n => n.Type).Returns(Mock.Of<ITypeNodeType>(t => t.Name == stType));
         return node.Object;
      }

      /// <summary>
      /// The visual editor's check of a frame's parameters: the host hands out the calculator by 164's interface. The
      /// checksum of the visualization's interface (its VAR_INPUT and in-out variables, as VisualizationInterfaceInfo
      /// feeds them) equals the one of a frame's parameter node that holds the same inputs in another order and case;
      /// the visualization's local variable does not count, and an input added to the interface changes the checksum.
      /// </summary>
      [Fact]
      public void AnUnchangedInterfaceGivesTheFramesChecksumAndAnAddedInputAnother()
      {
         IVisualizationInterfaceChecksumCalculator calculator = new EditorBag().VisualizationInterfaceChecksumCalculatorProvider.Create();
         var visualization = Assert.IsType<VisualizationInterfaceChecksumCalculator>(calculator);
         visualization.AddVariable(new VarInfo("xOn", "BOOL", null, null, Operator.VarInput));
         visualization.AddVariable(new VarInfo("nSpeed", "INT", null, null, Operator.VarInOut));
         visualization.AddVariable(new VarInfo("nCount", "INT", null, null, Operator.Var));
         long lVisualization = visualization.CalculateChecksumFromVariables();

         long lFrame = calculator.CalculateChecksumFromNode(ParameterNode(Input("NSPEED", "int"), Input("xOn", "BOOL")));
         long lFrameWithAddedInput = calculator.CalculateChecksumFromNode(ParameterNode(Input("nSpeed", "INT"), Input("xOn", "BOOL"), Input("nMax", "INT")));

         Assert.Equal(lVisualization, lFrame);
         Assert.NotEqual(lVisualization, lFrameWithAddedInput);
         visualization.AddVariable(new VarInfo("nMax", "INT", null, null, Operator.VarInput));
         Assert.Equal(lFrameWithAddedInput, visualization.CalculateChecksumFromVariables());
      }

      /// <summary>
      /// A frame's hierarchical interface node stands for the variable it generates, and its children are walked down;
      /// a node that generates none adds nothing. A missing node is refused.
      /// </summary>
      [Fact]
      public void AHierarchicalInterfaceNodeCountsByTheVariableItGenerates()
      {
         IVisualizationInterfaceChecksumCalculator calculator = new EditorBag().VisualizationInterfaceChecksumCalculatorProvider.Create();
         ITypeNode hierarchical = Hierarchical("stMotor", "ST_MOTOR", Hierarchical(null, "INT", Hierarchical("nSpeed", "INT")));

         long lHierarchical = calculator.CalculateChecksumFromNode(ParameterNode(hierarchical));

         Assert.Equal(calculator.CalculateChecksumFromNode(ParameterNode(Input("stMotor", "ST_MOTOR"), Input("nSpeed", "INT"))), lHierarchical);
         Assert.Throws<ArgumentNullException>(() => calculator.CalculateChecksumFromNode(null));
      }

      private static ITypeNode Hierarchical(string stVariable, string stType, params ITypeNode[] children)
      {
         var attributes = new Mock<ITypeNodeAttributes>();
         attributes.Setup(a => a.HasAttribute("HierarchicalNodeId")).Returns(true);
         attributes.Setup(a => a.HasAttribute("VariableNameToGenerate")).Returns(stVariable != null);
         attributes.Setup(a => a.GetAttributeValue("VariableNameToGenerate")).Returns(stVariable);
         var node = Mock.Get(Input("node", stType, children));
         node.SetupGet(n => n.Attributes).Returns(attributes.Object);
         return node.Object;
      }
   }
}
