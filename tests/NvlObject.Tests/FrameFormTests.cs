using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.Core.ComponentModel.Internal;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NVLObject;
using Xunit;

namespace NvlObject.Tests
{
   /// <summary>
   /// The frame form that the NVL plug-in's dialogs take as owner: its dependency bag gets the proxy of 227's
   /// frame form injection target, which wraps the form of the engine's frame.
   /// </summary>
   public class FrameFormTests
   {
      static FrameFormTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(FrameFormTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IWinFormWrapper FrameForm => (IWinFormWrapper)typeof(NVLObject).Assembly.GetType("PELTELOR.ElreVia.NVLObject.APEnvironment").GetProperty("FrameForm", BindingFlags.Static | BindingFlags.Public).GetValue(null);

      // The wrapper follows the engine's frame: a new frame gets a wrapper of its form, a frame that is
      // itself a wrapper is taken as it is.
      [Fact]
      public void NvlDialogsOwnerIsTheFormOfTheEnginesFrame()
      {
         ComponentManager.Singleton.GetSystemInstance<IEngine>();
         using (var main = new Form { Text = "Main window" })
         using (var other = new Form { Text = "Other window" })
         {
            TestEngine.TestFrame = Mock.Of<IFrame>(f => f.Form == main);
            Assert.Equal("Main window", FrameForm.Text);
            Assert.Same(FrameForm, FrameForm);
            TestEngine.TestFrame = Mock.Of<IFrame>(f => f.Form == other);
            Assert.Equal("Other window", FrameForm.Text);
            var wrapperFrame = new Mock<IFrame>();
            wrapperFrame.As<IWinFormWrapper>();
            TestEngine.TestFrame = wrapperFrame.Object;
            Assert.Same(wrapperFrame.Object, FrameForm);
            TestEngine.TestFrame = null;
         }
      }

      private class WrongBag : IDependencyInjectable
      {
         [InjectFrameForm]
         public IWinFormWrapper FrameForm { get; private set; }

         public void InjectionComplete()
         {
         }
      }

      // A member that cannot take the proxy is refused.
      [Fact]
      public void FrameFormOnAMemberOfAnotherTypeIsRefused()
      {
         Assert.Throws<WrongMemberTypeForInjectionException>(() => ComponentModel.Singleton.InjectDependencies(new WrongBag(), typeof(WrongBag)));
      }
   }
}
