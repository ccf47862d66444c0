using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualObject.Tests
{
   public class HierarchicalPropertiesTests
   {
      private static readonly Guid PropertyNodeTypeGuid = new Guid("{1626D958-CC88-4833-AD94-2FE3D1CA1A4A}");
      private static readonly Guid StandardPropertyNodeTypeGuid = new Guid("{B53945E6-BABC-4750-9A2D-8BB79E826E05}");

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static HierarchicalPropertiesTests()
      {
         ComponentManager.SetRootFolder(System.IO.Path.GetDirectoryName(typeof(HierarchicalPropertiesTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IHierarchicalPropertiesNodeBase CreateNode(Guid typeGuid)
      {
         return Assert.IsAssignableFrom<IHierarchicalPropertiesNodeBase>(ComponentManager.Singleton.CreateInstance(typeGuid));
      }

      /// <summary>The archive creates a property node of a frame's hierarchical properties by its type guid: a colour
      /// property, saved with the project and read back, keeps its name, variable and colour and equals the original.</summary>
      [Fact]
      public void AColorPropertyNodeIsSavedAndReadBackEqual()
      {
         var node = Assert.IsAssignableFrom<IHierarchicalPropertyNode>(CreateNode(PropertyNodeTypeGuid));
         node.DataEntry.Name = "Frame colour";
         node.DataEntry.Variable = "PLC_PRG.dwColor";
         node.DataEntry.GenericValue.EditorType = EditorType.Color;
         node.DataEntry.GenericValue.Value = Color.Red;

         var read = Assert.IsAssignableFrom<IHierarchicalPropertyNode>(VisualObjectTests.SavedAndReadBack((IArchivable)node));

         Assert.NotSame(node, read);
         Assert.Equal("Frame colour", read.DataEntry.Name);
         Assert.Equal("PLC_PRG.dwColor", read.DataEntry.Variable);
         Assert.Equal(Color.Red.ToArgb(), ((Color)read.DataEntry.GenericValue.Value).ToArgb());
         Assert.True(node.IsEqual(read));
      }

      /// <summary>Switching a value's editor keeps a value that fits and replaces one that does not: a checkbox gets
      /// false for text, a text editor gets an empty string for a bool, a colour editor an empty colour.</summary>
      [Fact]
      public void SwitchingTheEditorReplacesAValueThatDoesNotFit()
      {
         IHierarchicalGenericValue value = CreateNode(PropertyNodeTypeGuid).DataEntry.GenericValue;
         Assert.Equal(EditorType.NoneProperty, value.EditorType);
         Assert.Equal(string.Empty, value.Value);

         value.Value = "true";
         value.EditorType = EditorType.BooleanCheckbox;
         Assert.Equal(false, value.Value);
         value.Value = true;
         value.EditorType = EditorType.BooleanCheckbox;
         Assert.Equal(true, value.Value);

         value.EditorType = EditorType.Input;
         Assert.Equal(string.Empty, value.Value);
         Assert.True(value.ValueIsString);

         value.EditorType = EditorType.Color;
         Assert.Equal(Color.Empty, value.Value);
         Assert.False(value.ValueIsString);
      }

      /// <summary>A checkbox, colour or text editor fixes the PLC type of the property's variable; the free editors
      /// leave it to the user. (The basic types' names come from the
      /// host's type enum, whose stand-in gives one value several names: they are not compared here.)</summary>
      [Fact]
      public void TheEditorFixesTheVariableTypeOrLeavesItFree()
      {
         IHierarchicalPropertiesDataEntry entry = CreateNode(PropertyNodeTypeGuid).DataEntry;
         string typeName;

         foreach (var fixedEditor in new[] { EditorType.BooleanCheckbox, EditorType.Color, EditorType.Dropdown })
         {
            entry.GenericValue.EditorType = fixedEditor;
            Assert.True(entry.IsVariableTypeReadonly(out typeName));
            Assert.NotEqual(string.Empty, typeName);
         }
         entry.GenericValue.EditorType = EditorType.GenericEditor;
         Assert.False(entry.IsVariableTypeReadonly(out typeName));
         Assert.Equal(string.Empty, typeName);
      }

      /// <summary>Nodes are equal only when their kind, ids and entries agree: checkbox values compare as bools, a
      /// standard property is no property node though its entry is the same, and another parent differs.</summary>
      [Fact]
      public void NodesAreEqualOnlyWithTheSameKindParentAndValue()
      {
         IHierarchicalPropertiesNodeBase first = CreateNode(PropertyNodeTypeGuid);
         IHierarchicalPropertiesNodeBase second = CreateNode(PropertyNodeTypeGuid);
         IHierarchicalPropertiesNodeBase standard = CreateNode(StandardPropertyNodeTypeGuid);
         foreach (var node in new[] { first, second, standard })
         {
            node.DataEntry.Name = "Visible";
            node.DataEntry.GenericValue.EditorType = EditorType.BooleanCheckbox;
            node.DataEntry.GenericValue.Value = true;
         }

         Assert.True(first.IsEqual(second));
         Assert.False(first.IsEqual(standard));

         second.DataEntry.GenericValue.Value = false;
         Assert.False(first.IsEqual(second));

         second.DataEntry.GenericValue.Value = true;
         second.ParentId = 3;
         Assert.False(first.IsEqual(second));
      }
   }
}
