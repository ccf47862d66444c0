using System;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor.IntegratedVisu;
using PELTELOR.ElreVia.VisuGenerated;
using Xunit;

namespace VisualEditor.Tests
{
   public class RequiredExternalMethodsTests
   {
      private static readonly Guid RequiredExternalMethodsTypeGuid = new Guid("{6E8A09AC-AD1D-4366-BAAB-704271BA8DE7}");

      static RequiredExternalMethodsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(RequiredExternalMethodsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The integrated visualization's external methods, created by their type guid, print a value into the
      /// visualization's buffer: the format ends at its null, a string value at its own null, and a result longer than
      /// the buffer is cut and reported.</summary>
      [Fact]
      public void TheExternalMethodsPrintIntoTheVisualizationsBuffer()
      {
         var methods = Assert.IsType<RequiredExternalMethods>(ComponentManager.Singleton.CreateInstance(RequiredExternalMethodsTypeGuid));

         char[] result = new char[10];
         Assert.True(methods.Printf(result, "%.2f\0rest".ToCharArray(), 3.14159, 0));
         Assert.Equal("3.14", new string(result).TrimEnd('\0'));

         char[] small = new char[3];
         Assert.False(methods.Printf(small, "%s\0".ToCharArray(), "hello\0world".ToCharArray(), 16));
         Assert.Equal(new[] { 'h', 'e', '\0' }, small);
      }

      /// <summary>A high resolution timestamp counts milliseconds since 1970 (UTC); one outside the date range leaves
      /// the date as it was. Each dialog gets one interface, handed out again on the next request.</summary>
      [Fact]
      public void TimestampsAreMillisecondsSince1970AndEachDialogKeepsItsInterface()
      {
         var methods = new RequiredExternalMethods();

         var date = new SysTimeDate();
         Assert.Equal(0, methods.VisuFctConvertHighResToUtc(86400000L + 1500, date));
         Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 1, 500), date.Value);

         var untouched = new SysTimeDate();
         methods.VisuFctConvertHighResToUtc(-100000000000000L, untouched);
         Assert.False(untouched.Set);

         IVisualisationDialogIEC dialog = new Mock<IVisualisationDialogIEC>().Object;
         IVisualisationDialogIEC other = new Mock<IVisualisationDialogIEC>().Object;
         IDialogInterface dialogInterface = methods.Visu_FctGetDialogInterfaceConverted(dialog);
         Assert.Same(dialogInterface, methods.Visu_FctGetDialogInterfaceConverted(dialog));
         Assert.NotSame(dialogInterface, methods.Visu_FctGetDialogInterfaceConverted(other));
      }

      private sealed class SysTimeDate : ISysTimeDate
      {
         private int _year = 1, _month = 1, _day = 1, _hour, _minute, _second, _milliseconds;

         public bool Set { get; private set; }
         public DateTime Value => new DateTime(_year, _month, _day, _hour, _minute, _second, _milliseconds);

         public void Set_wyear(int wyear) { _year = wyear; Set = true; }
         public void Set_wmonth(int wmonth) { _month = wmonth; }
         public void Set_wday(int wday) { _day = wday; }
         public void Set_whour(int whour) { _hour = whour; }
         public void Set_wminute(int wminute) { _minute = wminute; }
         public void Set_wsecond(int wsecond) { _second = wsecond; }
         public void Set_wmilliseconds(int wmilliseconds) { _milliseconds = wmilliseconds; }
      }
   }
}
