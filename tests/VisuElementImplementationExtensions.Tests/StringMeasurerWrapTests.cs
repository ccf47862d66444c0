using System;
using System.Threading.Tasks;
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>
   /// The string measurer's wrapping of a line wider than the maximum length.
   /// </summary>
   public class StringMeasurerWrapTests
   {
      /// <summary>A line in a field narrower than its words (each word alone wider than the maximum length) is measured and
      /// the call returns.</summary>
      [Fact]
      public void ALineWithAWordWiderThanTheMaximumIsMeasured()
      {
         short sLines = 0;
         var measuring = Task.Run(() =>
         {
            short sLength, sHeight;
            new StringMeasurer().MeasureStringApprox(new short[256], "Speed limit\0".ToCharArray(), false, 0,
               "Arial", 12, 0, 8, out sLength, out sHeight, out sLines, null);
         });

         Assert.True(measuring.Wait(TimeSpan.FromSeconds(20)), "the measuring does not end");
         Assert.True(sLines >= 1);
      }
   }
}
