/*
 * Tests the ST implementation body in three ways: how the host creates it, its round trip through
 * an IecXchange export and import, and in-place text replacement at a searchable position. Every
 * test starts from CreateStPou, which asks the component manager for the POU factory; that factory
 * in turn has the host create the ST body. The static constructor must point the component manager
 * at the test assembly's folder before any factory is resolved, since the plug-ins are loaded from
 * there.
 */
using System;
using System.IO;
using System.Xml.Linq;
using _3S.ElreVia.STObject;
using ELREVIA.IecXchange;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace StObject.Tests
{
   public class StObjectTests
   {
      /// <summary>
      /// TypeGuids by which the component manager creates each part; the ST factory's guid is kept
      /// as a string because it travels inside the factory's string argument array rather than
      /// going to CreateInstance.
      /// </summary>
      private static readonly Guid POUObjectFactoryTypeGuid = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
      private const string STImplementationObjectFactoryTypeGuid = "{CC393387-A21C-4f68-A3E3-84C36951965D}";
      private static readonly Guid IecXchangeBodyExporterTypeGuid = new Guid("{45E75605-2140-4547-90C6-C94AEF5A610C}");
      private static readonly Guid IecXchangeBodyImporterTypeGuid = new Guid("{1A38C67C-976C-4819-8D6B-A5092E5AAA54}");

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static StObjectTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(StObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static POUObject CreateStPou()
      {
         // The POU factory has the host create the ST implementation factory named by its TypeGuid.
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTypeGuid);
         // In the argument array the second entry names the implementation factory, the fourth is
         // the declaration text and the fifth is the POU level as its integer text; the
         // declaration goes here, which is why the body text tested below starts empty.
         return (POUObject)factory.Create(new[] { "", STImplementationObjectFactoryTypeGuid, "", "PROGRAM PLC_PRG\nVAR\n  n : INT;\nEND_VAR", ((int)POULevel.Application).ToString() });
      }

      [Fact]
      public void PouFactoryCreatesTheStBodyThroughTheHost()
      {
         var pou = CreateStPou();

         var st = Assert.IsType<STImplementationObject>(pou.Implementation);
         // The body must point back to the POU that created it, not just exist beside it.
         Assert.Same(pou, st.OwnerObject);
         Assert.Equal(string.Empty, st.TextDocument.Text);
      }

      [Fact]
      public void IecXchangeExportedBodyImportsBackIntoANewStBody()
      {
         var pou = CreateStPou();
         var st = (ISTImplementationObject)pou.Implementation;
         st.TextDocument.Text = "n := n + 1;\nIF n > 10 THEN n := 0; END_IF";

         // The exporter and importer are separate parts resolved by their own TypeGuids, so the
         // round trip crosses two components rather than staying inside the ST body.
         var exporter = (IIecXchangeBodyExporter)ComponentManager.Singleton.CreateInstance(IecXchangeBodyExporterTypeGuid);
         Assert.True(exporter.CanExportBody(0, Guid.Empty, st));
         var body = new XElement("body");
         Assert.True(exporter.ExportBody(body, 0, Guid.Empty, st, null));

         var importer = (IIecXchangeBodyImporter)ComponentManager.Singleton.CreateInstance(IecXchangeBodyImporterTypeGuid);
         // The exporter writes an ST child into the given body element, and the importer is handed
         // that child, not the outer body.
         var stElement = body.Element("ST");
         Assert.True(importer.CanImportBody(stElement, pou));
         var imported = Assert.IsType<STImplementationObject>(importer.ImportBody(stElement, pou, null));
         // The body comes back as a new ST object under the same POU, and only its text is
         // compared.
         Assert.Equal(st.TextDocument.Text, imported.TextDocument.Text);
      }

      [Fact]
      public void ReplaceAtAFoundPositionEditsOnlyThatRange()
      {
         var st = (STImplementationObject)CreateStPou().Implementation;
         st.TextDocument.Text = "a := 1;\nb := a;";
         // A position combines a line id with a column: in line index 1, "b := a;", column 5 is
         // the 'a', which sits at document offset 13.
         long idOfSecondLine = st.TextDocument.GetLineId(1);

         var blocks = st.GetSearchableTextBlocks(PositionHelper.CombinePosition(idOfSecondLine, 5), 1);
         Assert.Equal(st.TextDocument.Text.IndexOf("a;", StringComparison.Ordinal), blocks[0].Text.IndexOf('a'));

         // Replacing one character at that position with "ax" changes only that character, so the
         // first line, which also contains an 'a', is left alone.
         st.Replace(PositionHelper.CombinePosition(idOfSecondLine, 5), 1, "ax");
         Assert.Equal("a := 1;\nb := ax;", st.TextDocument.Text);
      }
   }
}
