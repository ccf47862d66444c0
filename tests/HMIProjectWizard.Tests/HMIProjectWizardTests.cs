using System;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls;
using PELTELOR.ElreVia.HMIProjectWizard.Navigator;
using PELTELOR.ElreVia.Refactoring;
using Xunit;
using Helper = PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls.DeviceConnectControl.DeviceCommunicationHelper;

namespace HMIProjectWizard.Tests
{
   public class HMIProjectWizardTests
   {
      private static readonly Guid HMIProjectWizardTypeGuid = new Guid("{796B030E-45F1-4579-AFAD-D29D75B98CB0}");

      static HMIProjectWizardTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(HMIProjectWizardTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The host finds the wizard among the loaded parts by its type guid and creates it as a project wizard.</summary>
      [Fact]
      public void TheComponentManagerCreatesTheWizardByItsTypeGuid()
      {
         object wizard = ComponentManager.Singleton.CreateInstance(HMIProjectWizardTypeGuid);
         Assert.IsType<PELTELOR.ElreVia.HMIProjectWizard.HMIProjectWizard>(Assert.IsAssignableFrom<IProjectWizard>(wizard));
      }

      /// <summary>The wizard's dialog builds its pages and fills the device page from the host's device repository
      /// (none here that is an HMI device): nothing is chosen, so no device would be added.</summary>
      [Fact]
      public void TheWizardDialogOpensOnItsDevicePageWithNoDeviceChosen()
      {
         using (var dialog = new PELTELOR.ElreVia.HMIProjectWizard.HMIWizardDialog())
         {
            dialog.Initialize();
            Assert.Null(dialog.DeviceDescription);
         }
      }

      /// <summary>The connect page tells what was typed: a bracketed system address, an IP address (with port), a name, or nothing.</summary>
      [Fact]
      public void TheConnectPageTellsAnAddressAnIPAddressAndANameApart()
      {
         Assert.Equal(DeviceTrackingMode.SystemAddress, Helper.DetermineAddDeviceMode("[1a2b.3C4D]"));
         Assert.Equal(DeviceTrackingMode.IPAddressUdp, Helper.DetermineAddDeviceMode("127.0.0.1:11740"));
         Assert.Equal(DeviceTrackingMode.Name, Helper.DetermineAddDeviceMode("PLC_1"));
         Assert.Equal(DeviceTrackingMode.Undefined, Helper.DetermineAddDeviceMode(string.Empty));
      }

      /// <summary>A system address is groups of four hex digits; an IP address needs four parts and a number as its port.</summary>
      [Fact]
      public void AddressesOfTheWrongFormAreRefused()
      {
         Assert.False(Helper.IsValidSystemAddress("[1A2B.3C]"));
         Assert.False(Helper.IsValidSystemAddress("1A2B"));
         Assert.False(Helper.IsValidIPAddress("127.0.1", out _, out _));
         Assert.False(Helper.IsValidIPAddress("127.0.0.1:port", out _, out _));
         Assert.True(Helper.IsValidIPAddress("127.0.0.1:11740", out System.Net.IPAddress ip, out ushort usPort));
         Assert.Equal("127.0.0.1", ip.ToString());
         Assert.Equal(11740, usPort);
      }

      /// <summary>The user renames an object in the HMI navigator and declines the automatic refactoring of its
      /// references (the refactoring helper answers NotApplicable): the object is renamed without refactoring.</summary>
      [Fact]
      public void ANavigatorRenameWhoseRefactoringIsDeclinedRenamesTheObject()
      {
         var node = new Mock<ISVNode>();
         TestRefactoringService.Helper.Setup(helper => helper.TryQueryAndPerformRenameOfObject(It.IsAny<Guid>(), It.IsAny<int>(), It.IsAny<Guid>(), "Visu2")).Returns(AutomaticRefactoringQueryResult.NotApplicable);

         new HMIProjectModelNode(node.Object, null).Rename("Visu2");

         node.Verify(n => n.Rename("Visu2"), Times.Once());
      }
   }

   /// <summary>The refactoring service (part 254 is not built here): automatic rename is off in its configuration, and
   /// its automatic refactoring helper answers as a test sets it up.</summary>
   [SystemInterface("PELTELOR.ElreVia.Refactoring.IRefactoringService")]
   public class TestRefactoringService : IRefactoringService
   {
      internal static readonly Mock<IAutomaticRefactoringHelper> Helper = new Mock<IAutomaticRefactoringHelper>();

      IRefactoringConfiguration IRefactoringService.Configuration { get => Mock.Of<IRefactoringConfiguration>(); }
      IRefactoringFactories IRefactoringService.Factories { get => throw new NotSupportedException(); }
      IRefactoringHelper IRefactoringService.Helper { get => throw new NotSupportedException(); }
      IAutomaticRefactoringHelper IRefactoringService.AutomaticRefactoringHelper { get => Helper.Object; }
      event EventHandler<RefactoringCancelEventArgs> IRefactoringService.RefactoringPreconfiguring { add { } remove { } }
      event EventHandler<RefactoringCollectDependingRefactoringsEventArgs> IRefactoringService.CollectingDependentRefactorings { add { } remove { } }
      event EventHandler<RefactoringCancelEventArgs> IRefactoringService.RefactoringPrepared { add { } remove { } }
      event EventHandler<RefactoringExecutionEventArgs> IRefactoringService.RefactoringPerforming { add { } remove { } }
      event EventHandler<RefactoringExecutionEventArgs> IRefactoringService.RefactoringPerformed { add { } remove { } }
      event EventHandler<RefactoringCommittedEventArgs> IRefactoringService.RefactoringCommitted { add { } remove { } }
      event EventHandler<RefactoringAbortedEventArgs> IRefactoringService.RefactoringAborted { add { } remove { } }
      bool IRefactoringService.PerformRefactoring(IRefactoringOperation operation, IRefactoringUI ui) { throw new NotSupportedException(); }
   }
}
