/*
 * Drives the structured-text editor factories end to end through the component manager. Each test
 * creates a POU with POUEditorTests.CreatePouInProject, sometimes adds a method, action or
 * property accessor under it through the object manager, and opens the matching editor view in a
 * real form. It then edits the single text area found in the view's control tree, saves, and reads
 * the stored object back to compare its body. Other tests check which object shapes each factory
 * accepts, call the UndoableReplace generic function, and build the method and action diff
 * viewers. Text is compared after turning CRLF into LF, so the assertions hold for either line
 * ending.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using _3S.ElreVia.ProjectCompare;
using Xunit;

namespace IECTextEditor.Tests
{
   /// <summary>The host's language model utilities, which the action object's dependency bag asks for (not used here).</summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities")]
   public class TestActionLanguageModelUtilities : PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities
   {
      /// <summary>
      /// Any read of the precompile utilities throws NotSupportedException, so this registration
      /// only satisfies the dependency lookup and offers no behaviour.
      /// </summary>
      PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities.PreCompileUtils => throw new NotSupportedException();
   }

   /// <summary>
   /// The ST editor (part 331): its factories, created by the component manager, put the IEC text editor on the body of
   /// a POU or method inside the editor (or diff viewer) of that kind, which the component manager serves.
   /// </summary>
   public class STEditorTests
   {
      /// <summary>
      /// Type GUIDs the component manager resolves through CreateInstance; each result is cast to
      /// the factory or object interface the test needs, and a cast fails at once if a GUID
      /// resolves to something else.
      /// </summary>
      private static readonly Guid STPOUEditorFactoryTypeGuid = new Guid("{C090110A-8624-4118-97BD-42EEB3D75BB4}");
      private static readonly Guid STMethodEditorFactoryTypeGuid = new Guid("{5E45E233-9A5B-4a16-BAED-3F44A770577E}");
      private static readonly Guid STTransitionEditorFactoryTypeGuid = new Guid("{1ECD5773-907C-4994-83F3-4DB1C6D6301E}");
      private static readonly Guid STMethodEmbeddedDiffViewerFactoryTypeGuid = new Guid("{FEC55DAA-6198-4e2c-8D38-118FA811F2E9}");
      private static readonly Guid STActionEditorFactoryTypeGuid = new Guid("{4A5A6239-D146-4962-A6F8-47285E083FDB}");
      private static readonly Guid STActionEmbeddedDiffViewerFactoryTypeGuid = new Guid("{86300A0D-8A73-40b6-8EAF-97BEE1767347}");
      /// <summary>
      /// The method and action object factories below are the ones AddMethod and AddAction use to
      /// build objects with an ST body.
      /// </summary>
      private static readonly Guid ActionObjectFactoryTypeGuid = new Guid("{00393DE5-D8B3-4ff3-845F-37AAB59A22C5}");
      private static readonly Guid STPropertyAccessorEditorFactoryTypeGuid = new Guid("{f8cec5ba-df4b-47c9-bf62-6f3692abd2e0}");
      /// <summary>
      /// Created directly with CreateInstance in the property accessor test, because the accessor
      /// and its ST body are assembled by hand there.
      /// </summary>
      private static readonly Guid PropertyAccessorObjectTypeGuid = new Guid("{792f2eb6-721e-4e64-ba20-bc98351056db}");
      private static readonly Guid STImplementationObjectTypeGuid = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");
      private static readonly Guid MethodObjectFactoryTypeGuid = new Guid("{FE026DD4-7A8C-4957-8914-469AC267B966}");
      /// <summary>
      /// Kept as a string, not a Guid, because it travels inside the string array that the method
      /// and action object factories' Create takes.
      /// </summary>
      private const string STImplementationObjectFactoryTypeGuid = "{CC393387-A21C-4f68-A3E3-84C36951965D}";
      /// <summary>
      /// Three lines: "IF bEnable THEN" (offsets 0 to 15), "  nCount := nCount + 1;" (16 to 39) and
      /// "END_IF" at offset 40. The insert test and the replace test count on these positions.
      /// </summary>
      private const string Body = "IF bEnable THEN\n  nCount := nCount + 1;\nEND_IF";

      /// <summary>
      /// A static constructor runs once, before the first member of the class is used, so the
      /// component manager knows its root and plug-in folder (here the same folder as the test
      /// assembly) before any test reaches ComponentManager.Singleton.
      /// </summary>
      static STEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(STEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Expression-bodied, so each use asks the singleton again instead of holding a cached
      /// manager.
      /// </summary>
      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>
      /// Builds a method through its object factory, whose Create takes an empty string, the
      /// declaration text and the ST body factory GUID in that order. It then overwrites the body
      /// text and registers the method under the project with a fresh GUID, returning that GUID for
      /// the editors and diff viewers. The method diff test calls it twice, giving two objects
      /// named M_Run that differ only by GUID.
      /// </summary>
      private static Guid AddMethod(int nHandle, string stBody)
      {
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(MethodObjectFactoryTypeGuid);
         var method = (IPOUMethodObject)factory.Create(new[] { "", "METHOD M_Run : BOOL\nVAR_INPUT\n  bEnable : BOOL;\nEND_VAR", STImplementationObjectFactoryTypeGuid });
         ((ISTImplementationObject)method.Implementation).TextDocument.Text = stBody;
         return ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), method, "M_Run", -1);
      }

      /// <summary>
      /// Same path as AddMethod, but the action factory takes only the ST body factory GUID and the
      /// action has no declaration text.
      /// </summary>
      private static Guid AddAction(int nHandle, string stBody)
      {
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(ActionObjectFactoryTypeGuid);
         var action = (IActionObject)factory.Create(new[] { STImplementationObjectFactoryTypeGuid });
         ((ISTImplementationObject)action.Implementation).TextDocument.Text = stBody;
         return ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), action, "A_Step", -1);
      }

      /// <summary>As the host opens an object: the factory's view, its object set, shown in a form, loaded.</summary>
      private static IEditorView Open(Guid factoryTypeGuid, int nHandle, Guid objectGuid, Form form)
      {
         IEditorView view = ((IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(factoryTypeGuid)).Create();
         // The view receives the project handle and object GUID before its control is docked and
         // shown. Reload comes last, after the form is visible.
         view.Editor.SetObject(nHandle, objectGuid);
         view.Control.Dock = DockStyle.Fill;
         // The caller owns the form. Disposing it at the end of each using block also disposes
         // this docked control and everything inside it.
         form.Controls.Add(view.Control);
         form.Show();
         view.Editor.Reload();
         return view;
      }

      /// <summary>
      /// Depth-first walk that stops at each SynEdTextArea without looking inside it and collects
      /// the areas in child order. A leaf that is not an area yields an empty array, so Single() in
      /// the tests fails when a view shows no body area or more than one.
      /// </summary>
      private static SynEdTextArea[] TextAreas(Control control) =>
         control is SynEdTextArea area ? new[] { area } : control.Controls.Cast<Control>().SelectMany(TextAreas).ToArray();

      /// <summary>
      /// Only CRLF pairs become LF; a lone CR is left as it is.
      /// </summary>
      private static string Text(ISTImplementationObject body) => body.TextDocument.Text.Replace("\r\n", "\n");

      [Fact]
      public void TheSTEditorOpensAPouWithItsBodyAndALineTypedThereReachesThePou()
      {
         Guid objectGuid = POUEditorTests.CreatePouInProject("FB_Drive", Body, out int nHandle);
         using (var form = new Form())
         {
            IEditorView view = Open(STPOUEditorFactoryTypeGuid, nHandle, objectGuid, form);
            // Only the nested implementation view's control is searched, so no other text area of
            // the POU editor counts against Single().
            SynEdTextArea bodyArea = TextAreas(((IPOUEditor)view).ImplementationEditorView.Control).Single();
            Assert.Equal(Body, bodyArea.Text.Replace("\r\n", "\n"));

            // Body.IndexOf("END_IF") is 40, the start of the last line, and the selection is
            // empty. The typed line, with its own newline, goes in before END_IF and pushes it
            // down a line.
            bodyArea.Select(Body.IndexOf("END_IF"), 0);
            bodyArea.SelectedText = "  bDone := TRUE;\n";
            view.Editor.Save(true);
         }

         // The check reads the stored object through the object manager after the form and view
         // are gone, so it proves the save reached the POU rather than only the text area.
         var pou = (IPOUObject)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object;
         Assert.Equal("IF bEnable THEN\n  nCount := nCount + 1;\n  bDone := TRUE;\nEND_IF", Text((ISTImplementationObject)pou.Implementation));
      }

      [Fact]
      public void TheSTEditorOpensAMethodInTheHostsMethodEditorAndSavesALineTypedInItsBody()
      {
         POUEditorTests.CreatePouInProject("FB_Drive", Body, out int nHandle);
         Guid objectGuid = AddMethod(nHandle, "M_Run := bEnable;");
         using (var form = new Form())
         {
            IEditorView view = Open(STMethodEditorFactoryTypeGuid, nHandle, objectGuid, form);
            // The ST method factory's view is the host's method editor; its caption is the name
            // given to AddObject in AddMethod.
            Assert.IsAssignableFrom<PELTELOR.ElreVia.MethodEditor.IMethodEditor>(view);
            Assert.Equal("M_Run", view.Caption);
            SynEdTextArea bodyArea = TextAreas(view.Control).Single();
            Assert.Equal("M_Run := bEnable;", bodyArea.Text);

            // An empty selection at offset 0 places the typed line and its newline ahead of the
            // existing assignment.
            bodyArea.Select(0, 0);
            bodyArea.SelectedText = "nCalls := nCalls + 1;\n";
            view.Editor.Save(true);
         }

         var method = (IPOUMethodObject)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object;
         Assert.Equal("nCalls := nCalls + 1;\nM_Run := bEnable;", Text((ISTImplementationObject)method.Implementation));
      }

      [Fact]
      public void TheSTEditorOpensAnActionInTheActionEditorAndSavesALineTypedInItsBody()
      {
         POUEditorTests.CreatePouInProject("FB_Drive", Body, out int nHandle);
         Guid objectGuid = AddAction(nHandle, "nStep := 1;");
         using (var form = new Form())
         {
            IEditorView view = Open(STActionEditorFactoryTypeGuid, nHandle, objectGuid, form);
            SynEdTextArea bodyArea = TextAreas(view.Control).Single();
            Assert.Equal("nStep := 1;", bodyArea.Text);
            // Selecting at Text.Length appends. The leading "\n" starts the new statement on its
            // own line, giving "nStep := 1;\nnStep := 2;".
            bodyArea.Select(bodyArea.Text.Length, 0);
            bodyArea.SelectedText = "\nnStep := 2;";
            view.Editor.Save(true);
         }

         var action = (IActionObject)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object;
         Assert.Equal("nStep := 1;\nnStep := 2;", Text((ISTImplementationObject)action.Implementation));
      }

      /// <summary>The accessor of a property in ST: 437's accessor editor, its declaration above the IEC text editor on the body.</summary>
      [Fact]
      public void TheSTEditorOpensAPropertyAccessorWithItsDeclarationAndBody()
      {
         // The accessor comes straight from CreateInstance and is given its declaration text and a
         // fresh ST body object by hand before it is added under the POU.
         var accessor = (IPropertyAccessorObject)ComponentManager.Singleton.CreateInstance(PropertyAccessorObjectTypeGuid);
         ((ITextVarDeclObject)accessor.Interface).TextDocument.Text = "VAR\nEND_VAR";
         accessor.Implementation = (ISTImplementationObject)ComponentManager.Singleton.CreateInstance(STImplementationObjectTypeGuid);
         ((ISTImplementationObject)accessor.Implementation).TextDocument.Text = "Get := nSpeed;";
         POUEditorTests.CreatePouInProject("FB_Drive", Body, out int nHandle);
         Guid objectGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), accessor, "Get", -1);
         using (var form = new Form())
         {
            // The cast exposes both nested views, the declaration's and the body's, so each can be
            // searched on its own.
            var view = (PELTELOR.ElreVia.PropertyEditor.IPropertyAccessorEditor)Open(STPropertyAccessorEditorFactoryTypeGuid, nHandle, objectGuid, form);
            SynEdTextArea bodyArea = TextAreas(view.ImplementationEditorView.Control).Single();
            // The body is a single line and has no line break to normalise, unlike the two-line
            // declaration checked next.
            Assert.Equal("Get := nSpeed;", bodyArea.Text);
            Assert.Equal("VAR\nEND_VAR", TextAreas(view.InterfaceEditorView.Control).Single().Text.Replace("\r\n", "\n"));
            bodyArea.Select(bodyArea.Text.Length, 0);
            bodyArea.SelectedText = "\nnReads := nReads + 1;";
            view.Save(true);
         }

         var stored = (IPropertyAccessorObject)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object;
         Assert.Equal("Get := nSpeed;\nnReads := nReads + 1;", Text((ISTImplementationObject)stored.Implementation));
      }

      /// <summary>
      /// The host's find and replace reaches the body through the ST editor's generic function: a replacement at a
      /// position of the body's text answers true; a line the body does not hold, false; another function, nothing.
      /// </summary>
      [Fact]
      public void TheUndoableReplaceFunctionReplacesInTheBodyAndAnswersFalseForAnUnknownLine()
      {
         Guid objectGuid = POUEditorTests.CreatePouInProject("FB_Drive", Body, out int nHandle);
         using (var form = new Form())
         {
            IEditorView view = Open(STPOUEditorFactoryTypeGuid, nHandle, objectGuid, form);
            IEditorView bodyView = ((IPOUEditor)view).ImplementationEditorView;
            var stEditor = (IGenericInterfaceExtensionProvider)bodyView.Editor;
            // The line id comes from the stored object, not from the view. Index 1 is the second
            // line, "  nCount := nCount + 1;", as the expected text below bears out.
            long nLineId = ((ISTImplementationObject)((IPOUObject)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object).Implementation).TextDocument.GetLineId(1);
            Assert.True(stEditor.IsFunctionAvailable("UndoableReplace"));
            Assert.False(stEditor.IsFunctionAvailable("Rename"));
            // A null function name throws ArgumentNullException instead of answering false.
            Assert.Throws<ArgumentNullException>(() => stEditor.IsFunctionAvailable(null));

            // CombinePosition joins the line id with column 2. Six characters from there are
            // "nCount" at the start of the assignment, and they become "nTotal" while the
            // right-hand nCount stays. The answer comes back as the text of the result document's
            // root.
            Assert.Equal("true", stEditor.CallFunction("UndoableReplace", Replace(PositionHelper.CombinePosition(nLineId, 2), 6, "nTotal")).DocumentElement.InnerText);
            // The test relies on no line having an id 1000 above the real one. For such a position
            // the function answers "false" instead of throwing.
            Assert.Equal("false", stEditor.CallFunction("UndoableReplace", Replace(PositionHelper.CombinePosition(nLineId + 1000, 0), 1, "x")).DocumentElement.InnerText);
            // For a name that is not supported, the root of the returned document holds empty
            // text, neither true nor false.
            Assert.Equal("", stEditor.CallFunction("Rename", Replace(0, 0, "")).DocumentElement.InnerText);
            // The replacement is read from the view's text area, since nothing here saves it to
            // the stored POU.
            Assert.Equal("IF bEnable THEN\n  nTotal := nCount + 1;\nEND_IF", TextAreas(bodyView.Control).Single().Text.Replace("\r\n", "\n"));
         }
      }

      /// <summary>
      /// Wraps position, length and replacement in an Input element with one child each. The values
      /// go in without escaping, so a replacement holding &lt; or &amp; makes LoadXml throw.
      /// </summary>
      private static XmlDocument Replace(long nPosition, int nLength, string stReplacement)
      {
         var doc = new XmlDocument();
         doc.LoadXml($"<Input><nPosition>{nPosition}</nPosition><nLength>{nLength}</nLength><stReplacement>{stReplacement}</stReplacement></Input>");
         return doc;
      }

      /// <summary>The host picks the factory by the object's kind and its embedded objects, in their order.</summary>
      [Fact]
      public void EachFactoryTakesItsKindWithADeclarationThenAnSTBodyOrAnSTBodyAlone()
      {
         var pouFactory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(STPOUEditorFactoryTypeGuid);
         var transitionFactory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(STTransitionEditorFactoryTypeGuid);
         var methodDiffFactory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(STMethodEmbeddedDiffViewerFactoryTypeGuid);
         // Order counts: the declaration type comes first and the ST body second. The reversed
         // array, a null array and a foreign object type are all refused.
         Type[] declAndBody = { typeof(IVarDeclObject), typeof(ISTImplementationObject) };
         Assert.True(pouFactory.AcceptsObjectType(typeof(IPOUObject), declAndBody));
         Assert.False(pouFactory.AcceptsObjectType(typeof(IPOUObject), new[] { typeof(ISTImplementationObject), typeof(IVarDeclObject) }));
         Assert.False(pouFactory.AcceptsObjectType(typeof(IPOUObject), null));
         Assert.True(methodDiffFactory.AcceptsObjectType(typeof(IPOUMethodObject), declAndBody));
         Assert.False(methodDiffFactory.AcceptsObjectType(typeof(IPOUObject), declAndBody));
         // The transition factory takes a body alone and refuses the declaration-plus-body shape
         // that the POU and method factories need.
         Assert.True(transitionFactory.AcceptsObjectType(typeof(ITransitionObject), new[] { typeof(ISTImplementationObject) }));
         Assert.False(transitionFactory.AcceptsObjectType(typeof(ITransitionObject), declAndBody));
      }

      /// <summary>As the project compare does for two methods: the ST diff factory's viewer, the host's method viewer around the bodies' diff.</summary>
      [Fact]
      public void TheMethodDiffViewerComparesTheBodiesOfTwoMethods()
      {
         POUEditorTests.CreatePouInProject("FB_Drive", Body, out int nHandle);
         Guid leftGuid = AddMethod(nHandle, "M_Run := bEnable;");
         Guid rightGuid = AddMethod(nHandle, "M_Run := bEnable;\nnCalls := nCalls + 1;");
         var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(STMethodEmbeddedDiffViewerFactoryTypeGuid);
         // Both sides are methods in the same project; the labels passed last come back through
         // LeftLabel and RightLabel.
         IEmbeddedDiffViewer viewer = factory.Create(nHandle, leftGuid, nHandle, rightGuid, false, false, false, "Left", "Right");
         Assert.IsAssignableFrom<PELTELOR.ElreVia.MethodEditor.IMethodEmbeddedDiffViewer>(viewer);
         // The right body adds a line to the left one, so after UpdateContents there is at least
         // one difference to step to.
         viewer.UpdateContents(false);
         Assert.True(viewer.CanNextDiff);
         Assert.Equal("Right", viewer.RightLabel);
      }

      /// <summary>As the project compare does for two actions: the action editor's viewer around the bodies' diff.</summary>
      [Fact]
      public void TheActionDiffViewerComparesTheBodiesOfTwoActions()
      {
         POUEditorTests.CreatePouInProject("FB_Drive", Body, out int nHandle);
         Guid leftGuid = AddAction(nHandle, "nStep := 1;\nbDone := FALSE;");
         // The right action repeats the left one's two lines and adds "nStep := 2;", so the
         // comparison finds one added line.
         Guid rightGuid = AddAction(nHandle, "nStep := 1;\nbDone := FALSE;\nnStep := 2;");
         var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(STActionEmbeddedDiffViewerFactoryTypeGuid);
         IEmbeddedDiffViewer viewer = factory.Create(nHandle, leftGuid, nHandle, rightGuid, false, false, false, "Left", "Right");
         Assert.IsAssignableFrom<PELTELOR.ElreVia.ActionEditor.IActionEmbeddedDiffViewer>(viewer);
         viewer.UpdateContents(false);
         Assert.True(viewer.CanNextDiff);
         Assert.Equal("Left", viewer.LeftLabel);
      }
   }
}
