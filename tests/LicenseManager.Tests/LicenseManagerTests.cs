/*
 * Exercises the licence manager from several sides. The workstation licence provider and the
 * licence-manager command are created by type GUID through the component manager. The selection
 * wizard and the licence manager dialog are driven directly as Windows Forms. BorrowManager's
 * borrow and return paths are checked against error messages built from the assembly's own string
 * resources. As in the editor tests, the static constructor points the component manager at the
 * test folder before any test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Resources;
using LicenseManager;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LicenseManagement;
using Xunit;

namespace LicenseManager.Tests
{
   public class LicenseManagerTests
   {
      private static readonly Guid WorkstationLicenseProviderTypeGuid = new Guid("{2D86593E-5F3B-4291-B3DD-AC726AAED6B6}");

      /// <summary>The licence manager's plug-ins sit beside the tests.</summary>
      static LicenseManagerTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LicenseManagerTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Reads a named string from the LicenseManager.Strings resources in BorrowManager's assembly
      /// for the current UI culture, so expected texts match what the code under test shows; a
      /// missing name gives null.
      /// </summary>
      private static string StringsText(string stName)
      {
         return new ResourceManager("LicenseManager.Strings", typeof(BorrowManager).Assembly).GetString(stName);
      }

      [Fact]
      public void HostCreatesTheWorkstationLicenseProviderWhichFindsNoDongleAndSoNoLicence()
      {
         var provider = (ILicenseProvider)ComponentManager.Singleton.CreateInstance(WorkstationLicenseProviderTypeGuid);
         // The same workstation context is used for the acceptance check and for the container
         // query.
         var workstation = new LicenseManagementContext(LicenseTarget.Workstation, LicenseContainer.Dongle, null);

         Assert.True(provider.AcceptsTarget(workstation));
         Assert.False(provider.AcceptsTarget(new LicenseManagementContext(LicenseTarget.hostOnly, LicenseContainer.Dongle, null)));
         // The dongle runtime's stand-in has no container attached: there is nothing to hold a licence.
         Assert.Empty(provider.GetAllContainer(workstation));
      }

      [Fact]
      public void HostCreatesTheLicenseManagerCommand_WithoutAWindowToShowItsDialogsInItRefusesToRun()
      {
         // The command's type GUID is given inline; the created object must implement
         // IStandardCommand or the cast throws.
         var command = (PELTELOR.ElreVia.Core.Commands.IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{6B980099-A6E4-429b-9F64-C2C5191F2440}"));

         Assert.Equal(new[] { "tools", "licensemanager" }, command.BatchCommand);
         // One argument is already too many for the batch form; with an empty argument list the
         // command still refuses, because it needs a window for its dialogs.
         Assert.Throws<PELTELOR.ElreVia.Core.Commands.BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
         Assert.Throws<PELTELOR.ElreVia.Core.Commands.BatchInteractiveException>(() => command.ExecuteBatch(new string[0]));
      }

      [Fact]
      public void SelectionWizardGivesTheTargetAndContainerThatTheUserPicks()
      {
         using (var wizard = new LicenseManagerSelectionWizardDialog())
         {
            // Show, not ShowDialog, so the call returns and the test can set the radio button and
            // press the accept button itself.
            wizard.Show();
            var controls = AllControls(wizard).ToList();
            // The soft container option is found by its localized text from the same resource;
            // Single fails if no radio button or more than one carries that text.
            controls.OfType<System.Windows.Forms.RadioButton>().Single(r => r.Text == StringsText("Softcontainer")).Checked = true;
            // Pressing the form's AcceptButton is what sets DialogResult and the Context read
            // below.
            controls.OfType<System.Windows.Forms.Button>().Single(b => b == wizard.AcceptButton).PerformClick();

            Assert.Equal(System.Windows.Forms.DialogResult.OK, wizard.DialogResult);
            Assert.Equal(LicenseTarget.Workstation, wizard.Context.Target);
            Assert.Equal(LicenseContainer.SoftContainer, wizard.Context.Container);
            Assert.Null(wizard.Context.OnlineDevice);
         }
      }

      /// <summary>
      /// Walks the control tree depth-first, yielding each control before its children, so controls
      /// nested in panels and group boxes are found too.
      /// </summary>
      private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> AllControls(System.Windows.Forms.Control parent)
      {
         foreach (System.Windows.Forms.Control control in parent.Controls)
         {
            yield return control;
            foreach (var child in AllControls(control))
               yield return child;
         }
      }

      [Fact]
      public void LicenseManagerDialogTakesTheTargetThatAProviderAcceptsAndRefusesOneNoProviderAccepts()
      {
         using (var dialog = new LicenseManagerDialog())
         {
            // A workstation target with a soft container is taken without an exception.
            dialog.Initialize(new LicenseManagementContext(LicenseTarget.Workstation, LicenseContainer.SoftContainer, null));

            // No provider accepts a Win target with a local container, so Initialize throws an
            // ApplicationException whose message names the target.
            var ex = Assert.Throws<ApplicationException>(() => dialog.Initialize(new LicenseManagementContext(LicenseTarget.Win, LicenseContainer.Local, null)));
            Assert.Contains(LicenseTarget.Win.ToString(), ex.Message);
         }
      }

      [Fact]
      public void BorrowingIsRefused_NoContainerToBorrowInto()
      {
         // Client and server containers share one CmServer on localhost.
         var server = new CmServer("localhost");
         var client = new CmContainer("client", 130, 1234567u, server, null);
         var serverLicense = new CmLicense(new CmContainer("server", 3, 7654321u, server, null), 6000437u, 1u, 1u, 1u, CmLicenseBorrowType.BorrowServer, 3600u, string.Empty, 0u);

         // Assert.Throws<Exception> matches only that exact type, not a subclass, so BorrowManager
         // must throw a plain Exception here.
         var ex = Assert.Throws<Exception>(() => new BorrowManager().BorrowLicense(client, serverLicense, 3600u));

         // The expected message is the ContainerNotFound format filled in with the client
         // container object.
         Assert.Equal(string.Format(StringsText("ContainerNotFound"), client), ex.Message);
      }

      [Fact]
      public void ReturningABorrowedLicenceIsRefused_TheLicenceIsNotFound()
      {
         var clientLicense = new CmLicense(new CmContainer("client", 130, 1234567u, new CmServer("localhost"), null), 6000437u, 1u, 1u, 1u, CmLicenseBorrowType.BorrowClient, 0u, string.Empty, 0u);

         var ex = Assert.Throws<Exception>(() => new BorrowManager().ReturnLicense(clientLicense));

         // The message carries the 6000437 and 1 given to the licence, joined by a colon.
         Assert.Equal("License 6000437:1 not found.", ex.Message);
      }
   }
}
