/*
 * Tests the library manager editor plug-ins through the host's component manager. One test creates
 * the editor factory by its type GUID and checks which object types it accepts. The other builds
 * the internal print painter by reflection, over an ILibManObject whose GetAllLibraries(false)
 * yields three named items, and prints onto a bitmap's Graphics. The static constructor must point
 * the component manager at the test assembly's folder before any test asks its singleton for an
 * instance.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;
using Moq;
using Xunit;

namespace LibManEditor.Tests
{
   public class LibManEditorTests
   {
      /// <summary>
      /// The component manager resolves this GUID to the editor factory; the result is cast to
      /// IModelessEditorViewFactory, so an object of another type there ends in an
      /// InvalidCastException.
      /// </summary>
      private static readonly Guid LibManEditorFactoryTypeGuid = new Guid("{E1825ADC-A79C-4e8e-8793-08D62D84BE5B}");

      /// <summary>The plug-ins (the editor, the library manager and the host's engine) sit beside the tests.</summary>
      static LibManEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LibManEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      [Fact]
      public void HostCreatesTheLibraryManagerEditorFactoryThatTakesALibraryManagerObject()
      {
         // A library manager object made for the test (the real one needs the whole engine behind it).
         ILibManObject libManObject = new Mock<ILibManObject>().Object;
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(LibManEditorFactoryTypeGuid);

         // Acceptance turns on the second argument: with null the object type is accepted, with an
         // array naming ILibManObject it is refused.
         Assert.True(factory.AcceptsObjectType(libManObject.GetType(), null));
         Assert.False(factory.AcceptsObjectType(libManObject.GetType(), new[] { typeof(ILibManObject) }));
      }

      [Fact]
      public void PrintingTheLibraryTreeOverTwoPagesKeepsEveryLine()
      {
         IPrintPainter bigPage = CreatePrintPainter("A", "B", "C"), twoLinePage = CreatePrintPainter("A", "B", "C");
         using (var bitmap = new Bitmap(400, 400))
         using (Graphics g = Graphics.FromImage(bitmap))
         {
            // PrintPage returns false when nothing is left for a further page; the out value of
            // this single full print is the total that the two-page split below must add up to.
            Assert.False(bigPage.PrintPage(g, new Rectangle(0, 0, 400, 10000), out int nAllLines));

            // A page that holds two of the three lines: the third line goes on the second page.
            Assert.True(twoLinePage.PrintPage(g, new Rectangle(0, 0, 400, nAllLines * 2 / 3), out int nFirstPage));
            // This second call goes to the same painter, so the test relies on it continuing where
            // the first, shorter page stopped; if nAllLines were 60, the first page is 40 high and
            // the rest comes here.
            Assert.False(twoLinePage.PrintPage(g, new Rectangle(0, 0, 400, 10000), out int nSecondPage));
            Assert.Equal(nAllLines, nFirstPage + nSecondPage);
         }
      }

      private static IPrintPainter CreatePrintPainter(params string[] libraryNames)
      {
         var libManObject = new Mock<ILibManObject>();
         libManObject.Setup(lmo => lmo.GetAllLibraries(false)).Returns(libraryNames.Select(stName =>
            Mock.Of<ILibManItem>(lmi => lmi.Name == stName)).ToArray());
         // LibManPrintPainter is not public, so it is looked up by its full name in the editor
         // control's assembly; if that name no longer exists, painterType is null and
         // CreateInstance throws.
         Type painterType = typeof(PELTELOR.ElreVia.LibManEditor.LibManCtrl.LibManControl).Assembly.GetType("PELTELOR.ElreVia.LibManEditor.LibManCtrl.LibManPrintPainter");
         // NonPublic binding reaches the painter's non-public constructor, which takes the library
         // manager object as its sole argument.
         return (IPrintPainter)Activator.CreateInstance(painterType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { libManObject.Object }, null);
      }
   }
}
