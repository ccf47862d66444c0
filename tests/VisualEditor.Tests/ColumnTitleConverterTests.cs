using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;
using Xunit;

namespace VisualEditor.Tests
{
   public class ColumnTitleConverterTests
   {
      private static readonly Guid ColumnTitleConverterTypeGuid = new Guid("{40F796E7-5084-481C-A0EA-B10B7A1E033B}");

      static ColumnTitleConverterTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ColumnTitleConverterTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>An editor that shows hierarchical properties (the HTML5 control editor) asks the host for the
      /// column title converter by its type guid: the columns, under the names of either version, get the
      /// editor's titles; a column it does not know gets none.</summary>
      [Fact]
      public void TheHostsColumnTitleConverterNamesTheEditorsColumns()
      {
         var converter = Assert.IsAssignableFrom<IHierarchicalEditorColumnTitleConverter>(ComponentManager.Singleton.CreateInstance(ColumnTitleConverterTypeGuid));

         Assert.Equal("Hierarchical Properties Column Property", converter.GetColumnTitle(EditorColumns.Name));
         Assert.Equal("Hierarchical Properties Column Property", converter.GetColumnTitle(EditorColumns.PROPERTY_COLUMN));
         Assert.Equal("Hierarchical Properties Column Value", converter.GetColumnTitle(EditorColumns.Text));
         Assert.Equal("Hierarchical Properties Column Variable Type", converter.GetColumnTitle(EditorColumns.PropertyTypeQualifiedType));
         Assert.Equal("Hierarchical Properties Column Text ID", converter.GetColumnTitle(EditorColumns.ValueTextId));
         Assert.Equal("Hierarchical Properties Column Description ID", converter.GetColumnTitle(EditorColumns.DESCRIPTIONID_COLUMN));
         Assert.Equal("Hierarchical Properties Column Call Method", converter.GetColumnTitle(EditorColumns.CallMethod));
         Assert.Equal(string.Empty, converter.GetColumnTitle((EditorColumns)99));
      }
   }
}
