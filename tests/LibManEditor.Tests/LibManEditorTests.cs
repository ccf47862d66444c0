using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;
using Moq;
using Xunit;

namespace LibManEditor.Tests
{
   public class LibManEditorTests
   {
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

         Assert.True(factory.AcceptsObjectType(libManObject.GetType(), null));
         Assert.False(factory.AcceptsObjectType(libManObject.GetType(), new[] { typeof(ILibManObject) }));
      }
   }
}
