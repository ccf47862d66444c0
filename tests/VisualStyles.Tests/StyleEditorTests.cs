using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualStyles.Editor;
using Xunit;

namespace VisualStyles.Tests
{
   /// <summary>The style editor as the visual styles editor (669) opens a style: the control and the model created by
   /// their type guids, the file read by the model's parser, the model handed to the control.</summary>
   public class StyleEditorTests
   {
      static readonly Guid StyleContentControl = new Guid("{E5A4A9F3-449E-41d6-BC76-7766FE97E319}");
      static readonly Guid StyleContentModel = new Guid("{DB613CB4-4201-4cf8-9EA0-CA46EED465CA}");

      static StyleEditorTests()
      {
         VisualStylesTests.UsePlugInsBesideTests();
      }

      static IEnumerable<T> FindControls<T>(Control parent) where T : Control
      {
         foreach (Control child in parent.Controls)
         {
            if (child is T found)
               yield return found;
            foreach (T inner in FindControls<T>(child))
               yield return inner;
         }
      }

      static IEnumerable<ITreeTableNode> Descendants(ITreeTableNode node)
      {
         for (int i = 0; i < node.ChildCount; i++)
         {
            ITreeTableNode child = node.GetChild(i);
            yield return child;
            foreach (ITreeTableNode inner in Descendants(child))
               yield return inner;
         }
      }

      [Fact]
      public void AStyleFileOpensInTheEditorWhoseEntriesPageListsItsEntriesAndAnEditedColourReachesTheModel()
      {
         string stFolder = Path.Combine(Path.GetTempPath(), "sty-" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(stFolder);
         string stFile = Path.Combine(stFolder, "Blue.visustyle.xml");
         File.Copy(VisualStylesTests.StyleFile, stFile);
         try
         {
            IVisualizationStylesRepository repository = VisualStylesTests.StartedRepository.Value;
            var control = ComponentManager.Singleton.CreateInstance<IStyleContentControl>(StyleContentControl);
            var model = ComponentManager.Singleton.CreateInstance<IStyleContentModel>(StyleContentModel);
            model.Load(stFile);
            control.SetModel(model);

            StyleControlStyles entriesPage = FindControls<StyleControlStyles>(control.Control).Single();
            TreeTableView view = FindControls<TreeTableView>(entriesPage).Single();
            List<ITreeTableNode> nodes = Descendants(view.Model.Sentinel).ToList();
            ITreeTableNode frameColor = nodes.Single(node => node.GetValue(1) is Color color && color.ToArgb() == Color.FromArgb(255, 0, 0, 255).ToArgb());
            Assert.Contains(nodes, node => node.GetValue(1) is Color color && color.ToArgb() == Color.FromArgb(128, 0, 255, 0).ToArgb());
            Assert.Contains(nodes, node => "Standard".Equals(node.GetValue(0)) && node.GetValue(1) is ColorFont font && font.Font.Bold);
            Assert.Contains(nodes, node => "Width".Equals(node.GetValue(0)) && "3".Equals(node.GetValue(1)?.ToString()));
            Assert.False(model.Modified);

            frameColor.SetValue(1, Color.FromArgb(255, 255, 0, 0));

            Assert.True(model.Modified);
            Assert.True(model.Save(stFile));
            IVisualizationStyle saved = repository.CreateVisualizationStyle(stFile);
            IVisualizationStyleEntry entry;
            Assert.True(saved.TryGetEntry("Element-Frame-Color", out entry));
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), ((Color)entry.Value).ToArgb());
         }
         finally
         {
            Directory.Delete(stFolder, true);
         }
      }
   }
}
