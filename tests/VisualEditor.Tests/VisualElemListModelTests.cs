using System.Linq;
using PELTELOR.ElreVia.VisualEditor.VisualElemList;
using Xunit;

namespace VisualEditor.Tests
{
   public class VisualElemListModelTests
   {
      /// <summary>The element list's model names its columns from the element list's strings (its resources,
      /// embedded under the name its resource class asks for), in the order the element list dialog shows them.</summary>
      [Fact]
      public void TheElementListNamesItsColumnsFromItsStrings()
      {
         var model = new VisualElemListModel();

         Assert.Equal(new[] { "Type", "X", "Y", "Width", "Height", "ID", "Name", "Access rights", "Tab order" },
            Enumerable.Range(0, model.ColumnCount).Select(i => model.UnderlyingModel.GetColumnName(i)));
      }
   }
}
