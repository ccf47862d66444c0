/*
 * Tests of the package manager's dialog, command and signature list, run inside the test host.
 * ListedPackages hooks Application.Idle before calling the modal ShowPackageManager. The handler
 * reads the dialog's root rows once the dialog is visible and then cancels it, which lets the call
 * return with the list. Other tests check that the command refuses batch use and which signature
 * states mark the list invalid.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagementUI;
using _3S.ElreVia.PackageManagement;
using Xunit;

namespace PackageEngine.Tests
{
   /// <summary>The package manager's dialogs (605) on the engine.</summary>
   public partial class PackageEngineTests
   {
      /// <summary>
      /// Depth-first search in child order that returns the first descendant of type T. The parent
      /// itself is not tested, and null means none was found.
      /// </summary>
      private static T Find<T>(Control parent) where T : Control
      {
         foreach (Control child in parent.Controls)
         {
            T found = child as T ?? Find<T>(child);
            if (found != null)
               return found;
         }
         return null;
      }

      /// <summary>Shows the package manager through the host's UI service and reads its list before it closes.</summary>
      private string[] ListedPackages()
      {
         IPackageUIService ui = (IPackageUIService)ComponentManager.Singleton.GetSharedInstance(typeof(IPackageUIService5));
         string[] listed = null;
         // Declared before it is assigned so the lambda can unsubscribe itself.
         EventHandler idle = null;
         idle = (s, e) =>
         {
            PackageManagerDialog dialog = Application.OpenForms.OfType<PackageManagerDialog>().FirstOrDefault();
            // Idle fires many times, including before the dialog is shown, so the handler waits
            // until the dialog is open and visible.
            if (dialog == null || !dialog.Visible)
               return;
            // Unsubscribes first so the list is read only once.
            Application.Idle -= idle;
            ITreeTableModel model = Find<TreeTableView>(dialog).Model;
            // Each root row yields the text of its column 0.
            listed = Enumerable.Range(0, model.GetRootCount()).Select(i => model.GetRoot(i).GetValue(0).ToString()).ToArray();
            // Setting DialogResult closes the modal dialog, so ShowPackageManager returns.
            dialog.DialogResult = DialogResult.Cancel;
         };
         Application.Idle += idle;
         ui.ShowPackageManager(null);
         // Stays null if the dialog never became visible.
         return listed;
      }

      [Fact]
      public void PackageManagerListsTheInstalledPackage()
      {
         Install(MakePackage(Path.Combine(_stRoot, "Target")));

         Assert.Equal(new[] { "Test package" }, ListedPackages());
      }

      [Fact]
      public void PackageManagerCommandTakesNoArgumentsAndNeedsAFrame()
      {
         // The command is created from its type guid.
         IStandardCommand command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{7D20F8E2-A557-47ff-ABAB-70D417887AC3}"));

         Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
         // the host of these tests has no frame window
         Assert.Throws<BatchInteractiveException>(() => command.ExecuteBatch(new string[0]));
      }

      /// <summary>
      /// Fills a fresh signatures control with one package per state and reports whether the
      /// control finds any package invalid.
      /// </summary>
      private static bool Invalid(params SignatureVerificationStates[] states)
      {
         PackageSignaturesControl control = new PackageSignaturesControl();
         control.FillList(states.Select(state => new PackageSignature { Id = Guid.NewGuid(), Name = "P", State = state }).ToList());
         return control.ContainsInvalidPackages;
      }

      [Fact]
      public void UnverifiedUnsignedOrSelfSignedPackagesMakeTheSignatureListInvalid()
      {
         Assert.False(Invalid(SignatureVerificationStates.Signed | SignatureVerificationStates.Verified));
         // signed, but the signature could not be verified: a blocker
         Assert.True(Invalid(SignatureVerificationStates.Signed | SignatureVerificationStates.Verified, SignatureVerificationStates.Signed));
         // unsigned and self-signed packages need the user's consent
         Assert.True(Invalid(SignatureVerificationStates.Unsigned));
         // A verified signature is still invalid when the SelfSigned flag is also set.
         Assert.True(Invalid(SignatureVerificationStates.Signed | SignatureVerificationStates.Verified | SignatureVerificationStates.SelfSigned));
      }
   }
}
