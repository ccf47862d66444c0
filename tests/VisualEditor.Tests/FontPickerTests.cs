/*
 * Builds a FontPicker over two mocked named fonts and checks how its named and explicit selections
 * follow each other, and how often SelectedFontChanged fires. The static constructor sets the
 * component manager's folders and asks for a fresh guid, as the host does at its start, so the
 * plug-ins folder is loaded before the picker is made.
 */
using System;
using System.Drawing;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualEditor.Tests
{
   public class FontPickerTests
   {
      static FontPickerTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(FontPickerTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         ComponentManager.Singleton.TryCreateInstance(Guid.NewGuid());
      }

      /// <summary>
      /// Size and style are fixed and only identifier and name vary. Two calls with the same
      /// identifier therefore give distinct objects that the picker must match by identifier.
      /// </summary>
      private static INamedFontDescription NamedFont(string stIdentifier, string stName)
      {
         var font = new Mock<INamedFontDescription>();
         font.SetupGet(f => f.Identifier).Returns(stIdentifier);
         font.SetupGet(f => f.Name).Returns(stName);
         font.SetupGet(f => f.Size).Returns(12);
         font.SetupGet(f => f.Style).Returns(FontStyle.Regular);
         return font.Object;
      }

      /// <summary>The property view's font picker (created from its designer resources) offers the visualization's
      /// named fonts, the first one chosen; a named font is chosen again by its identifier, and an explicit font
      /// becomes the chosen one beside them, each change reported.</summary>
      [Fact]
      public void ThePickerHandsBackTheChosenFont()
      {
         INamedFontDescription standard = NamedFont("Font-Standard", "Arial");
         INamedFontDescription heading = NamedFont("Font-Heading", "Tahoma");
         using (var picker = new FontPicker(new[] { standard, heading }))
         {
            int nChanges = 0;
            EventHandler onChanged = (s, e) => nChanges++;
            picker.SelectedFontChanged += onChanged;
            // The handler is attached after construction, so the first font being chosen is not
            // counted as a change.
            Assert.Same(standard, picker.NamedFontSelection);

            // This is a new object with the heading's identifier; the picker hands back its own
            // listed instance.
            picker.NamedFontSelection = NamedFont("Font-Heading", "Tahoma");
            Assert.Same(heading, picker.NamedFontSelection);
            // A chosen named font also serves as the explicit selection.
            Assert.Same(heading, picker.ExplicitFontSelection);

            var explicitFont = new Mock<IFontDescription>();
            explicitFont.SetupGet(f => f.Name).Returns("Courier New");
            explicitFont.SetupGet(f => f.Size).Returns(16);
            explicitFont.SetupGet(f => f.Style).Returns(FontStyle.Bold);
            // A font that is not among the named fonts clears the named selection.
            picker.ExplicitFontSelection = explicitFont.Object;
            Assert.Null(picker.NamedFontSelection);
            Assert.Same(explicitFont.Object, picker.ExplicitFontSelection);
            // Two changes were reported: the named font chosen by identifier, then the explicit
            // font.
            Assert.Equal(2, nChanges);
            // Keeps the handler delegate reachable until the count has been checked.
            GC.KeepAlive(onChanged);
         }
      }
   }
}
