/*
 * Drives the error list editing command end to end against the object manager. Each test gets its
 * own temporary folder and freshly loaded project, adds a device, an application, a machine module
 * sources folder, a module folder and a DUT holding the error list, selects that DUT in the
 * structured view, creates the command by type guid and runs it while an idle handler confirms the
 * editor dialog. The test then reads the DUT's declaration text back and checks the lines the
 * command wrote. The constructor publishes the project as TestProjectManager.Primary, and Dispose
 * clears it, closes the project and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace AlleTro.Tests
{
   /// <summary>
   /// xUnit creates a new instance for each test and calls Dispose after it, so constructor and
   /// Dispose bracket every test.
   /// </summary>
   public class AlleTroTests : IDisposable
   {
      /// <summary>
      /// Type guids the component manager resolves to the command, the application object, the
      /// folder object and the DUT object factory.
      /// </summary>
      private static readonly Guid EditErrorListCommandTypeGuid = new Guid("{F10900FC-79EB-41B4-9A61-9701D0D1DB37}");
      private static readonly Guid ApplicationTypeGuid = new Guid("{6B0E3F2A-5C19-4D87-9E41-2A7C8D3B5F60}");
      private static readonly Guid FolderTypeGuid = new Guid("{738bea1e-99bb-4f04-90bb-a7a567e74e3a}");
      private static readonly Guid DUTObjectFactoryTypeGuid = new Guid("{661FEE33-9787-4975-9672-A21A5E4D3FB2}");

      // An error list as the machine module template writes it: two FAST error lines.
      private const string ErrorList =
         "TYPE MEL_Conveyor EXTENDS L_EATP_scMEL_Base:\n" +
         "STRUCT\n" +
         "\tErrorHandling : ARRAY[0..1] OF L_EATP_FAST_scErrorHandling := \n" +
         "\t[\n" +
         "\t(wErrorCode := 10, eType := L_EATP.L_EATP_FAST_ErrorType.Warning, dwPriority := 2, xAckNeeded := True, sText := 'Belt slips', dwErrorDetail := 0, dwCategory := 1),\n" +
         "\t(wErrorCode := 11, eType := L_EATP.L_EATP_FAST_ErrorType.Error, dwPriority := 1, xAckNeeded := False, sText := 'Belt stopped', dwErrorDetail := 3, dwCategory := 2)\n" +
         "\t];\n" +
         "END_STRUCT\n" +
         "END_TYPE\n";

      /// <summary>
      /// A fresh guid in the N format makes the folder name unique per test instance, so runs
      /// cannot collide on leftover files.
      /// </summary>
      private readonly string _folder = Path.Combine(Path.GetTempPath(), "AlleTroTests_" + Guid.NewGuid().ToString("N"));
      /// <summary>
      /// The static constructor runs before this initializer, so the root and plug-ins folders are
      /// already set when the object manager is fetched.
      /// </summary>
      private readonly IObjectManager _objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      private readonly int _nHandle;

      static AlleTroTests()
      {
         // The plug-ins folder is relative to the root, so "." loads plug-ins from the directory
         // of the test assembly itself.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(AlleTroTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      public AlleTroTests()
      {
         // The folder must exist before it is passed to LoadProject as the project's location.
         Directory.CreateDirectory(_folder);
         // A minimal project document is loaded from memory; the stream is disposed once
         // LoadProject returns.
         using (Stream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Project Profile=\"Test\" />")))
            _nHandle = _objectManager.LoadProject(stream, "Line1.project", _folder);
         // The loaded handle is published as the primary project, with a project file path inside
         // the temporary folder; Select later sets that project's selection.
         TestProjectManager.Primary = new TestProject(_nHandle) { Path = Path.Combine(_folder, "Line1.project") };
      }

      public void Dispose()
      {
         // The primary project is cleared first, then the project is closed, and only after that
         // is the folder deleted with all its contents.
         TestProjectManager.Primary = null;
         _objectManager.CloseProject(_nHandle);
         Directory.Delete(_folder, true);
      }

      private Guid Add(Guid parentGuid, Guid typeGuid, string stName)
      {
         return _objectManager.AddObject(_nHandle, parentGuid, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(typeGuid), stName, -1);
      }

      /// <summary>A device's application with the machine module sources, a machine module folder and its error list.</summary>
      private Guid AddErrorList(string stMachineModule, string stDeclaration, params string[] applicationObjects)
      {
         // A new device and application are added on each call, so one test may add several error
         // lists side by side.
         Guid device = Add(Guid.Empty, FolderTypeGuid, "Device");
         Guid application = Add(device, ApplicationTypeGuid, "Application");
         // Extra names become folders directly under the application, next to the sources folder;
         // the second test uses this to add MAP_Lift_App1.
         foreach (string stName in applicationObjects)
            Add(application, FolderTypeGuid, stName);
         Guid sources = Add(application, FolderTypeGuid, "A70_MachineModuleSources");
         Guid module = Add(sources, FolderTypeGuid, stMachineModule);
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(DUTObjectFactoryTypeGuid);
         // The DUT is always named MEL_Conveyor, matching the TYPE line of every declaration in
         // these tests, and is built by the factory from the declaration text.
         return _objectManager.AddObject(_nHandle, module, Guid.NewGuid(), factory.Create(new[] { Guid.Empty.ToString(), stDeclaration }), "MEL_Conveyor", -1);
      }

      private void Select(Guid objectGuid)
      {
         // Replaces the whole selection with the single node for the object, taken from the view
         // that AlleTroHelper.GUID_SVPOUS names.
         IStructuredView view = _objectManager.GetStructuredView(_nHandle, AlleTroHelper.GUID_SVPOUS);
         TestProjectManager.Primary.SelectedSVNodes = new[] { view.GetNode(objectGuid) };
      }

      private string Declaration(Guid dutGuid)
      {
         var dut = (IDUTObject)_objectManager.GetObjectToRead(_nHandle, dutGuid).Object;
         return ((ITextVarDeclObject)dut.Interface).TextDocument.Text;
      }

      /// <summary>Runs the command as the host does; the user confirms the error list editor as it opens.</summary>
      private static void RunConfirmingTheEditor(IStandardCommand command)
      {
         // While the modal editor runs its own message loop, Application.Idle fires; the handler
         // finds the dialog by type name, and setting DialogResult closes it as if the user
         // pressed OK. Idle ticks with no such dialog open do nothing.
         EventHandler confirm = (sender, e) =>
         {
            Form editor = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "EditErrorListDialog");
            if (editor != null)
               editor.DialogResult = DialogResult.OK;
         };
         Application.Idle += confirm;
         try
         {
            command.ExecuteBatch(new string[0]);
         }
         finally
         {
            // Removing the handler in finally keeps it from confirming dialogs in later tests,
            // even when the command throws.
            Application.Idle -= confirm;
         }
      }

      [Fact]
      public void TheErrorListEditorWritesTheSelectedErrorListBackInTheModulesTemplateForm()
      {
         // The host creates the command by its type guid and runs it on the error list selected in the navigator.
         Guid dut = AddErrorList("MM_Conveyor", ErrorList);
         Select(dut);
         var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(EditErrorListCommandTypeGuid);

         RunConfirmingTheEditor(command);

         string stWritten = Declaration(dut);
         // The written form differs from the input: the declaration line gets tab, space, colon,
         // space, tab spacing, and two entries give ARRAY[0..1], the upper bound being the count
         // minus one.
         Assert.Contains("ErrorHandling\t : \t ARRAY[0..1] OF L_EATP_FAST_scErrorHandling := ", stWritten);
         Assert.Contains("(wErrorCode := 10, eType := L_EATP.L_EATP_FAST_ErrorType.Warning, dwPriority := 2, xAckNeeded := True, sText := 'Belt slips', dwErrorDetail := 0, dwCategory := 1),", stWritten);
         // The input used \n, but the expected break is Environment.NewLine, so the command writes
         // its own line breaks, with the closing bracket on the line after the last entry.
         Assert.Contains("(wErrorCode := 11, eType := L_EATP.L_EATP_FAST_ErrorType.Error, dwPriority := 1, xAckNeeded := False, sText := 'Belt stopped', dwErrorDetail := 3, dwCategory := 2)" + Environment.NewLine + "\t];", stWritten);
      }

      [Fact]
      public void TheMachineModulesTemplateChoosesTheFormOfItsErrorList()
      {
         // A PackML module (its name's postfix) keeps alarms; a module with a realtime timeline (MAP_<name>_App1 in the
         // application) keeps machine-module errors; the lines are read and written in that template's form.
         Guid alarms = AddErrorList("MM_Press_PackML",
            "TYPE MEL_Conveyor EXTENDS L_EATP_scMEL_Base:\nSTRUCT\n" +
            "\t(wAlarmID := 7,dwAlarmValue := 4, sAlarmMessage := 'Jam', dwAlarmCategory := 2, eAlarmReaction := L_EATP.L_EATP_AlarmReactionType.Stop, dwAlarmPriority := 3, xAlarmAckNeeded := TRUE)\n" +
            "END_STRUCT\nEND_TYPE\n");
         Select(alarms);
         RunConfirmingTheEditor((IStandardCommand)ComponentManager.Singleton.CreateInstance(EditErrorListCommandTypeGuid));

         string stAlarms = Declaration(alarms);
         // One alarm gives ARRAY[0..0], and the input TRUE comes back as True in the line below.
         Assert.Contains("AlarmHandling\t : \t ARRAY[0..0] OF L_EATP_scAlarmHandling := ", stAlarms);
         Assert.Contains("(wAlarmID := 7,dwAlarmValue := 4, sAlarmMessage := 'Jam', dwAlarmCategory := 2, eAlarmReaction := L_EATP.L_EATP_AlarmReactionType.Stop, dwAlarmPriority := 3, xAlarmAckNeeded := True)" + Environment.NewLine, stAlarms);

         Guid errors = AddErrorList("MM_Lift",
            "TYPE MEL_Conveyor EXTENDS L_EATP_scMEL_Base:\nSTRUCT\n" +
            "\t(wErrorCode := 3, eReaction := L_EATP.L_EATP_ErrorType.Quickstop, dwPriority := 1, xAckNeeded := True, sText := 'Overload', dwErrorDetail := 5, dwCategory := 4)\n" +
            "END_STRUCT\nEND_TYPE\n", "MAP_Lift_App1");
         Select(errors);
         RunConfirmingTheEditor((IStandardCommand)ComponentManager.Singleton.CreateInstance(EditErrorListCommandTypeGuid));

         string stErrors = Declaration(errors);
         // With the MAP_Lift_App1 folder present, this module's list uses L_EATP_scErrorHandling
         // instead of the FAST type of the first test, and its eReaction field is kept.
         Assert.Contains("ErrorHandling\t : \t ARRAY[0..0] OF L_EATP_scErrorHandling := ", stErrors);
         Assert.Contains("(wErrorCode := 3, eReaction := L_EATP.L_EATP_ErrorType.Quickstop, dwPriority := 1, xAckNeeded := True, sText := 'Overload', dwErrorDetail := 5, dwCategory := 4)" + Environment.NewLine, stErrors);
      }

      [Fact]
      public void AMessageWithCommasAndQuotesIsWrittenBackWhole()
      {
         // An error and an alarm whose texts hold a comma, parentheses and an escaped quote.
         Guid errors = AddErrorList("MM_Conveyor",
            "TYPE MEL_Conveyor EXTENDS L_EATP_scMEL_Base:\nSTRUCT\n" +
            "\t(wErrorCode := 10, eType := L_EATP.L_EATP_FAST_ErrorType.Warning, dwPriority := 2, xAckNeeded := True, sText := 'Belt slips, check the belt$'s tension (left)', dwErrorDetail := 0, dwCategory := 1)\n" +
            "END_STRUCT\nEND_TYPE\n");
         Select(errors);
         RunConfirmingTheEditor((IStandardCommand)ComponentManager.Singleton.CreateInstance(EditErrorListCommandTypeGuid));
         // The text comes back intact: neither the comma, the parentheses nor the $' escape ended
         // the field or the entry.
         Assert.Contains("sText := 'Belt slips, check the belt$'s tension (left)', dwErrorDetail := 0", Declaration(errors));

         Guid alarms = AddErrorList("MM_Press_PackML",
            "TYPE MEL_Conveyor EXTENDS L_EATP_scMEL_Base:\nSTRUCT\n" +
            "\t(wAlarmID := 7,dwAlarmValue := 4, sAlarmMessage := 'Jam, clear the feeder$'s exit', dwAlarmCategory := 2, eAlarmReaction := L_EATP.L_EATP_AlarmReactionType.Stop, dwAlarmPriority := 3, xAlarmAckNeeded := TRUE)\n" +
            "END_STRUCT\nEND_TYPE\n");
         Select(alarms);
         RunConfirmingTheEditor((IStandardCommand)ComponentManager.Singleton.CreateInstance(EditErrorListCommandTypeGuid));
         Assert.Contains("sAlarmMessage := 'Jam, clear the feeder$'s exit', dwAlarmCategory := 2", Declaration(alarms));
      }

      [Fact]
      public void AnErrorListOfMoreThanAThousandEntriesIsRefusedAndLeftAsItWas()
      {
         var lines = new System.Text.StringBuilder("TYPE MEL_Conveyor EXTENDS L_EATP_scMEL_Base:\nSTRUCT\n");
         // The bound is inclusive, so 0 through 1000 makes 1001 entries, one over a thousand.
         for (int i = 0; i <= 1000; i++)
            lines.Append("\t(wErrorCode := " + i + ", eType := L_EATP.L_EATP_FAST_ErrorType.Warning, dwPriority := 1, xAckNeeded := False, sText := 'E" + i + "', dwErrorDetail := 0, dwCategory := 1),\n");
         string stDeclaration = lines.Append("END_STRUCT\nEND_TYPE\n").ToString();
         Guid dut = AddErrorList("MM_Conveyor", stDeclaration);
         Select(dut);
         var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(EditErrorListCommandTypeGuid);

         // Assert.Throws needs exactly this exception type; a derived or wrapped exception fails
         // the test.
         var refused = Assert.Throws<MaxNumberOfErrorEntriesException>(() => RunConfirmingTheEditor(command));

         Assert.Equal("MaximumNumberOfErrorEntriesReache", refused.Message);
         // Compares with the exact original string, so not even a changed line break may have been
         // written.
         Assert.Equal(stDeclaration, Declaration(dut));
      }
   }
}
