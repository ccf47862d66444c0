using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using Xunit;

namespace VisualElemRepository.Tests
{
   public class VisualElemRepositoryTests
   {
      /// <summary>The plug-ins (the repository and the parts it references) sit beside the tests.</summary>
      static VisualElemRepositoryTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualElemRepositoryTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The compiler's attribute provider of the visualization code conversion: the element interface
      /// attributes, the converter's attributes and pragmas, and the conversion's own attribute names.</summary>
      [Fact]
      public void TheCodeConversionAttributeProviderListsTheAttributesTheConverterKnows()
      {
         var provider = (IAttributeProvider)ComponentManager.Singleton.CreateInstance(new Guid("{C0708C3E-34E4-4C5B-B371-914D77360831}"));

         string[] names = provider.ProvidedAttributes.Select(a => a.Name).ToArray();

         Assert.Contains("visualelementinterface_explicitely", names);
         Assert.Contains("visualelementinterface_omit", names);
         Assert.Contains("ieccodeconversion_character_array", names);
         Assert.Contains("visucodeconversion_typenodecrcid", names);
         Assert.Contains("ieccodeconversion_publish", names);
      }

      /// <summary>The hash over an installed HTML5 control's folder: the files the tools maintain (description, icons,
      /// translated texts) leave it as it is, a changed content file changes it; the full hash takes them all.</summary>
      [Fact]
      public void TheHtml5ControlHashServiceHashesTheControlsFolderWithoutTheToolMaintainedFiles()
      {
         var service = (IHtml5ControlHashService)ComponentManager.Singleton.CreateInstance(new Guid("{E7597524-2F26-4EC4-90DD-BF2882BCD876}"));
         string stFolder = Path.Combine(Path.GetTempPath(), "html5control-" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(stFolder);
         try
         {
            File.WriteAllText(Path.Combine(stFolder, "control.js"), "function paint() {}");
            File.WriteAllText(Path.Combine(stFolder, "description"), "<Description/>");
            var control = new InstalledControl { ElementRootPath = stFolder };

            string stHash = service.CalculateHash(control).StringRepresentation;
            string stFull = ((Html5ControlHashService)service).CalculateHashFull(control).StringRepresentation;
            Assert.StartsWith("1,", stHash);
            Assert.Equal(2 + 64, stHash.Length);
            Assert.NotEqual(stHash, stFull);

            File.WriteAllText(Path.Combine(stFolder, "description"), "<Description>changed by the editor</Description>");
            Assert.Equal(stHash, service.CalculateHash(control).StringRepresentation);
            Assert.NotEqual(stFull, ((Html5ControlHashService)service).CalculateHashFull(control).StringRepresentation);

            File.WriteAllText(Path.Combine(stFolder, "control.js"), "function paint() { return 1; }");
            Assert.NotEqual(stHash, service.CalculateHash(control).StringRepresentation);
            Assert.Throws<ArgumentNullException>(() => service.CalculateHash(null));
         }
         finally
         {
            Directory.Delete(stFolder, true);
         }
      }

      /// <summary>The check of an HTML5 control's description, as the control editor runs it before saving: a valid
      /// description passes; the first failing part is reported, with what it fails on.</summary>
      [Fact]
      public void TheHtml5ControlCheckerRefusesTheFirstInvalidPartOfADescription()
      {
         var checker = (IHtml5ControlDataModelChecker2)ComponentManager.Singleton.CreateInstance(new Guid("{DAB3BAB3-3464-49C4-BD95-578E375A42F9}"));
         var description = new ControlDescription();
         checker.Validate(description);
         Assert.Null(checker.DisplayNameError(description));

         description.Image = "images/icon.png";
         Assert.Contains("images/icon.png", Assert.Throws<Html5ControlDataModelCheckerException>(() => checker.Validate(description)).Message);
         description.Image = "icon.png";

         description.Name = "a/b";
         description.VersionString = "one";
         Assert.Contains("/", Assert.Throws<Html5ControlDataModelCheckerException>(() => checker.Validate(description)).Message);
         description.Name = "__LEGACY__";
         Assert.NotNull(checker.NameError(description));
         description.Name = "Gauge";
         Assert.NotNull(checker.VersionError(description));
         description.VersionString = "1.0.0.0";

         description.Category.SelectedItem = " ";
         Assert.NotNull(checker.CategoryError(description));
         description.DisplayName = "";
         Assert.NotNull(checker.DisplayNameError(description));
      }

      /// <summary>A library's profile switch updates, as its attributes list them ("name:version;..."): each becomes a
      /// change description of its kind (visualization updates keep the checksum text without a prefix, library
      /// updates are prefixed); an entry without a version, or one newer than the library, is refused.</summary>
      [Fact]
      public void TheProfileUpdatesAttributeBecomesOneChangeDescriptionPerEntry()
      {
         var helper = new ProfileGlobalUpdatesAttributeHelper();
         helper.AddUpdatesFromAttribute("VisuElems", "Maker", new Version(4, 2, 0, 0), "FrameUpdater:4.1.0.0;LineUpdater:3.5", "MoveLibrary:4.2.0.0");

         string[] infos = helper.ResultingUpdates.Select(u => u.CompatibilityRelevantInfo).ToArray();
         Assert.Equal(new[] { "FrameUpdater,VisuElems,Maker,4.1.0.0", "LineUpdater,VisuElems,Maker,3.5", "UpdateLibrariesMoveLibrary,VisuElems,Maker,4.2.0.0" }, infos);

         Assert.Throws<InvalidVisuUpdateAttributeException>(() => helper.AddUpdatesFromAttribute("VisuElems", "Maker", new Version(4, 2), "FrameUpdater", null));
         Assert.Throws<InvalidVisuUpdateAttributeException>(() => helper.AddUpdatesFromAttribute("VisuElems", "Maker", new Version(4, 2), "FrameUpdater:5.0", null));
         Assert.Throws<InvalidVisuUpdateAttributeException>(() => helper.AddUpdatesFromAttribute("VisuElems", "Maker", new Version(4, 2), "FrameUpdater:new", null));
      }

      /// <summary>An HTML5 control's definition file made for the test, read through the repository's parser as the
      /// repository reads an installed control, and written back by the control's serializer: the general information
      /// survives the round trip; a definition without its general part, or with a root of another name, is
      /// refused.</summary>
      [Fact]
      public void AnHtml5ControlDefinitionIsReadThroughTheParserAndWrittenBackByTheSerializer()
      {
         string stFolder = Path.Combine(Path.GetTempPath(), "html5definition-" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(stFolder);
         try
         {
            string stDefinition = Path.Combine(stFolder, "Gauge.html5control");
            File.WriteAllText(stDefinition,
               "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
               "<Html5Control>\n" +
               "  <General>\n" +
               "    <Name>Gauge</Name>\n" +
               "    <DisplayName>Round gauge</DisplayName>\n" +
               "    <Company>Maker</Company>\n" +
               "    <Version>1.2.0.0</Version>\n" +
               "    <Description>A round gauge</Description>\n" +
               "    <Image>gauge.png</Image>\n" +
               "    <File>gauge.js</File>\n" +
               "    <File>gauge.css</File>\n" +
               "    <Category>Measurement</Category>\n" +
               "  </General>\n" +
               "</Html5Control>\n");

            Html5ControlDataModel model = Html5ControlParser.ParseFileToDataModel(stDefinition, false);
            Assert.Equal(new[] { "Gauge", "Round gauge", "Maker", "1.2.0.0", "A round gauge", "gauge.png", "Measurement" },
               new[] { model.Name, model.DisplayName, model.Company, model.VersionString, model.Description, model.Image, model.Category.SelectedItem });
            Assert.Equal(new[] { "gauge.js", "gauge.css" }, model.AdditionalFiles);

            using (var stream = new MemoryStream())
            {
               new Html5ControlSerializer(model, System.Text.Encoding.UTF8).Save(stream);
               stream.Position = 0;
               Html5ControlDataModel reread = new Html5ControlParser(stream, stFolder, false).ParseHtml5ControlDataModel();
               Assert.Equal(new[] { model.Name, model.DisplayName, model.Company, model.VersionString, model.Description, model.Image, model.Category.SelectedItem },
                  new[] { reread.Name, reread.DisplayName, reread.Company, reread.VersionString, reread.Description, reread.Image, reread.Category.SelectedItem });
               Assert.Equal(model.AdditionalFiles, reread.AdditionalFiles);
            }

            File.WriteAllText(stDefinition, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Html5Control><ControlProperties/></Html5Control>\n");
            Assert.Throws<InvalidHtml5ControlDefinitionException>(() => Html5ControlParser.ParseFileToDataModel(stDefinition, false));
            File.WriteAllText(stDefinition, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Control><General/></Control>\n");
            Assert.ThrowsAny<Exception>(() => Html5ControlParser.ParseFileToDataModel(stDefinition, false));
         }
         finally
         {
            Directory.Delete(stFolder, true);
         }
      }

      /// <summary>The project archive's item id of a repository's profile: it holds no character a file name may
      /// not hold and reads back as the repository and profile it was made of; an id with no separator is
      /// refused.</summary>
      [Fact]
      public void AProfilesArchiveIdReadsBackAsItsRepositoryAndProfile()
      {
         var id = new ArchiveId("System: Repository", "Std<2>");

         Assert.Equal(-1, id.ArchiveItemId.IndexOfAny(new[] { ':', '<', '>', '|' }));
         var read = new ArchiveId(id.ArchiveItemId);
         Assert.Equal("System: Repository", read.RepositoryName);
         Assert.Equal("Std<2>", read.ProfileName);
         Assert.Throws<ArgumentException>(() => new ArchiveId("Std"));
      }

      /// <summary>A control's description, as the control editor's data model holds it.</summary>
      private sealed class ControlDescription : IHtml5ControlDataModel2
      {
         public string Name { get; set; } = "Gauge";
         public string Company { get; set; } = "Maker";
         public string Description { get; set; } = "A round gauge";
         public string VersionString { get; set; } = "1.0.0.0";
         public string Image { get; set; } = "icon.png";
         public IToolboxCategoryItems Category { get; set; } = new ToolboxCategoryItems();
         public string ControlTextlist { get; set; }
         public string ControlTextlistFile => ControlTextlist;
         public IEnumerable<string> AdditionalFiles { get; set; } = new[] { "gauge.js" };
         public bool GenericInput { get; set; }
         public string DisplayName { get; set; } = "Gauge";
         public bool ReadOnly => false;
         public bool Modified => false;
         public event EventHandler ModifiedChanged { add { } remove { } }
         public void Initialize(bool bReadOnly) { }
         public void Load(string stPath) { }
         public bool Save(string stPath) => false;
         public void SetModified(bool bNewModifiedValue) { }
         public void UpdateLocalizationTableKey(string stOldKey, string stNewKey) { }
      }

      /// <summary>An installed control, as the repository's identification hands it to the hash service.</summary>
      private sealed class InstalledControl : IHtml5VisualElementIdentification
      {
         public string ElementRootPath { get; set; }
         public string Company => "Test";
         public string Version => "1.0.0.0";
         public IEnumerable<string> AdditionalFiles => new string[0];
      }
   }
}
