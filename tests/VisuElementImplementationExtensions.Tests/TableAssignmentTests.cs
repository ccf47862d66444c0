using Moq;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
using PELTELOR.ElreVia.VisuGenerated;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>
   /// The table's and combo box's column templates (their calls are out for now; the type node utilities are in): an
   /// assignment of a column's template gets the id of its path relative to the template, as the table delegate
   /// calculates it, so that the template's cells find their values; other assignments keep their ids.
   /// </summary>
   public class TableAssignmentTests
   {
      private static Mock<IAssignment> Assignment(string stPath, long lId)
      {
         var assignment = new Mock<IAssignment>();
         assignment.SetupGet(a => a.CompletePath).Returns(stPath);
         assignment.SetupProperty(a => a.Id, lId);
         return assignment;
      }

      [Fact]
      public void ColumnTemplateAssignmentsGetTheIdOfTheirRelativePath()
      {
         var tableDelegate = new Mock<ITableComplexElementDelegate>();
         tableDelegate.Setup(d => d.CalculateCRCId("Text")).Returns(4711);
         var inTemplate = Assignment("Columns.Column.[2].Template.Text", 1);
         var otherColumn = Assignment("Columns.Column.[1].Template.Text", 2);

         TypeNodeUtilities.AdjustCRCId(new[] { inTemplate.Object, otherColumn.Object }, 2, tableDelegate.Object);

         Assert.Equal(4711, inTemplate.Object.Id);
         Assert.Equal(2, otherColumn.Object.Id);
      }
   }
}
