/*
 * Round-trips POUs and global variable lists through PLCopen XML (tc6_0200) with the host's export
 * and import services, and provides the project helpers IecXchangeTests also uses. NewProject
 * loads a minimal project from memory and returns its handle. CreateProject adds an ST program and
 * a global list and registers their signatures in TestLanguageModelManager17, which the export
 * uses as their compiled interfaces. Export marks objects and writes them into a rewound stream,
 * Open validates and parses it, and Import adds the objects under the project root, telling the
 * reporter what was added, skipped or failed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.PLCopenXML;
// The host names an object-stream ConflictResolve in Core.Objects too.
using ConflictResolve = PELTELOR.ElreVia.PLCopenXML.ConflictResolve;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace Exchange.Tests
{
   public class PLCopenXMLTests
   {
      private static readonly Guid ExportServiceTypeGuid = new Guid("{6ACC2EB0-195F-4884-B197-68AD1D6FB791}");
      private static readonly Guid ImportServiceTypeGuid = new Guid("{6A91E8FB-0A23-4085-93D7-2079ACC8DF8A}");
      private static readonly Guid POUObjectFactoryTypeGuid = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
      /// <summary>
      /// Kept as a string because it goes into the string arguments of the factory's Create call.
      /// </summary>
      private const string STImplementationObjectFactoryTypeGuid = "{CC393387-A21C-4f68-A3E3-84C36951965D}";
      private static readonly Guid GVLObjectTypeGuid = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");
      /// <summary>
      /// Shared with IecXchangeTests, which compares imported bodies against it.
      /// </summary>
      internal const string Body = "n := n + 1;";

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static PLCopenXMLTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(PLCopenXMLTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      internal static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>
      /// Every other helper works on the handle returned here. The project file is a bare root with
      /// a profile, saved under the temp folder.
      /// </summary>
      internal static int NewProject() => ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());

      /// <summary>A project with the program PLC_PRG (ST) and the list GVL, compiled as the language model tells.</summary>
      internal static int CreateProject(out Guid pouGuid, out Guid gvlGuid)
      {
         int nHandle = NewProject();
         var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUObjectFactoryTypeGuid);
         // Of the arguments, the second is the ST implementation factory's guid, the fourth the
         // declaration text, and the last the POU level as a number in text.
         var pou = (IPOUObject)factory.Create(new[] { "", STImplementationObjectFactoryTypeGuid, "", "PROGRAM PLC_PRG\nVAR\n  n : INT;\nEND_VAR", ((int)POULevel.Application).ToString() });
         ((ISTImplementationObject)pou.Implementation).TextDocument.Text = Body;
         // Guid.Empty puts the object at the project root. The returned guid is the key under
         // which its signature is registered below.
         pouGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), pou, "PLC_PRG", -1);
         var gvl = (IGVLObject)ComponentManager.Singleton.CreateInstance(GVLObjectTypeGuid);
         gvlGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), gvl, "GVL", -1);
         // The exported declarations come from these signatures. The GVL object is created empty,
         // so its bReady variable exists only here. The indexer overwrites, so repeated calls
         // never throw on a key.
         TestLanguageModelManager17.Signatures[pouGuid] = new TestSignature(Operator.Program, "PLC_PRG", new TestVariable("n", TypeClass.T_INT, VarFlag.Local));
         TestLanguageModelManager17.Signatures[gvlGuid] = new TestSignature(Operator.GlobalVariableList, "GVL", new TestVariable("bReady", TypeClass.T_BOOL, VarFlag.Global));
         return nHandle;
      }

      /// <summary>The host creates the export service by its type guid; the objects are exported into a stream.</summary>
      private static MemoryStream Export(int nHandle, TestExportReporter reporter, params Guid[] objectGuids)
      {
         var service = (IPLCopenXMLExportService3)ComponentManager.Singleton.CreateInstance(ExportServiceTypeGuid);
         var objects = objectGuids.Select(g => service.CreateExportObject(nHandle, g)).ToArray();
         foreach (IPLCopenXMLExportObject obj in objects)
            obj.MarkedForExport = true;
         var stream = new MemoryStream();
         service.Export(nHandle, objects, stream, service.CreateExportSettings(), reporter);
         // Rewound so Open reads the stream from its start.
         stream.Position = 0;
         return stream;
      }

      private static IPLCopenXMLImportService3 ImportService => (IPLCopenXMLImportService3)ComponentManager.Singleton.CreateInstance(ImportServiceTypeGuid);

      [Fact]
      public void AnExportedPouAndGvlAreReadBackIntoAnotherProject()
      {
         int nSource = CreateProject(out Guid pouGuid, out Guid gvlGuid);
         var exportReporter = new TestExportReporter();
         MemoryStream stream = Export(nSource, exportReporter, pouGuid, gvlGuid);
         Assert.Empty(exportReporter.Errors);

         IPLCopenXMLFile file = ImportService.Open(stream);
         Assert.Equal(new[] { "PLC_PRG", "GVL" }, file.Objects.Select(o => o.Name).ToArray());
         Assert.Equal(new[] { PLCopenXMLObjectType.POU, PLCopenXMLObjectType.GlobalVars }, file.Objects.Select(o => o.Type).ToArray());

         int nTarget = NewProject();
         var importReporter = new TestImportReporter();
         ImportService.Import(nTarget, Guid.Empty, file, file.Objects, ImportService.CreateImportSettings(), importReporter);

         Assert.Empty(importReporter.Errors);
         // Added lists the objects in file order: the POU first, then the GVL.
         Assert.Equal(2, importReporter.Added.Count);
         var importedPou = (IPOUObject)ObjectMgr.GetObjectToRead(nTarget, importReporter.Added[0]).Object;
         // The interface is regenerated from the signature, so it uses a tab and "n: INT" rather
         // than the original "  n : INT".
         Assert.Equal("PROGRAM PLC_PRG\nVAR\n\tn: INT;\nEND_VAR\n", ((ITextVarDeclObject)importedPou.Interface).TextDocument.Text);
         Assert.Equal(Body, ((ISTImplementationObject)importedPou.Implementation).TextDocument.Text);
         var importedGvl = (IGVLObject)ObjectMgr.GetObjectToRead(nTarget, importReporter.Added[1]).Object;
         Assert.Equal("VAR_GLOBAL\n\tbReady: BOOL;\nEND_VAR", ((ITextVarDeclObject)importedGvl.Interface).TextDocument.Text);
      }

      /// <summary>Importing into the project the objects came from asks the reporter how to resolve each name clash.</summary>
      [Theory]
      [InlineData(ConflictResolve.Copy, "PLC_PRG_1", 3)]
      [InlineData(ConflictResolve.Replace, "PLC_PRG", 2)]
      [InlineData(ConflictResolve.Skip, null, 2)]
      public void AClashingPouIsCopiedReplacedOrSkippedAsTheReporterAnswers(ConflictResolve answer, string stAddedName, int nObjectsAfter)
      {
         // Importing into the source project clashes with PLC_PRG. Copy adds PLC_PRG_1 (3
         // objects), Replace rewrites PLC_PRG in place (2 objects), and Skip adds nothing and
         // reports PLC_PRG as skipped.
         int nHandle = CreateProject(out Guid pouGuid, out Guid gvlGuid);
         IPLCopenXMLFile file = ImportService.Open(Export(nHandle, new TestExportReporter(), pouGuid));
         var reporter = new TestImportReporter { Answer = answer };

         ImportService.Import(nHandle, Guid.Empty, file, file.Objects, ImportService.CreateImportSettings(), reporter);

         Assert.Equal(nObjectsAfter, ObjectMgr.GetAllObjects(nHandle).Length);
         Assert.Equal(stAddedName, reporter.Added.Select(g => ObjectMgr.GetMetaObjectStub(nHandle, g).Name).SingleOrDefault());
         Assert.Equal(answer == ConflictResolve.Skip ? new[] { "PLC_PRG" } : new string[0], reporter.Skipped.ToArray());
      }

      /// <summary>The export writes no POU whose compiled interface is missing and tells the reporter.</summary>
      [Fact]
      public void APouWithoutCompiledInterfaceIsReportedAndLeftOut()
      {
         int nHandle = CreateProject(out Guid pouGuid, out Guid gvlGuid);
         // Removing the program's signature leaves it without a compiled interface. Its guid is
         // new for this project, so no other test's entry is touched.
         TestLanguageModelManager17.Signatures.Remove(pouGuid);
         var reporter = new TestExportReporter();

         IPLCopenXMLFile file = ImportService.Open(Export(nHandle, reporter, pouGuid, gvlGuid));

         Assert.Single(reporter.Errors);
         // The file still opens, holding only the GVL that could be exported.
         Assert.Equal(new[] { "GVL" }, file.Objects.Select(o => o.Name).ToArray());
      }

      /// <summary>A file is checked against the PLCopen schema before it is read.</summary>
      [Theory]
      [InlineData("<fileHeader productName='p' productVersion='1' creationDateTime='2020-01-01T00:00:00'/>")]
      [InlineData("<fileHeader companyName='c' productName='p' productVersion='1' creationDateTime='yesterday'/>")]
      public void AFileThatBreaksTheSchemaIsRefused(string stFileHeader)
      {
         // The first header lacks the required companyName, and the second has a creationDateTime
         // that is not a date-time.
         string stFile = "<project xmlns='http://www.plcopen.org/xml/tc6_0200'>" + stFileHeader + "<contentHeader name='x'/>"
            + "<types><dataTypes/><pous/></types><instances><configurations/></instances></project>";

         Assert.Throws<System.Xml.Schema.XmlSchemaValidationException>(() => ImportService.Open(new MemoryStream(Encoding.UTF8.GetBytes(stFile))));
      }

      /// <summary>The import's own checks refuse what the schema leaves open, such as a POU without a name.</summary>
      [Fact]
      public void APouWithoutNameIsRefused()
      {
         string stFile = "<project xmlns='http://www.plcopen.org/xml/tc6_0200'><fileHeader companyName='c' productName='p' productVersion='1' creationDateTime='2020-01-01T00:00:00'/>"
            + "<contentHeader name='x'/><types><dataTypes/><pous><pou pouType='program'/></pous></types><instances><configurations/></instances></project>";

         // Assert.Throws matches the exact type, so this check is raised as XmlSchemaException
         // itself, not as the validation subclass the schema check throws.
         Assert.Throws<System.Xml.Schema.XmlSchemaException>(() => ImportService.Open(new MemoryStream(Encoding.UTF8.GetBytes(stFile))));
      }
   }
}
