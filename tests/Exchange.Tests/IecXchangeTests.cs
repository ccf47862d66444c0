/*
 * Round-trips objects through the IEC 61131-10 exchange format with the host's export and import
 * services, which the component manager creates by type guid from the plug-ins beside the tests.
 * Projects are built and read through PLCopenXMLTests' helpers, which share its object manager and
 * registered signatures. Export writes one marked object to a temporary file and loads it back as
 * XML. File wraps given type elements in a minimal exchange document. Open turns that document
 * into a file whose Objects start with the project information, and Import adds only the objects
 * marked for import.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ELREVIA.IecXchange;
// The host names an object-stream ConflictResolve in Core.Objects too.
using ConflictResolve = ELREVIA.IecXchange.ConflictResolve;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace Exchange.Tests
{
   public class IecXchangeTests
   {
      private static readonly Guid ExportServiceTypeGuid = new Guid("{C89721D0-ED25-4DEF-9385-27C21E5EC368}");
      private static readonly Guid ImportServiceTypeGuid = new Guid("{C7CB9837-B6BD-41E1-844F-D1BEF184AACD}");
      private static readonly Guid ReporterTypeGuid = new Guid("{9CC390F3-46FB-4742-98D4-A9CDFB9892BF}");
      /// <summary>
      /// Every element built by File and every lookup in an exported document is qualified with
      /// this namespace. An element in any other namespace is not found by Element.
      /// </summary>
      private static readonly XNamespace Ns = IecXchangeNamespaces.NS_DEFAULT;

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static IecXchangeTests()
      {
         // The static constructor runs before any member of the class is used, so the folders are
         // set before the component manager first loads plug-ins.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(IecXchangeTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Expression-bodied, so each access calls CreateInstance again.
      /// </summary>
      private static IIecXchangeReporter Reporter => (IIecXchangeReporter)ComponentManager.Singleton.CreateInstance(ReporterTypeGuid);

      /// <summary>The host creates the export service by its type guid; the object of the node is exported.</summary>
      private static XDocument Export(int nHandle, Guid objectGuid)
      {
         var service = (IIecXchangeExportService)ComponentManager.Singleton.CreateInstance(ExportServiceTypeGuid);
         // The export object is made from the project-structure node found by the object's guid in
         // the given project.
         IIecXchangeExportObject obj = service.CreateExportObject(((IObjectManager8)PLCopenXMLTests.ObjectMgr).GetProjectStructure(nHandle).FindNode(objectGuid, true));
         obj.MarkedForExport = true;
         // Into a file, as the export command writes (the service tidies the namespaces of a file it wrote).
         string stPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
         service.Export(new ExportServiceConfiguration { ProjectHandle = nHandle, Objects = new[] { obj }, Stream = new FileStream(stPath, FileMode.Create), Reporter = Reporter, Settings = service.CreateExportSettings() });
         XDocument exported = XDocument.Load(stPath);
         System.IO.File.Delete(stPath);
         return exported;
      }

      /// <summary>An exchange file whose global namespace holds the types given.</summary>
      private static MemoryStream File(params XElement[] types)
      {
         // The content header's name "x", the file header's company "c" and the version "1.2" are
         // what TheContentHeaderIsImportedAsTheProjectInformation expects to see imported.
         var file = new XDocument(new XElement(Ns + "Project", new XAttribute("schemaVersion", "1.0"),
            new XElement(Ns + "FileHeader", new XAttribute("companyName", "c"), new XAttribute("productName", "p"), new XAttribute("productVersion", "1")),
            new XElement(Ns + "ContentHeader", new XAttribute("name", "x"), new XAttribute("version", "1.2"), new XAttribute("creationDateTime", "2020-01-01T00:00:00")),
            new XElement(Ns + "Types", new XElement(Ns + "GlobalNamespace", types)),
            new XElement(Ns + "Instances")));
         // ToString writes no XML declaration. The bytes are UTF-8, and the new stream starts at
         // position 0, ready for Open.
         return new MemoryStream(Encoding.UTF8.GetBytes(file.ToString()));
      }

      private static IIecXchangeImportService ImportService => (IIecXchangeImportService)ComponentManager.Singleton.CreateInstance(ImportServiceTypeGuid);

      [Fact]
      public void AnExportedProgramIsReadBackIntoAnotherProject()
      {
         int nSource = PLCopenXMLTests.CreateProject(out Guid pouGuid, out Guid gvlGuid);
         // Element returns the first Program directly under the root, or null, in which case the
         // attribute lookup below throws.
         XElement program = Export(nSource, pouGuid).Root.Element(Ns + "Program");
         Assert.Equal("PLC_PRG", (string)program.Attribute("name"));

         IIecXchangeFile file = ImportService.Open(File(program), Reporter);
         // The project information always comes first, so the program is at index 1.
         Assert.Equal(new[] { IecXchangeObjectType.ProjectInformation, IecXchangeObjectType.POU }, file.Objects.Select(o => o.Type).ToArray());
         Assert.Equal("PLC_PRG", file.Objects[1].Name);
         // Only the program is marked, so the target project ends with exactly one object, which
         // Single relies on.
         file.Objects[1].MarkedForImport = true;
         int nTarget = PLCopenXMLTests.NewProject();
         var reporter = new TestIecXchangeReporter();
         ImportService.Import(new ImportServiceConfiguration { ProjectHandle = nTarget, File = file, Reporter = reporter });
         // This import uses a fresh test reporter, so an empty list means the import raised no
         // message at all.
         Assert.Empty(reporter.Messages);

         var pou = (IPOUObject)PLCopenXMLTests.ObjectMgr.GetObjectToRead(nTarget, PLCopenXMLTests.ObjectMgr.GetAllObjects(nTarget).Single()).Object;
         Assert.Contains("n : INT", ((ITextVarDeclObject)pou.Interface).TextDocument.Text);
         Assert.Equal(PLCopenXMLTests.Body, ((ISTImplementationObject)pou.Implementation).TextDocument.Text);
      }

      /// <summary>An imported object whose name is taken is added as a copy under a free name unless it is set to replace.</summary>
      [Theory]
      [InlineData(ConflictResolve.AddAsNew, "PLC_PRG_1", 3)]
      [InlineData(ConflictResolve.Replace, "PLC_PRG", 2)]
      public void AClashingProgramIsAddedAsNewOrReplacesTheProjectsOne(ConflictResolve resolution, string stImportedName, int nObjectsAfter)
      {
         // Importing back into the source project clashes with PLC_PRG. AddAsNew gives PLC_PRG_1
         // beside PLC_PRG and GVL (3 objects), while Replace keeps 2 objects with PLC_PRG.
         int nHandle = PLCopenXMLTests.CreateProject(out Guid pouGuid, out Guid gvlGuid);
         IIecXchangeFile file = ImportService.Open(File(Export(nHandle, pouGuid).Root.Element(Ns + "Program")), Reporter);
         file.Objects[1].MarkedForImport = true;
         file.Objects[1].ConflictResolution = resolution;

         ImportService.Import(new ImportServiceConfiguration { ProjectHandle = nHandle, File = file, Reporter = new TestIecXchangeReporter() });

         Assert.Equal(nObjectsAfter, PLCopenXMLTests.ObjectMgr.GetAllObjects(nHandle).Length);
         Assert.Contains(stImportedName, PLCopenXMLTests.ObjectMgr.GetAllObjects(nHandle).Select(g => PLCopenXMLTests.ObjectMgr.GetMetaObjectStub(nHandle, g).Name));
      }

      /// <summary>The file's content header becomes the project information (150's object).</summary>
      [Fact]
      public void TheContentHeaderIsImportedAsTheProjectInformation()
      {
         // With no types the file holds only the project information, at index 0.
         IIecXchangeFile file = ImportService.Open(File(), Reporter);
         file.Objects[0].MarkedForImport = true;
         int nHandle = PLCopenXMLTests.NewProject();

         ImportService.Import(new ImportServiceConfiguration { ProjectHandle = nHandle, File = file, Reporter = new TestIecXchangeReporter() });

         var info = (PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject)PLCopenXMLTests.ObjectMgr.GetObjectToRead(nHandle, PLCopenXMLTests.ObjectMgr.GetAllObjects(nHandle).Single()).Object;
         Assert.IsType<PELTELOR.ElreVia.ProjectInfoObject.ProjectInfoObject>(info);
         Assert.Equal("x", info.Title);
         Assert.Equal("c", info.Company);
         // A two-part version stays two-part (150's VersionImpl: no build, no revision).
         Assert.Equal(new Version(1, 2), info.Version.ToVersion());
         // A two-part System.Version reports -1 for the build it does not have, and the imported
         // version is expected to do the same.
         Assert.Equal(-1, info.Version.Build);
      }

      /// <summary>A function block's interfaces are listed with commas, and its global list keeps its own CONSTANT.</summary>
      [Fact]
      public void AFunctionBlocksInterfacesAndConstantGlobalsReachTheDeclarations()
      {
         // The function block carries two Implements elements and a GlobalVars section marked
         // constant holding one INT.
         XElement fb = new XElement(Ns + "FunctionBlock", new XAttribute("name", "FB"),
            new XElement(Ns + "Implements", new XElement(Ns + "TypeName", "I1")),
            new XElement(Ns + "Implements", new XElement(Ns + "TypeName", "I2")),
            new XElement(Ns + "GlobalVars", new XAttribute("constant", "true"),
               new XElement(Ns + "Variable", new XAttribute("name", "g"), new XElement(Ns + "Type", new XElement(Ns + "TypeName", "INT")))));
         IIecXchangeFile file = ImportService.Open(File(fb), Reporter);
         // Skip(1) marks every object except the project information.
         foreach (IIecXchangeImportObject obj in file.Objects.Skip(1))
            obj.MarkedForImport = true;
         int nHandle = PLCopenXMLTests.NewProject();

         ImportService.Import(new ImportServiceConfiguration { ProjectHandle = nHandle, File = file, Reporter = new TestIecXchangeReporter() });

         IObject[] objects = PLCopenXMLTests.ObjectMgr.GetAllObjects(nHandle).Select(g => PLCopenXMLTests.ObjectMgr.GetObjectToRead(nHandle, g).Object).ToArray();
         // The two interfaces are expected joined as "I1, I2" after IMPLEMENTS in the generated
         // declaration.
         Assert.StartsWith("FUNCTION_BLOCK FB IMPLEMENTS I1, I2", ((ITextVarDeclObject)objects.OfType<IPOUObject>().Single().Interface).TextDocument.Text);
         Assert.StartsWith("VAR_GLOBAL CONSTANT", ((ITextVarDeclObject)objects.OfType<PELTELOR.ElreVia.GVLObject.IGVLObject>().Single().Interface).TextDocument.Text);
      }

      /// <summary>A file is checked against the IEC 61131-10 schema before it is read.</summary>
      [Fact]
      public void AFileThatBreaksTheSchemaIsRefused()
      {
         MemoryStream file = File();
         XDocument document = XDocument.Load(file);
         // companyName is required by the schema, so removing it alone makes the file invalid.
         document.Root.Element(Ns + "FileHeader").Attribute("companyName").Remove();

         // Open validates the whole stream and throws before returning a file.
         Assert.Throws<System.Xml.Schema.XmlSchemaValidationException>(() => ImportService.Open(new MemoryStream(Encoding.UTF8.GetBytes(document.ToString())), Reporter));
      }
   }
}
