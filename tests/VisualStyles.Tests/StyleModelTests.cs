using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualStyles.Editor;
using Xunit;

namespace VisualStyles.Tests
{
   public class StyleModelTests
   {
      static StyleModelTests()
      {
         VisualStylesTests.UsePlugInsBesideTests();
      }

      /// <summary>The style editor's model (the one 669 opens a style file with) reads the test's style, finds it valid
      /// and saves it; the repository reads the saved file back with its entries.</summary>
      [Fact]
      public void TheStyleEditorsModelLoadsChecksAndSavesAStyleThatTheRepositoryReadsBack()
      {
         var model = new StyleModel();
         model.Initialize(false);
         model.Load(VisualStylesTests.StyleFile);
         string stPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "styledef.xml");
         Directory.CreateDirectory(Path.GetDirectoryName(stPath));
         try
         {
            Assert.Null(model.Validate());
            Assert.True(model.Save(stPath));
            Assert.False(model.Modified);

            var repository = ComponentManager.Singleton.GetSystemInstance<IVisualizationStylesRepository>();
            IVisualizationStyle style = repository.CreateVisualizationStyle(stPath);
            Assert.Equal("Blue", style.Identification.Name);
            IVisualizationStyleEntry entry;
            Assert.True(style.TryGetEntry("Border-Width", out entry));
            Assert.Equal(3, Convert.ToInt32(entry.Value));
         }
         finally
         {
            Directory.Delete(Path.GetDirectoryName(stPath), true);
         }
      }
      /// <summary>The style editor's control and model, created by their type guids as the styles editor (669) does:
      /// the control shows the loaded style's name on its general page.</summary>
      [Fact]
      public void TheStyleEditorsControlShowsTheLoadedStyle()
      {
         // The general page lists the installed styles as base styles.
         var control = LoadedStyleControl(out _);

         Assert.Contains(AllControls(control.Control), c => c is TextBox && c.Text == "Blue");
      }

      /// <summary>The style control's style properties page (as 669 creates it): a colour entry's value cell edited
      /// through the page's tree-table view (the column's editor opened on the cell, a colour chosen, the edit ended)
      /// gives the entry that colour in the style's model.</summary>
      [Fact]
      public void AColourSetInTheStylePropertiesPagesCellIsTheEntrysColourInTheModel()
      {
         var control = LoadedStyleControl(out IStyleContentModel model);
         using (var form = new Form())
         {
            form.Controls.Add(control.Control);
            form.Show();
            Application.DoEvents();
            TreeTableView view = AllControls(control.Control).OfType<TreeTableView>().Single(v => v.Parent is StyleControlStyles);
            view.ExpandAll();
            TreeTableViewNode row = Enumerable.Range(0, view.VisibleRowCount).Select(view.GetNodeAtRow)
               .Single(node => view.GetModelNode(node).GetValue(1) is Color color && color.ToArgb() == Color.FromArgb(255, 0, 0, 255).ToArgb());

            row.BeginEdit(1);
            ((ComboBox)view.ActiveControl).SelectedItem = Color.Aquamarine;
            row.EndEdit(1, false);

            StyleDataEntry entry = ((StyleModel)model).DataModel.Entries.Single(e => e.Name == "Element-Frame-Color");
            Assert.Equal(Color.Aquamarine.ToArgb(), ((Color)entry.Value).ToArgb());
         }
      }

      /// <summary>The style editor's control and model, created by their type guids as the styles editor (669) does, the
      /// model loaded with the try style and handed to the control.</summary>
      private static IStyleContentControl LoadedStyleControl(out IStyleContentModel model)
      {
         VisualStylesTests.StartedRepository();
         var control = ComponentManager.Singleton.CreateInstance<IStyleContentControl>(new Guid("{E5A4A9F3-449E-41d6-BC76-7766FE97E319}"));
         model = ComponentManager.Singleton.CreateInstance<IStyleContentModel>(new Guid("{DB613CB4-4201-4cf8-9EA0-CA46EED465CA}"));
         model.Initialize(false);
         model.Load(VisualStylesTests.StyleFile);
         control.SetModel(model);
         return control;
      }

      private static IEnumerable<Control> AllControls(Control parent)
      {
         foreach (Control child in parent.Controls)
         {
            yield return child;
            foreach (Control grandChild in AllControls(child))
               yield return grandChild;
         }
      }
   }
}
