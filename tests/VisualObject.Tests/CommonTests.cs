using System.Reflection;
using Moq;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The visual object's common helpers on the type nodes the element model generates for hierarchical properties.</summary>
   public class CommonTests
   {
      private const uint Version = 0x00020006;

      private static readonly System.Type VisualObjectCommon =
         typeof(PELTELOR.ElreVia.VisualObject.VisualizationClientsReference).Assembly.GetType("PELTELOR.ElreVia.VisualObject.Common", true);

      /// <summary>A node whose attributes hold the given common attribute (its flag known in the version, or, with
      /// <paramref name="knownInVersion"/> false, unknown there and present by name only), as the element model's
      /// attributes (663's TypeNodeAttributes2, out in this build) answer.</summary>
      private static T NodeWith<T>(CommonAttributes attribute, string name, string value, bool knownInVersion) where T : class, ITypeNode
      {
         var attributes = new Mock<ITypeNodeAttributes3>();
         bool noCommon = !knownInVersion;
         attributes.Setup(a => a.HasAttribute(attribute, Version, out noCommon)).Returns(knownInVersion);
         attributes.Setup(a => a.HasAttribute(name)).Returns(true);
         attributes.Setup(a => a.GetAttributeValue(name)).Returns(value);
         var node = new Mock<T>();
         node.Setup(n => n.Attributes).Returns(attributes.Object);
         return node.Object;
      }

      private static object Call(string method, params object[] args)
      {
         return VisualObjectCommon.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
      }

      /// <summary>A node with the variable to generate is a hierarchical property node of that variable, whether the
      /// language model version knows the common attribute or only its name is there; a node marked as hierarchical
      /// category is a category; other nodes, and no node, are neither.</summary>
      [Fact]
      public void HierarchicalNodesAreFoundByTheAttributesTheElementModelWrites()
      {
         foreach (bool known in new[] { true, false })
         {
            object[] args = { NodeWith<ITypeNode>(CommonAttributes.VariableNameToGenerate, "VariableNameToGenerate", "xSpeed", known), Version, null };
            Assert.True((bool)Call("IsHierarchicalPropertyNode", args));
            Assert.Equal("xSpeed", args[2]);
         }

         object[] other = { NodeWith<ITypeNode>(CommonAttributes.IsHierarchicalCategoryNode, "IsHierarchicalCategoryNode", "", true), Version, null };
         Assert.False((bool)Call("IsHierarchicalPropertyNode", other));
         Assert.Equal(string.Empty, other[2]);
         Assert.False((bool)Call("IsHierarchicalPropertyNode", new object[] { null, Version, null }));

         Assert.True((bool)Call("IsHierarchicalCategoryNode",
            NodeWith<IStructuredTypeNode>(CommonAttributes.IsHierarchicalCategoryNode, "IsHierarchicalCategoryNode", "", true), Version));
         Assert.False((bool)Call("IsHierarchicalCategoryNode",
            NodeWith<IStructuredTypeNode>(CommonAttributes.VariableNameToGenerate, "VariableNameToGenerate", "xSpeed", true), Version));
      }
   }
}
