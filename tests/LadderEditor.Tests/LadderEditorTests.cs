/*
 * Tests three components that the host creates by type GUID through the component manager: the POU
 * diff view factory, the legacy conversion command, and the provider that takes the ladder body
 * out of a POU. The static constructor points the component manager at the test assembly's folder,
 * so that plug-ins placed there are found.
 */
using System;
using System.IO;
using Moq;
using PELTELOR.ELREVIA.LadderEditor;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace LadderEditor.Tests
{
   public class LadderEditorTests
   {
      private static readonly Guid POUDiffViewFactoryTypeGuid = new Guid("{825A00D6-28ED-4791-81B0-F5F655B5C51F}");
      private static readonly Guid LegacyConversionCommandTypeGuid = new Guid("{39487D94-5276-477D-9866-FC22DAB08063}");

      static LadderEditorTests()
      {
         // This has to run before the first CreateInstance, and a static constructor runs before
         // any test in the class touches the type.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(LadderEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static T Create<T>(Guid typeGuid) => (T)ComponentManager.Singleton.CreateInstance(typeGuid);

      [Fact]
      public void TheHostsPOUDiffViewFactoryTakesAPOUWithADeclarationAndALadderBodyInThatOrder()
      {
         var factory = Create<IEmbeddedDiffViewerFactory>(POUDiffViewFactoryTypeGuid);

         // The factory accepts only a POU whose children are a declaration followed by a ladder
         // body. Swapped children, a body that is not ladder, an owner that is not a POU, or a
         // null child list are all refused.
         Assert.True(factory.AcceptsObjectType(typeof(IPOUObject), new[] { typeof(IVarDeclObject), typeof(LadderImplementationObject) }));
         Assert.False(factory.AcceptsObjectType(typeof(IPOUObject), new[] { typeof(LadderImplementationObject), typeof(IVarDeclObject) }));
         Assert.False(factory.AcceptsObjectType(typeof(IPOUObject), new[] { typeof(IVarDeclObject), typeof(IImplementationObject) }));
         Assert.False(factory.AcceptsObjectType(typeof(IVarDeclObject), new[] { typeof(IVarDeclObject), typeof(LadderImplementationObject) }));
         Assert.False(factory.AcceptsObjectType(typeof(IPOUObject), null));
      }

      [Fact]
      public void TheHostsLegacyConversionCommandRefusesAMalformedBatchArgumentBeforeItConvertsAnything()
      {
         var command = Create<IStandardCommand2>(LegacyConversionCommandTypeGuid);

         Assert.Equal(LadderCommandCategory.TypeGuid, command.Category);
         Assert.Equal(new[] { "ladder", "legacyconversion" }, command.BatchCommand);
         // The second argument lacks the separator that the first one has, so the command throws
         // before it converts anything.
         Assert.Throws<BatchWrongArgumentTypeException>(() => command.ExecuteBatch(new[] { "3@" + Guid.NewGuid(), "no-separator" }));
      }

      [Fact]
      public void ThePOUProviderHandsOnALadderBodyAndRefusesAnyOther()
      {
         var ladderBody = new LadderImplementationObject();
         var provider = new LadderPOUImplementationObjectProvider();

         // Moq builds POUs whose Implementation returns the given body. A body that is not a
         // ladder body raises ArgumentException.
         Assert.Same(ladderBody, provider.GetLadderImplementationObject(Mock.Of<IPOUObject>(p => p.Implementation == ladderBody)));
         Assert.Throws<ArgumentException>(() => provider.GetLadderImplementationObject(Mock.Of<IPOUObject>(p => p.Implementation == Mock.Of<IImplementationObject>())));
      }
   }
}
