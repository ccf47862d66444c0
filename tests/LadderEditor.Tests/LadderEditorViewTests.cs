/*
 * Opens the ladder editor, the ladder diff viewer and the ladder option page the way the host
 * does: through factories created by type GUID, inside real Windows Forms. Each project test first
 * builds a project with a POU that has one network, contact bStart and coil bMotor. It then makes
 * a change through the editor or the viewer and, after the form is disposed, reads the POU back
 * with GetObjectToRead, so only what was stored in the project counts. The static constructor must
 * point the component manager at the test folder before any factory is created.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ELREVIA.LadderEditor.Controls;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Layout.Elements;
using PELTELOR.ELREVIA.LadderObject.Layout.RenderingAttributes;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUObject;
using Xunit;

namespace LadderEditor.Tests
{
   /// <summary>The ladder editor as the host opens it for a POU with a ladder body: through its factory, inside the POU editor.</summary>
   public class LadderEditorViewTests
   {
      private static readonly Guid LadderPOUEditorFactoryTypeGuid = new Guid("{669A9B8F-7EFF-4F33-B5A2-B0B5BC8CEC33}");
      private static readonly Guid POUObjectFactoryTypeGuid = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
      private const string LadderImplementationObjectFactoryTypeGuid = "{9CB75521-CC3E-44E6-A4F7-E66D155FADA2}";
      /// <summary>
      /// Declares the two BOOL variables that the network's operands use.
      /// </summary>
      private const string Declaration = "PROGRAM PLC_PRG\nVAR\n  bStart : BOOL;\n  bMotor : BOOL;\nEND_VAR";

      static LadderEditorViewTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LadderEditorViewTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// The system-wide object manager; every test uses it, and each loaded project gets its own
      /// handle.
      /// </summary>
      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>A project with a POU whose ladder body is one network: contact bStart, coil bMotor.</summary>
      private static Guid CreateLadderPouInProject(out int nHandle)
      {
         // Loads an almost empty project from memory. The returned handle addresses that project
         // in every later object manager call.
         nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTypeGuid);
         // The factory takes its arguments as strings: the second picks the ladder body factory,
         // the fourth is the declaration text, and the last is the application level as a number.
         var pou = (IPOUObject)factory.Create(new[] { "", LadderImplementationObjectFactoryTypeGuid, "", Declaration, ((int)POULevel.Application).ToString() });
         // Adds the POU at the project root; the returned guid identifies it from here on.
         Guid objectGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), pou, "PLC_PRG", -1);
         // The body is changed on the object obtained for modification and is stored back into the
         // project by the SetObject call below.
         IMetaObject metaObject = ObjectMgr.GetObjectToModify(nHandle, objectGuid);
         var network = new Network("Start", string.Empty, string.Empty, string.Empty, false, new Sequence(new ILadderElement[] {
            new Contact(new Operand("bStart", string.Empty, Modifier.None)),
            new Coil(new Operand("bMotor", string.Empty, Modifier.None)) }));
         ((ILadderImplementationObject)((IPOUObject)metaObject.Object).Implementation).SetModels(new LadderDataModel(new[] { network }), null);
         ObjectMgr.SetObject(metaObject, true, null);
         return objectGuid;
      }

      /// <summary>
      /// Depth-first search: returns the control itself if it is a T, otherwise the first match
      /// among its children, or null if there is none.
      /// </summary>
      private static T Find<T>(Control control) where T : Control =>
         control as T ?? control.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);

      /// <summary>
      /// Flattens a layout tree into the element followed by all its descendants. Only elements
      /// that enumerate children are descended into; leaves contribute themselves alone.
      /// </summary>
      private static ILayoutElementBase[] All(ILayoutElementBase element) =>
         new[] { element }.Concat((element as System.Collections.Generic.IEnumerable<ILayoutElementBase>)?.SelectMany(All) ?? Enumerable.Empty<ILayoutElementBase>()).ToArray();

      [Fact]
      public void TheHostOpensTheLadderEditorForALadderPouWithItsNetworkAndAnEditedOperandReachesThePou()
      {
         Guid objectGuid = CreateLadderPouInProject(out int nHandle);
         using (var form = new Form { Width = 900, Height = 500 })
         {
            var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(LadderPOUEditorFactoryTypeGuid);
            // The factory must accept a POU with a declaration and a ladder body before it creates
            // the view.
            Assert.True(factory.AcceptsObjectType(typeof(IPOUObject), new[] { typeof(PELTELOR.ElreVia.VarDeclObject.IVarDeclObject), typeof(LadderImplementationObject) }));
            IEditorView view = factory.Create();
            ((IEditor)view).SetObject(nHandle, objectGuid);
            view.Control.Dock = DockStyle.Fill;
            form.Controls.Add(view.Control);
            form.Show();
            ((IEditor)view).Reload();
            // Lets queued window messages run before the layout is inspected.
            Application.DoEvents();

            // The POU editor hosts the ladder editor as its implementation view.
            var ladderEditor = (PELTELOR.ELREVIA.LadderEditor.LadderEditor)((IPOUEditor)view).ImplementationEditorView;
            LadderControl control = Find<LadderControl>(ladderEditor.Control);
            ILayoutElementBase[] elements = All(control.CurrentLayout);
            // The network's own layout is the single container whose path has an empty element
            // path; there is exactly one because the model has one network.
            ILayoutElementBase networkLayout = Assert.Single(elements, e => e.Path != null && e.Path.ElementPath.Length == 0 && e is IContainerElement);
            Assert.Contains(elements, e => e.RenderingAttributes.ContainsKey(GraphicalElement.Glyph) && (Glyph)e.RenderingAttributes[GraphicalElement.Glyph] == Glyph.Contact);
            Assert.Contains(elements, e => e.RenderingAttributes.ContainsKey(GraphicalElement.Glyph) && (Glyph)e.RenderingAttributes[GraphicalElement.Glyph] == Glyph.Coil);
            // The contact's operand text is produced from the current data model.
            Assert.Contains(elements, e => e is IDynamicTextElement text && text.GetContent(control.CurrentDM) == "bStart");
            // The control paints its layout (the painter visits every element).
            using (var picture = new System.Drawing.Bitmap(control.Width, control.Height))
            {
               // Drawing into a bitmap runs the painter without a visible screen; this step passes
               // as long as nothing throws.
               control.DrawToBitmap(picture, new System.Drawing.Rectangle(0, 0, picture.Width, picture.Height));
            }

            ILadderImplementationObject body = ladderEditor.GetImplementationObject(false);
            // The path of the first element of the first network, which is the contact.
            ILadderPath contactPath = body.IdentificationModel.GetPath(body.DataModel.Networks[0].Sequence.Elements[0]);
            // Renames the contact's operand; the Save call that follows writes the editor's model
            // back into the POU.
            ladderEditor.ChangeTextOfItem("bRun", contactPath.WithPart(LadderPathPart.Operand), false);
            ((IEditor)view).Save(true);
         }

         var pou = (IPOUObject)ObjectMgr.GetObjectToRead(nHandle, objectGuid).Object;
         LadderDataModel model = ((ILadderImplementationObject)pou.Implementation).DataModel;
         // The contact has the new operand and the coil keeps its own.
         Assert.Equal("bRun", ((Contact)model.Networks.Single().Sequence.Elements[0]).Operand.Expression);
         Assert.Equal("bMotor", ((Coil)model.Networks.Single().Sequence.Elements[1]).Operand.Expression);
      }

      /// <summary>The POU diff viewer as the project compare creates it for two ladder POUs: the network only the right one has
      /// is shown as a difference, and accepting it brings it into the left POU.</summary>
      [Fact]
      public void TheDiffViewerOfTwoLadderPousTakesTheNetworkOnlyTheRightOneHasIntoTheLeft()
      {
         Guid leftGuid = CreateLadderPouInProject(out int nHandle);
         // A second, separate project with the same POU. Its network is then joined by one more,
         // which the left project does not have.
         Guid rightGuid = CreateLadderPouInProject(out int nRightHandle);
         IMetaObject right = ObjectMgr.GetObjectToModify(nRightHandle, rightGuid);
         var rightBody = (ILadderImplementationObject)((IPOUObject)right.Object).Implementation;
         var added = new Network("Lamp", string.Empty, string.Empty, string.Empty, false, new Sequence(new ILadderElement[] {
            new Contact(new Operand("bStop", string.Empty, Modifier.None)),
            new Coil(new Operand("bLamp", string.Empty, Modifier.None)) }));
         // Keeps the right POU's own first network and appends the Lamp network after it.
         rightBody.SetModels(new LadderDataModel(new[] { rightBody.DataModel.Networks[0], added }), null);
         ObjectMgr.SetObject(right, true, null);

         var factory = (_3S.ElreVia.ProjectCompare.IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(new Guid("{825A00D6-28ED-4791-81B0-F5F655B5C51F}"));
         // The left project and object come first, then the right ones.
         var viewer = factory.Create(nHandle, leftGuid, nRightHandle, rightGuid, false, false, false, "left", "right");
         using (var form = new Form { Width = 900, Height = 500 })
         {
            viewer.EmbeddedControl.Dock = DockStyle.Fill;
            form.Controls.Add(viewer.EmbeddedControl);
            form.Show();
            // Fills the viewer with the differences before stepping through them.
            viewer.UpdateContents(false);
            Application.DoEvents();

            var ladderViewer = Find<PELTELOR.ELREVIA.LadderEditor.Compare.LadderEmbeddedDiffViewer>(viewer.EmbeddedControl);
            Assert.True(ladderViewer.CanNextDiff);
            // Moves to the first difference, the added network, and accepts it into the left side,
            // which marks the viewer dirty.
            ladderViewer.NextDiff();
            ladderViewer.AcceptSingle();
            Assert.True(ladderViewer.IsDirty());
            // After Finish, the check below finds the accepted network in the left POU that is
            // read from the project.
            ladderViewer.Finish(true);
         }

         LadderDataModel model = ((ILadderImplementationObject)((IPOUObject)ObjectMgr.GetObjectToRead(nHandle, leftGuid).Object).Implementation).DataModel;
         // The left POU now holds its own network followed by Lamp.
         Assert.Equal(2, model.Networks.Length);
         Assert.Equal("bLamp", ((Coil)model.Networks[1].Sequence.Elements[1]).Operand.Expression);
      }

      /// <summary>The count of accepted changes that the project compare reads from the ladder diff viewer (all kinds of change by
      /// default) takes in the network accepted there.</summary>
      [Fact]
      public void TheDiffViewerCountsAnAcceptedNetworkAmongAllChanges()
      {
         Guid leftGuid = CreateLadderPouInProject(out int nHandle);
         Guid rightGuid = CreateLadderPouInProject(out int nRightHandle);
         IMetaObject right = ObjectMgr.GetObjectToModify(nRightHandle, rightGuid);
         var rightBody = (ILadderImplementationObject)((IPOUObject)right.Object).Implementation;
         rightBody.SetModels(new LadderDataModel(new[] { rightBody.DataModel.Networks[0], new Network("Lamp", string.Empty, string.Empty, string.Empty, false,
            new Sequence(new ILadderElement[] { new Coil(new Operand("bLamp", string.Empty, Modifier.None)) })) }), null);
         ObjectMgr.SetObject(right, true, null);

         var factory = (_3S.ElreVia.ProjectCompare.IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(new Guid("{825A00D6-28ED-4791-81B0-F5F655B5C51F}"));
         var viewer = factory.Create(nHandle, leftGuid, nRightHandle, rightGuid, false, false, false, "left", "right");
         using (var form = new Form { Width = 900, Height = 500 })
         {
            form.Controls.Add(viewer.EmbeddedControl);
            form.Show();
            viewer.UpdateContents(false);
            var ladderViewer = Find<PELTELOR.ELREVIA.LadderEditor.Compare.LadderEmbeddedDiffViewer>(viewer.EmbeddedControl);
            ladderViewer.NextDiff();
            // Nothing is accepted yet, even though the viewer stands on the difference.
            Assert.Equal(0, ladderViewer.GetAcceptionCount());

            ladderViewer.AcceptSingle();

            // The single accepted network counts as one change.
            Assert.Equal(1, ladderViewer.GetAcceptionCount());
         }
      }

      /// <summary>The option page as the host's options dialog creates and saves it (the editor reads the options when it opens).</summary>
      [Fact]
      public void TheOptionPageShowsTheLadderOptionsAndSavesAChangedOne()
      {
         var optionEditor = (PELTELOR.ElreVia.Core.Options.IOptionEditor)ComponentManager.Singleton.CreateInstance(new Guid("{5D1B8C2E-7A43-4F69-9E05-C3A2B4D6E871}"));
         using (Control page = optionEditor.CreateControl())
         {
            // Finds the check box by control name anywhere within the page.
            CheckBox networkTitles = page.Controls.Find("_checkboxNwTitle", true).Cast<CheckBox>().Single();
            Assert.Equal("Show network titles", networkTitles.Text);
            // The check box starts from the stored option value.
            Assert.Equal(PELTELOR.ELREVIA.LadderEditor.OptionsHelper.ShowNetworkTitle, networkTitles.Checked);
            bool before = networkTitles.Checked;
            networkTitles.Checked = !before;
            string message = null;
            Control failed = null;
            // Save returns true and writes the toggled check box back to the stored option.
            Assert.True(optionEditor.Save(page, ref message, ref failed));
            Assert.Equal(!before, PELTELOR.ELREVIA.LadderEditor.OptionsHelper.ShowNetworkTitle);
            // Restores the stored value, so the toggle does not carry over into later tests in the
            // same process.
            PELTELOR.ELREVIA.LadderEditor.OptionsHelper.ShowNetworkTitle = before;
         }
      }
   }
}
