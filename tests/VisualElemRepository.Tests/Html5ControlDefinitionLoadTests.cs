using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using Xunit;

namespace VisualElemRepository.Tests
{
   /// <summary>An HTML5 control's definition file as the control editor and the repository load it.</summary>
   public class Html5ControlDefinitionLoadTests
   {
      static Html5ControlDefinitionLoadTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(Html5ControlDefinitionLoadTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// A control whose texts are in a list of its own name (GaugeTexts), opened in the editor's data model and saved:
      /// the saved definition still names that list.
      /// </summary>
      [Fact]
      public void AControlWithItsOwnTextListKeepsItWhenLoadedAndSaved()
      {
         string stFolder = Path.Combine(Path.GetTempPath(), "html5control-" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(stFolder);
         try
         {
            string stData = Path.Combine(Path.GetDirectoryName(typeof(Html5ControlDefinitionLoadTests).Assembly.Location), "Data");
            string stControl = Path.Combine(stFolder, "control.xml");
            File.WriteAllText(stControl, File.ReadAllText(Path.Combine(stData, "control.xml"))
               .Replace("<ControlText>ControlTexts</ControlText>", "<ControlText>GaugeTexts</ControlText>"));
            File.WriteAllText(Path.Combine(stFolder, "GaugeTexts.csv"),
               File.ReadAllText(Path.Combine(stData, "ControlTexts.csv")).Replace("ControlTexts", "GaugeTexts"), Encoding.Unicode);
            Html5ControlEditorJobTests.ReadyHost(stFolder);

            var model = new Html5ControlDataModel();
            model.Load(stControl);
            Assert.True(model.Save(stControl));

            Assert.Equal("GaugeTexts", Html5ControlParser.ParseFileToDataModel(stControl, false).ControlTextlist);
         }
         finally
         {
            ProfileTestProjectManager.TestPrimaryProject = null;
            Directory.Delete(stFolder, true);
         }
      }

      /// <summary>
      /// A definition whose XML declaration names no encoding (UTF-8 by XML's rule), holding its control properties as
      /// the control's serializer writes them: it loads.
      /// </summary>
      [Fact]
      public void ADefinitionWithoutAnEncodingInItsDeclarationLoadsItsControlProperties()
      {
         string stFolder = Path.Combine(Path.GetTempPath(), "html5definition-" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(stFolder);
         try
         {
            var model = new Html5ControlDataModel { Name = "Gauge", DisplayName = "Gauge", Company = "Maker", VersionString = "1.0.0.0" };
            string stXml;
            using (var stream = new MemoryStream())
            {
               new Html5ControlSerializer(model, Encoding.UTF8).Save(stream);
               stXml = Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF');
            }
            Assert.Contains("<ControlProperties>", stXml);
            string stDefinition = Path.Combine(stFolder, "Gauge.html5control");
            File.WriteAllText(stDefinition, Regex.Replace(stXml, @"^<\?xml[^>]*\?>", "<?xml version=\"1.0\"?>"));

            Html5ControlDataModel loaded = Html5ControlParser.ParseFileToDataModel(stDefinition, false);

            Assert.Equal("Gauge", loaded.Name);
            Assert.Equal("Maker", loaded.Company);
         }
         finally
         {
            Directory.Delete(stFolder, true);
         }
      }
   }
}
