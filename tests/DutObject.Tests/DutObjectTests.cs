using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace DutObject.Tests
{
   public class DutObjectTests
   {
      private static readonly Guid DUTObjectFactoryTypeGuid = new Guid("{661FEE33-9787-4975-9672-A21A5E4D3FB2}");
      private static readonly Guid DUTObject3WayMergerTypeGuid = new Guid("{fd078ed1-ea1d-45f3-8329-9201f9bd08e0}");

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static DutObjectTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(DutObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IObjectFactory CreateFactory()
      {
         return (IObjectFactory)ComponentManager.Singleton.CreateInstance(DUTObjectFactoryTypeGuid);
      }

      [Fact]
      public void FactoryCreatesADutWithTheDeclarationOfItsBatchArguments()
      {
         // The host creates the factory; the factory creates the DUT, which has the host create its declaration object.
         string stType = "TYPE ST_Axis :\nSTRUCT\n  nPos : INT;\nEND_STRUCT\nEND_TYPE";
         var dut = (DUTObject)CreateFactory().Create(new[] { Guid.Empty.ToString(), stType });

         var declaration = Assert.IsAssignableFrom<ITextVarDeclObject>(dut.Interface);
         Assert.Same(dut, declaration.OwnerObject);
         Assert.Equal(stType, declaration.TextDocument.Text);
         Assert.Equal(new IEmbeddedObject[] { declaration }, dut.EmbeddedObjects);
         Assert.Throws<BatchTooFewArgumentsException>(() => CreateFactory().Create(new[] { stType }));
      }

      [Fact]
      public void UsedIdsOfTheDutAreKeptInItsStoredState()
      {
         IObjectFactory factory = CreateFactory();
         var dut = (DUTObject)factory.Create(new[] { Guid.Empty.ToString(), "TYPE E_Mode : (Off, On); END_TYPE" });
         long nId = dut.UniqueIdGenerator.GetNext(true);
         var restored = (DUTObject)factory.Create(new[] { Guid.Empty.ToString(), "TYPE E_Mode : (Off, On); END_TYPE" });

         restored.UniqueIdGenerator.RestoreFromString(dut.UniqueIdGenerator.StoreToString());

         Assert.True(restored.UniqueIdGenerator.IsUsed(nId));
         Assert.NotEqual(nId, restored.UniqueIdGenerator.GetNext(true));
      }

      [Fact]
      public void MergerTakesDutsOnly()
      {
         // The host creates the merger; types other than DUTs are refused before the host's generic merger is asked.
         var merger = (IObject3WayMerger)ComponentManager.Singleton.CreateInstance(DUTObject3WayMergerTypeGuid);

         Assert.False(merger.AcceptsObjectType(typeof(PELTELOR.ElreVia.Core.Objects.IObject), new[] { typeof(IVarDeclObject) }));
         Assert.False(merger.AcceptsObjectType(null, new[] { typeof(IVarDeclObject) }));
      }

      [Fact]
      public void SimpleWizardPageGivesTheDeclarationOfTheChosenName()
      {
         // Without the extended programming features the factory shows the simple page; the host has the factory build
         // the batch arguments from it.
         var factory = (IObjectFactory2)CreateFactory();
         Control page = factory.WizardPage;
         factory.ObjectNameControl.Text = "ST_Axis";

         Assert.IsType<SimpleDUTWizardPage>(page);
         Assert.Equal(new[] { Guid.Empty.ToString(), "TYPE ST_Axis :\nSTRUCT\nEND_STRUCT\nEND_TYPE\n" }, factory.CreateBatchArgumentsFromWizardPage(page));
      }
   }
}
