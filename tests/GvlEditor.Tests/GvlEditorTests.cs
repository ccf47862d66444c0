/*
 * Drives the GVL editor, its diff viewer, the settings-tree helper, the configuration command, the
 * task-local editor and the network properties page as the host would, creating each part through
 * ComponentManager by its type guid. Each test loads its own in-memory project, adds lists through
 * the shared object manager and keeps its project handle apart from the other tests. Views get
 * their list through SetObject, sit in a shown Form and reload; the test then works their controls
 * directly or through reflection. The result is read back from the object manager, not from the
 * view, so the test checks what reached the stored list.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _3S.ElreVia.ProjectCompare;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLEditor;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace GvlEditor.Tests
{
   /// <summary>The GVL editor (part 238), which the host opens on a global variable list (413).</summary>
   public class GvlEditorTests
   {
      /// <summary>
      /// Type guids through which ComponentManager.CreateInstance builds each part under test; the
      /// result is cast to the interface the test drives, so each guid must match the part that
      /// implements that interface.
      /// </summary>
      private static readonly Guid GVLEditorFactoryTypeGuid = new Guid("{3CBD6D6E-5E95-49f4-9EE1-58BD286F4FBC}");
      private static readonly Guid GVLEmbeddedDiffViewerFactoryTypeGuid = new Guid("{61109596-8067-46c5-86F2-1DC589F52770}");
      private static readonly Guid NetVarPropertiesDiffViewerHelperTypeGuid = new Guid("{d703aa5b-7108-456e-8efd-07676102fa99}");
      private static readonly Guid TasklocalGVLEditorFactoryTypeGuid = new Guid("{853AB908-1E81-465A-A4CA-BB461E9678AC}");
      private static readonly Guid TasklocalGVLObjectFactoryTypeGuid = new Guid("{0FEC7831-5426-4F7D-98E2-36DD92E28ADF}");
      private static readonly Guid NetVarPropertiesControlFactoryTypeGuid = new Guid("{5E681329-858F-4b28-8F8B-9E57F2E0541B}");
      private static readonly Guid GVLObjectTypeGuid = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");
      /// <summary>
      /// Shared declaration with \n line ends; editor text is compared only after \r\n is turned
      /// into \n, so the comparisons hold whichever line end the text area uses.
      /// </summary>
      private const string Declaration = "VAR_GLOBAL\n  nCount : INT;\nEND_VAR";

      /// <summary>
      /// Runs once, before any test touches ObjectMgr: the component manager looks for the parts
      /// and the test host doubles in the test assembly's own folder, with plug-ins in that same
      /// folder.
      /// </summary>
      static GvlEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(GvlEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Fetched from the singleton on each use, so all tests share one object manager and every
      /// project they load stays open beside the others; the handle each test keeps tells them
      /// apart.
      /// </summary>
      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>A project holding a GVL that the host created by its type guid.</summary>
      private static Guid AddGvl(string stDeclaration, out int nHandle, bool bParameterList = false)
      {
         // Each call loads a fresh project from a minimal XML stream into the temp folder and
         // hands back its handle.
         nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         return AddGvl(nHandle, stDeclaration, bParameterList);
      }

      private static Guid AddGvl(int nHandle, string stDeclaration, bool bParameterList)
      {
         // ParameterList is on version 3 of the interface, hence this cast; the diff tests vary
         // only this flag between lists that are otherwise equal.
         var gvl = (IGVLObject3)ComponentManager.Singleton.CreateInstance(GVLObjectTypeGuid);
         ((ITextVarDeclObject)gvl.Interface).TextDocument.Text = stDeclaration;
         gvl.ParameterList = bParameterList;
         // Adds the list at the project's root (parent Guid.Empty) under a new guid. Later
         // GetObjectToRead calls need this guid together with nHandle.
         return ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), gvl, "GVL", -1);
      }

      /// <summary>
      /// Depth-first search: a control that is a T is returned itself, else the first match found
      /// by walking its children in order, else null. For form → panel → SynEdTextArea, the panel
      /// yields the text area and the form passes it on.
      /// </summary>
      private static T Find<T>(Control control) where T : Control =>
         control as T ?? control.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);

      [Fact]
      public void TheEditorOpensOnTheListsDeclarationAndALineTypedReachesTheList()
      {
         Guid objectGuid = AddGvl(Declaration, out int nHandle);
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(GVLEditorFactoryTypeGuid);
         // The factory takes a plain global list with exactly one embedded declaration object.
         Assert.True(factory.AcceptsObjectType(typeof(IGVLObject), new[] { typeof(IVarDeclObject) }));

         using (var form = new Form())
         {
            IEditorView view = factory.Create();
            var editor = (IEditor)view;
            // SetObject gives the view its project and list; Reload, once the form is shown and
            // its controls exist, fills the text area from the stored list.
            editor.SetObject(nHandle, objectGuid);
            view.Control.Dock = DockStyle.Fill;
            form.Controls.Add(view.Control);
            form.Show();
            editor.Reload();

            SynEdTextArea area = Find<SynEdTextArea>(view.Control);
            Assert.Equal(Declaration, area.Text.Replace("\r\n", "\n"));
            // Declaration.IndexOf("END_VAR") is 27, since "VAR_GLOBAL\n" takes 11 characters and "
            // nCount : INT;\n" takes 16. An empty selection there is a caret, so setting
            // SelectedText inserts the new line just before END_VAR.
            area.Select(Declaration.IndexOf("END_VAR"), 0);
            area.SelectedText = "  bReady : BOOL;\n";
            // Save writes the text area back into the list; the read after the using block sees
            // the result through the object manager.
            editor.Save(true);
         }

         var saved = (IGVLObject)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object;
         Assert.Equal("VAR_GLOBAL\n  nCount : INT;\n  bReady : BOOL;\nEND_VAR", ((ITextVarDeclObject)saved.Interface).TextDocument.Text.Replace("\r\n", "\n"));
      }
   
      [Fact]
      public void TheFactoryTakesGlobalListsWithOneDeclarationButNoTaskLocalList()
      {
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(GVLEditorFactoryTypeGuid);
         // Rejected: a task-local list, which has its own editor factory further down, a list with
         // two embedded declarations, and a null embedded-type array.
         Assert.False(factory.AcceptsObjectType(typeof(ITasklocalGVLObject), new[] { typeof(IVarDeclObject) }));
         Assert.False(factory.AcceptsObjectType(typeof(IGVLObject), new[] { typeof(IVarDeclObject), typeof(IVarDeclObject) }));
         Assert.False(factory.AcceptsObjectType(typeof(IGVLObject), null));
      }

      /// <summary>As the project compare does for two lists: the settings pane is shown only where the settings differ.</summary>
      [Fact]
      public void TheDiffViewerShowsTheSettingsOnlyWhereTheListsSettingsDiffer()
      {
         // Three lists in one project. left and same both have ParameterList false and other has
         // it true; all declarations are equal, so only the settings differ, and only in the
         // second pair.
         Guid leftGuid = AddGvl(Declaration, out int nHandle);
         Guid sameGuid = AddGvl(nHandle, Declaration, false);
         Guid otherGuid = AddGvl(nHandle, Declaration, true);
         var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(GVLEmbeddedDiffViewerFactoryTypeGuid);

         // (sameGuid, false) expects the settings pane hidden because the settings match;
         // (otherGuid, true) expects it shown because ParameterList differs.
         foreach (var (rightGuid, bShown) in new[] { (sameGuid, false), (otherGuid, true) })
         {
            using (var form = new Form())
            {
               IEmbeddedDiffViewer viewer = factory.Create(nHandle, leftGuid, nHandle, rightGuid, false, false, false, "Left", "Right");
               form.Controls.Add(viewer.EmbeddedControl);
               form.Show();
               viewer.UpdateContents(false);
               // Single() requires exactly one SplitContainer directly inside the embedded
               // control; its Visible flag after UpdateContents is the state of the settings pane.
               Assert.Equal(bShown, viewer.EmbeddedControl.Controls.OfType<SplitContainer>().Single().Visible);
            }
         }
      }

      /// <summary>
      /// The settings tree that the NVL editor (181) fills through the helper: a row with a setter takes the other side's
      /// differing value and gives it back on the next accept, and writes it into the list; a row without one takes nothing.
      /// </summary>
      [Fact]
      public void ASettingsRowWithASetterTogglesTheOtherSidesValueAndWritesItIntoTheList()
      {
         var helper = (INetVarPropertiesDiffViewerHelper)ComponentManager.Singleton.CreateInstance(NetVarPropertiesDiffViewerHelperTypeGuid);
         // Two root trees built the same way, left with false and right with true, so every row
         // differs between them.
         INetVarMetaDataNode left = helper.CreateRootNode("Properties"), right = helper.CreateRootNode("Properties");
         foreach (var (node, bValue) in new[] { (left, false), (right, true) })
         {
            // Parameters carries a setter onto IGVLObject3.ParameterList; Enabled is added without
            // one, and Slot holds a fresh guid on each side.
            node.Add<IGVLObject3, bool>("Parameters", bValue, (gvl, v) => gvl.ParameterList = v);
            node.Add("Enabled", bValue);
            node.Add("Slot", Guid.NewGuid());
         }
         // ChildNodes keep the order of Add: 0 is Parameters, 1 is Enabled, 2 is Slot.
         var leftRow = (INetVarMetaDataNode)left.ChildNodes[0];
         var rightRow = (INetVarMetaDataNode)right.ChildNodes[0];

         // Only the row with a setter can take the other side's value; the Enabled row, which has
         // none, cannot.
         Assert.True(leftRow.CanAcceptSingle(rightRow));
         Assert.False(((INetVarMetaDataNode)left.ChildNodes[1]).CanAcceptSingle((INetVarMetaDataNode)right.ChildNodes[1]));
         // The first accept returns false, yet it takes the right side's True into the left label;
         // the second gives back the left side's own False, so repeated accepts toggle between the
         // two sides.
         Assert.False(leftRow.AcceptSingle(rightRow));
         Assert.Equal("Parameters - True", leftRow.GetString());
         leftRow.AcceptSingle(rightRow);
         Assert.Equal("Parameters - False", leftRow.GetString());
         // The guid row is of the kind shown only where the sides differ, and the two fresh guids
         // differ.
         Assert.IsAssignableFrom<IDiffGenericNodeShowOnlyIfDifferent>(left.ChildNodes[2]);

         var list = new Mock<IGVLObject3>();
         // SetupProperty turns ParameterList into a stored property on the mock, so the value that
         // AssignValue writes through the row's setter can be read back.
         list.SetupProperty(gvl => gvl.ParameterList);
         ((IDiffGenericNodeWithSimpleValue)leftRow).AssignValue(list.Object, true);
         Assert.True(list.Object.ParameterList);
      }

      /// <summary>
      /// The configuration command collects one entry for each instance of an incompletely addressed variable, but none
      /// inside the list itself or already declared there; the entries are declared in the list's VAR_CONFIG section.
      /// </summary>
      [Fact]
      public void TheConfigurationEntriesOfIncompleteAddressesAreCollectedAndDeclaredInTheList()
      {
         // The list already declares PLC_PRG.fb2.x in its VAR_CONFIG section, so that instance
         // must not be collected a second time.
         Guid objectGuid = AddGvl("VAR_CONFIG\n  PLC_PRG.fb2.x AT %I* : BOOL;\nEND_VAR\n", out int nHandle);
         var list = (IGVLObject)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object;
         // Builds a mocked variable whose address reports the given Incomplete flag and prints as
         // %I*, which is the address text the declared entry carries.
         IVariable Variable(string stName, bool bIncomplete)
         {
            var address = new Mock<IDirectVariable>();
            address.Setup(a => a.Incomplete).Returns(bIncomplete);
            address.Setup(a => a.ToString()).Returns("%I*");
            return Mock.Of<IVariable>(v => v.Name == stName && v.Address == address.Object);
         }
         // The list's signature, named GVL, holds the entry it already declares; the POU signature
         // holds x with an incomplete address and y with a complete one.
         IVariable[] gvlVariables = { Variable("PLC_PRG.fb2.x", true) }, fbVariables = { Variable("x", true), Variable("y", false) };
         ISignature gvlSignature = Mock.Of<ISignature>(s => s.Name == "GVL" && s.All == gvlVariables);
         ISignature fbSignature = Mock.Of<ISignature>(s => s.GetFlag(SignatureFlag.POU) && s.All == fbVariables);
         var context = new Mock<ICompileContext8>();
         // The host reads all signatures of a compile context through its version 13.
         context.As<ICompileContext13>().Setup(c => c.AllSignatures).Returns(new[] { fbSignature, gvlSignature });
         IVariable[] variables;
         ISignature[] signatures;
         // The POU has three instances. Traced: PLC_PRG.fb1.x is collected; PLC_PRG.fb2.x is
         // already declared in the list; GVL.fb3.x lies inside the list itself; y is complete in
         // every instance. That leaves the single expected entry.
         context.Setup(c => c.InstancePaths(fbSignature, out variables, out signatures, true, false, true)).Returns(new[] { "PLC_PRG.fb1", "PLC_PRG.fb2", "GVL.fb3" });

         var declarations = new AddAllInstancePathsVarConfig().CollectVariableDeclarations(context.Object, Mock.Of<IPreCompileContext>(), gvlSignature);
         Assert.Equal(new[] { "PLC_PRG.fb1.x" }, declarations.Select(d => d.Name));

         ((IVarDeclObject2)list.Interface).Declare(declarations.Single());
         // Declare appends the entry, indented by a tab, to the VAR_CONFIG section after the line
         // already there; only the start of the text is checked.
         Assert.StartsWith("VAR_CONFIG\n  PLC_PRG.fb2.x AT %I* : BOOL;\n\tPLC_PRG.fb1.x AT %I* : BOOL;", ((ITextVarDeclObject)list.Interface).TextDocument.Text.Replace("\r\n", "\n"));
      }
   
      /// <summary>
      /// The task-local list's editor, in the primary project: it offers the tasks of the task configuration beside the
      /// list, and the task the user chooses becomes the list's write task.
      /// </summary>
      [Fact]
      public void TheTasklocalEditorOffersTheTasksBesideTheListAndTheChosenOneWritesIt()
      {
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         // The task-local editor works on the primary project, so the host's project manager is
         // told this handle. The field is static, so later tests in the run see it as well.
         GvlObject.Tests.TestProjectManager.PrimaryHandle = nHandle;
         Guid deviceGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IObject>(), "Device", -1);
         var taskConfig = new Mock<ITaskConfigObject>();
         Guid configGuid = ObjectMgr.AddObject(nHandle, deviceGuid, Guid.NewGuid(), taskConfig.Object, "Tasks", -1);
         var task = new Mock<ITaskObject>();
         task.Setup(t => t.Name).Returns("MainTask");
         // The task needs its guid from AddObject before its MetaObject can be set up to point at
         // its own place in the tree.
         Guid taskGuid = ObjectMgr.AddObject(nHandle, configGuid, Guid.NewGuid(), task.Object, "MainTask", -1);
         task.Setup(t => t.MetaObject).Returns(ObjectMgr.GetObjectToRead(nHandle, taskGuid));
         // The configuration hands the editor this one task, named MainTask.
         taskConfig.Setup(c => c.Tasks).Returns(new[] { task.Object });
         // Built by the task-local factory with no arguments, not by the GVL type guid, so the
         // object is an ITasklocalGVLObject.
         var list = (IGVLObject)((IObjectFactory)ComponentManager.Singleton.CreateInstance(TasklocalGVLObjectFactoryTypeGuid)).Create(new string[0]);
         ((ITextVarDeclObject)list.Interface).TextDocument.Text = Declaration;
         Guid listGuid = ObjectMgr.AddObject(nHandle, deviceGuid, Guid.NewGuid(), list, "GVL_Local", -1);
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(TasklocalGVLEditorFactoryTypeGuid);
         Assert.True(factory.AcceptsObjectType(typeof(ITasklocalGVLObject), new[] { typeof(IVarDeclObject) }));

         using (var form = new Form())
         {
            IEditorView view = factory.Create();
            ((IEditor)view).SetObject(nHandle, listGuid);
            form.Controls.Add(view.Control);
            form.Show();
            ((IEditor)view).Reload();
            Assert.Equal(Declaration, Find<SynEdTextArea>(view.Control).Text.Replace("\r\n", "\n"));
            ComboBox tasks = Find<IconComboBox>(view.Control);
            // The combo box's first item is not a task of the configuration and is skipped; the
            // items after it are the tasks, here only MainTask.
            Assert.Equal(new[] { "MainTask" }, tasks.Items.Cast<IconComboBoxItem>().Skip(1).Select(item => item.Text));

            tasks.SelectedIndex = 1;
            // In WinForms, setting SelectedIndex in code does not raise SelectionChangeCommitted,
            // which fires only for a user's choice. The protected OnSelectionChangeCommitted is
            // therefore invoked by reflection to run the editor's handler that writes the list.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(tasks, new object[] { EventArgs.Empty });
         }
         // Read after the form is disposed: the guid of the chosen task is stored as the list's
         // write task.
         Assert.Equal(taskGuid, ((ITasklocalGVLObject)ObjectMgr.GetObjectToRead(nHandle, listGuid).Object).GuidTaskForWriteAccess);
      }
   
      /// <summary>
      /// The network settings page that the host's properties dialog asks the factory for: none for a list that is not in an
      /// application; for a list in an application it offers the target's protocols, and an identifier typed reaches the list.
      /// </summary>
      [Fact]
      public void TheNetworkPageIsOfferedInAnApplicationAndAnIdentifierTypedReachesTheList()
      {
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         // A target with one protocol, UDP, which the page reaches through the application that
         // holds the list.
         var target = Mock.Of<INetVarTargetSettings>(t => t.ProtocolCount == 1 && t.GetProtocolNames() == new System.Collections.ArrayList { "UDP" });
         Guid applicationGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IApplicationObject2>(a => a.NetVarTargetSettings == target), "App", -1);
         var gvl = (IGVLObject)ComponentManager.Singleton.CreateInstance(GVLObjectTypeGuid);
         ((ITextVarDeclObject)gvl.Interface).TextDocument.Text = Declaration;
         Guid objectGuid = ObjectMgr.AddObject(nHandle, applicationGuid, Guid.NewGuid(), gvl, "GVL", -1);
         Guid deviceGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IObject>(), "Device", -1);
         // A second list under a plain device, outside any application: for this one the factory
         // offers no page and returns null.
         Guid looseGuid = ObjectMgr.AddObject(nHandle, deviceGuid, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(GVLObjectTypeGuid), "GVL_Device", -1);
         var factory = (IPropertiesEditorViewFactory)ComponentManager.Singleton.CreateInstance(NetVarPropertiesControlFactoryTypeGuid);
         Assert.Null(factory.Create(ObjectMgr.GetMetaObjectStub(nHandle, looseGuid)));

         IMetaObject toModify = null;
         var editor = new Mock<IEditor>();
         editor.Setup(e => e.GetObjectToRead()).Returns(() => ObjectMgr.GetObjectToRead(nHandle, objectGuid));
         // The first GetObjectToModify call caches its modifiable copy in toModify, so every edit
         // the page makes lands on the one copy that the test commits afterwards. Reads go to the
         // stored object each time.
         editor.Setup(e => e.GetObjectToModify()).Returns(() => toModify = toModify ?? ObjectMgr.GetObjectToModify(nHandle, objectGuid));
         using (var form = new Form())
         {
            IPropertiesEditorView page = factory.Create(ObjectMgr.GetMetaObjectStub(nHandle, objectGuid));
            ((IPropertiesEditorView2)page).Initialize(editor.Object, new Button(), new Button());
            form.Controls.Add(page.Control);
            form.Show();
            ((IEditor)page).Reload();
            // Fetches a non-public instance field of the page control by name; if that name is
            // absent, GetField returns null and the GetValue call throws.
            Control Field(string stName) => (Control)page.Control.GetType().GetField(stName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page.Control);
            Assert.Contains("UDP", ((ComboBox)Field("_comboBoxNetworktype")).Items.Cast<object>());
            // Text typed into the identifier box is written into the modifiable copy.
            Field("_textBoxListIdentifier").Text = "7";
         }
         // SetObject stores the modified copy into the project, so a fresh read shows the
         // identifier.
         ObjectMgr.SetObject(toModify, true, null);
         Assert.Equal("7", ((IGVLObject2)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object).NetVarProperties.ListIdentifier);
      }
   }
}
