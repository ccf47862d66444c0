using System;
using System.Collections.Generic;
using _3S.ElreVia.CFCEditor;
using Xunit;

namespace IECTextEditor.Tests
{
   /// <summary>The CFC editor's released contracts (part 256): what its events hand their listeners.</summary>
   public class CFCEditorTests
   {
      /// <summary>
      /// A listener of the editor's routing, selection and item events learns the chart (project handle, then object
      /// guid), the selection as the editor's own list, and the id of the item added.
      /// </summary>
      [Fact]
      public void TheEditorsEventsTellTheChartTheSelectedItemsAndTheItemAdded()
      {
         Guid chart = Guid.NewGuid();
         var routing = new CFCRoutingEventArgs(7, chart);
         Assert.Equal(7, routing.ProjectHandle);
         Assert.Equal(chart, routing.ObjectGuid);

         var selected = new List<long> { 3 };
         var selection = new CFCSelectionChangedEventArgs(selected);
         selected.Add(5);
         Assert.Equal(new long[] { 3, 5 }, selection.SelectedItems);

         Assert.Equal(42L, new CFCItemEventArgs(42).ItemId);
      }
   }
}
