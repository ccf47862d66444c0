/*
 * Exercises the image page in a POU's properties and the POUImageProperty it edits. Each test gets
 * a host editor on a fresh POU from IECTextEditorTests.CreatePouInProject. GiveThePouAnImage adds
 * an image through the host's modifiable object and commits it, and OpenPage builds the page from
 * its factory on that host. ImageOfThePou reads the committed property back through the object
 * manager. The first test reloads the page after the POU changes; the others save the host before
 * reading what the page wrote.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUImage;
using PELTELOR.ElreVia.POUObject;
using Xunit;

namespace IECTextEditor.Tests
{
   /// <summary>The POU image (part 400): its page in a POU's properties and the image property it edits.</summary>
   public class POUImageTests
   {
      /// <summary>
      /// Type guid the component manager resolves to the page's factory.
      /// </summary>
      private static readonly Guid POUImagePropertyControlFactoryTypeGuid = new Guid("{7C869E0B-C34F-400f-85EE-BBE096EC0AAC}");
      private const string Declaration = "FUNCTION_BLOCK FB_Lamp\nVAR_INPUT\n  bOn : BOOL;\nEND_VAR";

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      static POUImageTests()
      {
         ComponentManager.SetRootFolder(System.IO.Path.GetDirectoryName(typeof(POUImageTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The host finds the page's factory by its type guid and opens the page on the POU.</summary>
      private static IPropertiesEditorView OpenPage(TestPouDeclarationEditor host, Form form)
      {
         var factory = (IPropertiesEditorViewFactory)ComponentManager.Singleton.CreateInstance(POUImagePropertyControlFactoryTypeGuid);
         Assert.True(factory.AcceptsObjectType(typeof(POUObject), null));
         // The page is created with no argument, initialised on the host and shown in the form,
         // and only then reloaded from the POU.
         IPropertiesEditorView page = factory.Create(null);
         page.Initialize(host);
         form.Controls.Add(page.Control);
         form.Show();
         ((POUImagePropertyControl)page).Reload();
         return page;
      }

      /// <summary>
      /// Controls.Find searches all descendants by name, and Single throws unless exactly one
      /// control has that name, so each lookup also checks that the name is unique.
      /// </summary>
      private static T Find<T>(Control control, string stName) where T : Control => (T)control.Controls.Find(stName, true).Single();

      /// <summary>A 40×20 picture at 96 dpi (as a loaded file has one): white on the left half, (200,100,40) on the right half.</summary>
      private static Bitmap TwoColourPicture()
      {
         var bitmap = new Bitmap(40, 20);
         bitmap.SetResolution(96, 96);
         // Columns 0 to 19 are white and 20 to 39 coloured, so x=4 hits the white half and x=28
         // the coloured half, both here and in the 32-pixel scaled copy.
         for (int x = 0; x < 40; ++x)
            for (int y = 0; y < 20; ++y)
               bitmap.SetPixel(x, y, x < 20 ? Color.White : Color.FromArgb(200, 100, 40));
         return bitmap;
      }

      private static void GiveThePouAnImage(TestPouDeclarationEditor host)
      {
         // The property goes onto the host's modifiable object and Save(true) commits it, so a
         // later Reload and ImageOfThePou both see it.
         host.GetObjectToModify().AddProperty(new POUImageProperty { OriginalImage = TwoColourPicture() });
         host.Save(true);
      }

      /// <summary>
      /// The cast leaves null when the stored POU has no image property, which the unselect test
      /// asserts.
      /// </summary>
      private static POUImageProperty ImageOfThePou(TestPouDeclarationEditor host) =>
         (POUImageProperty)ObjectMgr.GetObjectToRead(host.ProjectHandle, host.ObjectGuid).GetProperty(POUImageProperty.Guid);

      [Fact]
      public void ThePageShowsNoneForAPouWithoutImageAndThePousImageScaledTo32()
      {
         TestPouDeclarationEditor host = IECTextEditorTests.CreatePouInProject(Declaration);
         using (var form = new Form())
         {
            IPropertiesEditorView page = OpenPage(host, form);
            Assert.True(Find<Label>(page.Control, "_noneLabel").Visible);
            Assert.False(Find<PictureBox>(page.Control, "_pictureBox").Visible);

            GiveThePouAnImage(host);
            ((POUImagePropertyControl)page).Reload();

            PictureBox pictureBox = Find<PictureBox>(page.Control, "_pictureBox");
            Assert.True(pictureBox.Visible);
            Assert.False(Find<Label>(page.Control, "_noneLabel").Visible);
            // The 40×20 picture is scaled to 32×32; x=28 of 32 still falls in the coloured right
            // half.
            Assert.Equal(new Size(32, 32), pictureBox.Image.Size);
            Assert.Equal(Color.FromArgb(200, 100, 40).ToArgb(), ((Bitmap)pictureBox.Image).GetPixel(28, 16).ToArgb());
         }
      }

      [Fact]
      public void MakeTransparentReachesThePouAndClearsItsWhitePixelsButAReloadWritesNothing()
      {
         TestPouDeclarationEditor host = IECTextEditorTests.CreatePouInProject(Declaration);
         GiveThePouAnImage(host);
         using (var form = new Form())
         {
            IPropertiesEditorView page = OpenPage(host, form);
            var checkBox = Find<CheckBox>(page.Control, "_makeTransparentCheckBox");
            Assert.False(checkBox.Checked);
            Assert.False(Find<Button>(page.Control, "_transparentColorButton").Enabled);

            // Checking the box enables the colour button and clears the white pixel at (4,16) to
            // alpha 0 in the shown image, before anything is saved.
            checkBox.Checked = true;
            Assert.True(Find<Button>(page.Control, "_transparentColorButton").Enabled);
            Assert.Equal(0, ((Bitmap)Find<PictureBox>(page.Control, "_pictureBox").Image).GetPixel(4, 16).A);
            // The save commits the checkbox's MakeTransparent to the stored property.
            host.Save(true);
            Assert.True(ImageOfThePou(host).MakeTransparent);

            // The page reads the POU again; the checkbox it sets writes nothing back.
            ((POUImageProperty)host.GetObjectToModify().GetProperty(POUImageProperty.Guid)).MakeTransparent = false;
            ((POUImagePropertyControl)page).Reload();
            Assert.False(checkBox.Checked);
            // Saving again still leaves false, so setting the checkbox during Reload did not write
            // true back.
            host.Save(true);
            Assert.False(ImageOfThePou(host).MakeTransparent);
         }
      }

      [Fact]
      public void UnselectingTheBitmapRemovesThePropertyFromThePou()
      {
         TestPouDeclarationEditor host = IECTextEditorTests.CreatePouInProject(Declaration);
         GiveThePouAnImage(host);
         using (var form = new Form())
         {
            IPropertiesEditorView page = OpenPage(host, form);
            var link = Find<LinkLabel>(page.Control, "_unselectBitmapLinkLabel");
            // LinkLabel offers no public click, so invoking its protected OnLinkClicked with the
            // first link raises LinkClicked as a click would.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            host.Save(true);

            Assert.Null(ImageOfThePou(host));
            // The none label shows again without a Reload.
            Assert.True(Find<Label>(page.Control, "_noneLabel").Visible);
         }
      }

      [Fact]
      public void TheFadedImageLightensEachChannelByAQuarterOverTheGrayAndStaysWhereItWasWhite()
      {
         // The property is built alone, not attached to a POU, with transparency on.
         var property = new POUImageProperty { OriginalImage = TwoColourPicture(), MakeTransparent = true };

         var faded = (Bitmap)property.FadedImage;
         // The coloured pixel (200,100,40) is expected to fade to an opaque (163,138,123), while
         // the white half stays transparent.
         Assert.Equal(Color.FromArgb(255, 163, 138, 123).ToArgb(), faded.GetPixel(28, 16).ToArgb());
         Assert.Equal(0, faded.GetPixel(4, 16).A);

         // A new transparency colour drops the images made with the old one.
         property.TransparencyColor = Color.FromArgb(200, 100, 40);
         // With the coloured pixel as the transparency colour, the white half turns opaque and the
         // coloured half transparent.
         Assert.Equal(255, ((Bitmap)property.RenderedImage).GetPixel(4, 16).A);
         Assert.Equal(0, ((Bitmap)property.RenderedImage).GetPixel(28, 16).A);
      }
   }
}
