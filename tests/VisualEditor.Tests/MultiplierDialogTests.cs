using System;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier;
using Xunit;

namespace VisualEditor.Tests
{
   public class MultiplierDialogTests
   {
      /// <summary>The array the multiplier found in the element's configuration (as ArrayInformation.GetIfArray
      /// stores it).</summary>
      private static ArrayInformation Array2Dim(int nMin1, int nMax1, int nMin2, int nMax2)
      {
         var info = new ArrayInformation();
         foreach (var field in new[] { Tuple.Create("_b2dim", (object)true), Tuple.Create("_iMin1dim", (object)nMin1),
            Tuple.Create("_iMax1dim", (object)nMax1), Tuple.Create("_iMin2dim", (object)nMin2), Tuple.Create("_iMax2dim", (object)nMax2) })
            typeof(ArrayInformation).GetField(field.Item1, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(info, field.Item2);
         return info;
      }

      private static ArrayInformation Array1Dim(int nMin, int nMax)
      {
         var info = new ArrayInformation();
         foreach (var field in new[] { Tuple.Create("_b1dim", (object)true), Tuple.Create("_iMin1dim", (object)nMin), Tuple.Create("_iMax1dim", (object)nMax) })
            typeof(ArrayInformation).GetField(field.Item1, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(info, field.Item2);
         return info;
      }

      private static T Find<T>(Control dialog, string stName) where T : Control => (T)dialog.Controls.Find(stName, true)[0];

      /// <summary>The multiplier's dialog for ARRAY[1..2, 0..4]: by default the array's table (2 x 5 from the lower
      /// bounds, from the top left); an increment of 2 in the second dimension leaves 3 indices (0, 2, 4), so the
      /// column count follows; OK hands the result on, and the command's numbering of the copies over it stays within
      /// the array, while one copy more in a column runs past its second dimension.</summary>
      [Fact]
      public void TheDialogsCountsNumberTheCopiesWithinTheArray()
      {
         ArrayInformation info = Array2Dim(1, 2, 0, 4);
         using (var dialog = new MultiplyElementDialog(info))
         {
            Assert.Equal(2, Find<NumericUpDown>(dialog, "_nudHorizontal").Value);
            Assert.Equal(5, Find<NumericUpDown>(dialog, "_nudVertical").Value);
            Assert.True(Find<RadioButton>(dialog, "_rbFromTopLeft").Checked);

            Find<NumericUpDown>(dialog, "_nudIncrement2ndDim").Value = 2;
            Assert.Equal(3, Find<NumericUpDown>(dialog, "_nudVertical").Value);

            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
               .Invoke(Find<Button>(dialog, "_btnOk"), new object[] { EventArgs.Empty });
            MultiplierResult result = dialog.Result;
            Assert.Equal(new[] { 2, 3, 1, 0, 2 }, new[] { result.CountElementsX, result.CountElementsY, result.StartIndex1stDim, result.StartIndex2ndDim, result.Increment2ndDim });
            Assert.Equal(EElementArrangement.FromTopLeft, result.ElementArrangement);
            Assert.Equal(EElementOrientation.LineByLine, result.ElementOrientation);

            bool bOverflow1st, bOverflow2nd;
            Assert.True(MultiplierCommand.DuplicateElement(result, info, out bOverflow1st, out bOverflow2nd, true, null, null, null, null, null));
            Assert.False(bOverflow1st || bOverflow2nd);

            result.CountElementsY = 4;
            MultiplierCommand.DuplicateElement(result, info, out bOverflow1st, out bOverflow2nd, true, null, null, null, null, null);
            Assert.False(bOverflow1st);
            Assert.True(bOverflow2nd);
         }
      }

      /// <summary>Of a one-dimensional ARRAY[0..4] from start index 2 three indices are left: the dialog limits the
      /// row to 3 copies, which number without overflow; a fourth cell has no index and is reported.</summary>
      [Fact]
      public void AOneDimensionalArrayLimitsTheRowToTheIndicesLeft()
      {
         ArrayInformation info = Array1Dim(0, 4);
         using (var dialog = new MultiplyElementDialog(info))
         {
            Assert.Equal(5, Find<NumericUpDown>(dialog, "_nudHorizontal").Value);
            Find<NumericUpDown>(dialog, "_nudInitialIndex").Value = 2;
            Assert.Equal(3, Find<NumericUpDown>(dialog, "_nudHorizontal").Value);
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
               .Invoke(Find<Button>(dialog, "_btnOk"), new object[] { EventArgs.Empty });
            MultiplierResult result = dialog.Result;
            Assert.Equal(EElementArrangement.FromLeft, result.ElementArrangement);

            bool bOverflow1st, bOverflow2nd;
            Assert.True(MultiplierCommand.DuplicateElement(result, info, out bOverflow1st, out bOverflow2nd, true, null, null, null, null, null));
            Assert.False(bOverflow1st);
            result.CountElementsX = 4;
            MultiplierCommand.DuplicateElement(result, info, out bOverflow1st, out bOverflow2nd, true, null, null, null, null, null);
            Assert.True(bOverflow1st);
            Assert.False(bOverflow2nd);
         }
      }
   }
}
