/*
 * Tests that the auto-declare model writes a variable into a function block's declaration text,
 * running inside a minimal host. The static constructor points the component manager at the test
 * folder and registers target settings once, before any test runs. Each test creates a POU from
 * the fixed declaration, loads a fresh in-memory project and makes it primary, then builds the
 * model for that POU and calls Apply. It then compares the resulting declaration text character
 * for character. Tests share the static TestProjectManager.Primary and TestEngine3.TheFrame, so
 * each CreatePouInProject call replaces the primary project of the one before.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using _3S.ElreVia.TargetSettings;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace AutoDeclare.Tests
{
   public class AutoDeclareTests
   {
      /// <summary>
      /// Type guid the component manager uses to create the POU object factory.
      /// </summary>
      private static readonly Guid POUObjectFactoryTypeGuid = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
      /// <summary>
      /// Passed to the POU factory as its second creation argument, as a string rather than a Guid.
      /// </summary>
      private const string TestImplementationObjectFactoryTypeGuid = "{8D4F2A63-1C7B-4E95-A0D2-5B3E6F7A8C14}";
      /// <summary>
      /// Baseline declaration with one input, bEnable, and one local, nState, each section closed
      /// by END_VAR and a newline; the expected strings in the tests are built from this exact
      /// text, so they must change with it.
      /// </summary>
      private const string Declaration = "FUNCTION_BLOCK FB_Axis\nVAR_INPUT\n\tbEnable : BOOL;\nEND_VAR\nVAR\n\tnState : INT;\nEND_VAR\n";

      /// <summary>
      /// The plug-ins (this part, the parts it references) sit beside the tests; the host's target settings
      /// provider registers its catalogue (the data types a device supports) at the host's start.
      /// </summary>
      static AutoDeclareTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(AutoDeclareTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // The cast to the concrete provider type throws InvalidCastException if the component
         // manager returns another implementation.
         var provider = (TargetSettingsProvider)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>();
         provider.RegisterAllSettings(new TargetSettingsManager(), ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.HKCU));
      }

      /// <summary>
      /// Looked up on every access rather than cached, so it always uses the instance the component
      /// manager currently returns.
      /// </summary>
      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>A project holding a POU that the host's factory created with the declaration.</summary>
      private static IMetaObjectStub CreatePouInProject(string stDeclaration)
      {
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTypeGuid);
         // The creation arguments are positional: the second is the implementation factory guid,
         // the fourth the declaration text and the fifth the POU level as an integer string; the
         // rest stay empty.
         IObject pou = factory.Create(new[] { "", TestImplementationObjectFactoryTypeGuid, "", stDeclaration, ((int)POULevel.Application).ToString() });
         // Each call loads a new project from a minimal XML stream with the temp folder as its
         // location, so tests never share a project.
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         // Overwrites the static primary project set by any earlier test, so the host sees only
         // this test's project.
         TestProjectManager.Primary = new TestProject(nHandle);
         // Adds the POU at the top level (empty parent guid) under a fresh guid, named to match
         // the declaration's FB_Axis.
         Guid pouGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), pou, "FB_Axis", -1);
         return ObjectMgr.GetMetaObjectStub(nHandle, pouGuid);
      }

      /// <summary>
      /// Reads the POU back through the object manager; each cast throws InvalidCastException if
      /// the object or its interface has another type.
      /// </summary>
      private static string DeclarationText(IMetaObjectStub mos) =>
         ((ITextVarDeclObject)((POUObject)ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object).Interface).TextDocument.Text;

      /// <summary>The declaration the dialog's model holds for a POU: the name and type the user gave, in the POU itself.</summary>
      private static PELTELOR.ElreVia.AutoDeclare.AutoDeclare ModelFor(IMetaObjectStub mos, string stName, string stType)
      {
         var autoDeclare = new PELTELOR.ElreVia.AutoDeclare.AutoDeclare(mos);
         autoDeclare.SetName(stName);
         autoDeclare.SetType(stType);
         // First throws InvalidOperationException when the POU is missing from the model's object
         // list, so a missing target fails here and not in Apply.
         autoDeclare.SelectedObject = autoDeclare.ObjectList.First(o => o.ObjectGuid == mos.ObjectGuid);
         return autoDeclare;
      }

      [Fact]
      public void TheHostCreatesTheServiceAndAnUndeclaredNameIsDeclaredInThePou()
      {
         // The IEC text editor (506) has the component manager create the service by its contract.
         Assert.IsType<AutoDeclareService>(ComponentManager.Singleton.CreateInstanceOf(typeof(IAutoDeclareService3)));
         IMetaObjectStub pou = CreatePouInProject(Declaration);

         // What the dialog does on OK: the model declares the variable in the POU it was invoked by.
         PELTELOR.ElreVia.AutoDeclare.AutoDeclare autoDeclare = ModelFor(pou, "nSpeed", "INT");
         Assert.Equal(VarDeclarationScope.Local, autoDeclare.Scope);
         autoDeclare.SetInitValue("5");
         autoDeclare.SetComment("set speed");
         autoDeclare.Apply();

         // The new line goes after nState and before the VAR section's END_VAR, tab-indented, as
         // name : type := init; followed by the comment after //.
         Assert.Equal("FUNCTION_BLOCK FB_Axis\nVAR_INPUT\n\tbEnable : BOOL;\nEND_VAR\nVAR\n\tnState : INT;\n\tnSpeed : INT := 5; // set speed\nEND_VAR\n", DeclarationText(pou));
         // TheFrame records every guid passed to OpenEditorView, so this checks that Apply asked
         // the host to open the POU's editor.
         Assert.Contains(pou.ObjectGuid, TestEngine3.TheFrame.OpenedEditors);
      }
   
      [Fact]
      public void AnInvalidNameIsRefusedAndTheDeclarationStaysAsItWas()
      {
         IMetaObjectStub pou = CreatePouInProject(Declaration);
         PELTELOR.ElreVia.AutoDeclare.AutoDeclare autoDeclare = ModelFor(pou, "2nd speed", "INT");

         // The model reports the name error before Apply runs; Apply then throws an
         // ApplicationException, or a derived one, whose message contains the rejected name.
         Assert.NotNull(autoDeclare.GetItemError(AutoDeclareItems.Name));
         Exception refused = Assert.ThrowsAny<ApplicationException>(() => autoDeclare.Apply());
         Assert.Contains("2nd speed", refused.Message);
         Assert.Equal(Declaration, DeclarationText(pou));
      }

      [Fact]
      public void ANameDeclaredAlreadyHasItsLineReplaced()
      {
         IMetaObjectStub pou = CreatePouInProject(Declaration);
         PELTELOR.ElreVia.AutoDeclare.AutoDeclare autoDeclare = ModelFor(pou, "nState", "DINT");
         autoDeclare.Apply();

         // The existing nState line is rewritten with the new type in place; no second nState line
         // is added.
         Assert.Equal("FUNCTION_BLOCK FB_Axis\nVAR_INPUT\n\tbEnable : BOOL;\nEND_VAR\nVAR\n\tnState : DINT;\nEND_VAR\n", DeclarationText(pou));
      }

      [Fact]
      public void AConstantGoesToAVarConstantSectionThatIsAddedWhereThereIsNone()
      {
         IMetaObjectStub pou = CreatePouInProject(Declaration);
         PELTELOR.ElreVia.AutoDeclare.AutoDeclare autoDeclare = ModelFor(pou, "nMax", "INT");
         autoDeclare.SetInitValue("100");
         // Going by this test's expectation, the third flag makes the variable a constant; the
         // first two stay false.
         autoDeclare.SetFlags(false, false, true);
         autoDeclare.Apply();

         // The baseline has no VAR CONSTANT section, so a new one is appended after the last
         // END_VAR and the existing sections stay unchanged.
         Assert.Equal(Declaration + "VAR CONSTANT\n\tnMax : INT := 100;\nEND_VAR\n", DeclarationText(pou));
      }
}
}
