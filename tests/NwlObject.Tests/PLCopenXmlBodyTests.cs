/*
 * Round-trip tests for the NWL body's PLCopenXML exporter and importer. CreateBody adds a POU to a
 * project loaded from a small in-memory document, writes three IL lines into its body's network
 * and converts them to a diagram. Export writes the body inside a wrapper element with an
 * XmlTextWriter, parses the text back and returns the language element. Import passes that element
 * and the same POU to the importer. Each test compares the exported elements and the code
 * generated before and after import.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using Moq;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.PLCopenXML;
using Xunit;

namespace NwlObject.Tests
{
   /// <summary>The NWL object's PLCopenXML body exporter and importer, as 370's export and import find them.</summary>
   public class PLCopenXmlBodyTests
   {
      private static readonly Guid POUObjectFactoryTypeGuid = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
      private static readonly Guid FBDFactoryTypeGuid = new Guid("{C2E2244B-C806-41b4-8AD3-7A0E25CE1393}");
      private static readonly Guid LDFactoryTypeGuid = new Guid("{29148BEB-8DD2-4bb8-8B77-AB9FE196C1BA}");
      private static readonly Guid ILStatementTypeGuid = new Guid("{6A53A656-0ED2-439d-9798-F11DA86E9F5E}");
      private static readonly Guid BodyExporterTypeGuid = new Guid("{99BCF1B2-0574-4221-ACD8-48CCE3E34107}");
      private static readonly Guid BodyImporterTypeGuid = new Guid("{6551B71A-58E6-4E9F-8669-AB8D80CAB98A}");

      static PLCopenXmlBodyTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(PLCopenXmlBodyTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// A shortcut used by CreateBody to load the project, add the POU and read it back.
      /// </summary>
      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>
      /// A POU in a project, its body (created by the host from the language factory's type guid) holding one network,
      /// "bMotor := bStart AND bEnable", drawn from IL.
      /// </summary>
      private static INWLImplementationObject2 CreateBody(Guid factoryTypeGuid, out IObject pou)
      {
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTypeGuid);
         // The second entry of the argument array is the body language's factory guid in braced
         // "B" form. The fourth is the declaration of the three BOOL variables used by the IL. The
         // fifth is the POU level as an integer string.
         IObject created = factory.Create(new[] { "", factoryTypeGuid.ToString("B"), "", "PROGRAM PLC_PRG\nVAR\n  bStart, bEnable, bMotor : BOOL;\nEND_VAR", ((int)POULevel.Application).ToString() });
         // The project is loaded from a minimal in-memory document, and the returned handle is
         // used to add and read the object.
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         Guid pouGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), created, "PLC_PRG", -1);
         // The body is taken from the object read back from the project, not from the created one.
         pou = ObjectMgr.GetObjectToRead(nHandle, pouGuid).Object;
         var impl = (INWLImplementationObject2)((POUObject)pou).Implementation;
         var network = (INetworkWithIL)impl.GetNetwork(0);
         // The network is put into IL before its lines are replaced, so that ActivateFBD below has
         // IL to convert.
         network.ILActive = true;
         while (network.ILLineCount > 0)
            network.RemoveILLine(0);
         foreach (string[] line in new[] { new[] { "LD", "bStart" }, new[] { "AND", "bEnable" }, new[] { "ST", "bMotor" } })
         {
            var statement = (IILStatement)ComponentManager.Singleton.CreateInstance(ILStatementTypeGuid);
            statement.Operator = line[0];
            statement.PreFix = string.Empty;
            statement.Operand = new Operand(line[1]);
            statement.PostFix = string.Empty;
            network.AppendILLine(statement);
         }
         // Both test bodies hold the converted diagram, so the exporter writes blocks rather than
         // IL.
         network.ActivateFBD(Guid.Empty);
         return impl;
      }

      /// <summary>The body as the export service writes it: a text writer, the body in its own element.</summary>
      private static XmlElement Export(INWLImplementationObject2 impl)
      {
         var exporter = (IPLCopenXMLBodyExporter)ComponentManager.Singleton.CreateInstance(BodyExporterTypeGuid);
         // Asserting CanExportBody first checks that the exporter takes this body before
         // ExportBody is called.
         Assert.True(exporter.CanExportBody(0, Guid.Empty, impl));
         var text = new StringWriter();
         var writer = new XmlTextWriter(text);
         // The exporter writes inside an element the caller has opened, so a wrapper "body"
         // element is opened and closed here. After parsing, its first child is the language
         // element.
         writer.WriteStartElement("body");
         // The reporter is a Moq mock with no setups, so any call to it does nothing.
         Assert.True(exporter.ExportBody(writer, 0, Guid.Empty, impl, Mock.Of<IPLCopenXMLExportReporter>()));
         writer.WriteEndElement();
         writer.Flush();
         var doc = new XmlDocument();
         doc.LoadXml(text.ToString());
         return (XmlElement)doc.DocumentElement.FirstChild;
      }

      private static INWLImplementationObject Import(XmlElement body, IObject pou)
      {
         var importer = (IPLCopenXMLBodyImporter)ComponentManager.Singleton.CreateInstance(BodyImporterTypeGuid);
         // The importer gets the language element and the POU that owns the body.
         Assert.True(importer.CanImportBody(body, pou));
         return Assert.IsAssignableFrom<INWLImplementationObject>(importer.ImportBody(body, pou, Mock.Of<IPLCopenXMLImportReporter>()));
      }

      private static string GetCode(INWLImplementationObject impl) =>
         Regex.Replace(((ILanguageModelSnippetProvider)impl).GetImplementationSnippet(), @"\{[^}]*\}", "").Trim();

      [Fact]
      public void AnFbdBodyIsExportedAndImportedBackToTheSameCode()
      {
         INWLImplementationObject2 impl = CreateBody(FBDFactoryTypeGuid, out IObject pou);

         XmlElement fbd = Export(impl);

         Assert.Equal("FBD", fbd.Name);
         Assert.Equal("AND", ((XmlElement)fbd.SelectSingleNode("block")).GetAttribute("typeName"));
         INWLImplementationObject imported = Import(fbd, pou);
         // An FBD element imports with the "Fbd" view, and the generated code matches the exported
         // body's.
         Assert.Equal("Fbd", imported.DefaultViewMode);
         Assert.Equal(GetCode(impl), GetCode(imported));
      }

      [Fact]
      public void AnLdBodyLiesBetweenPowerRailsAndImportsBackToTheSameCode()
      {
         INWLImplementationObject2 impl = CreateBody(LDFactoryTypeGuid, out IObject pou);

         XmlElement ld = Export(impl);

         Assert.Equal("LD", ld.Name);
         // "*[1]" and "*[last()]" pick the first and last child elements, so the rails must open
         // and close the ladder body.
         Assert.Equal("leftPowerRail", ld.SelectSingleNode("*[1]").Name);
         Assert.Equal("rightPowerRail", ld.SelectSingleNode("*[last()]").Name);
         // The test's language model knows no variable types, so the AND is no wired contact pair but a block.
         Assert.Equal("AND", ((XmlElement)ld.SelectSingleNode("block")).GetAttribute("typeName"));
         INWLImplementationObject imported = Import(ld, pou);
         // Equal code after import shows the block and its connections came back as the same AND
         // assignment.
         Assert.Equal(GetCode(impl), GetCode(imported));
      }
   }
}
