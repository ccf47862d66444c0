/*
 * Tests two repository pieces: reordering a source collection, and the dispatcher code the generic
 * access generator writes. The first test loads the collection through its non-public storage
 * property and then moves a source. The second builds mocked signatures and a mocked converter
 * context, so the generated code can be checked as plain text.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem;
using Xunit;

namespace VisualElemRepository.Tests
{
   public class SourceOrderAndEventDispatchTests
   {
      static SourceOrderAndEventDispatchTests()
      {
         // Plug-ins are looked up in the test assembly's own folder.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SourceOrderAndEventDispatchTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The repository's source list, as loaded from the stored options, reordered: a source moved forward
      /// by several places ends at the index asked for.</summary>
      [Fact]
      public void ASourceMovedToTheLastIndexEndsLast()
      {
         var a = new RepositorySource();
         var b = new RepositorySource();
         var c = new RepositorySource();
         var d = new RepositorySource();
         var sources = new RepositorySourceCollection();
         // The storage property is non-public, so reflection fills it as the stored options would.
         typeof(RepositorySourceCollection).GetProperty("CollectionForStorage", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(sources, new ArrayList { a, b, c, d });

         // Moving a from index 0 to index 3 is expected to give b, c, d, a, so a ends at index 3
         // and not at 2.
         sources.MoveRepositorySource(a, 3);

         Assert.Equal(new[] { b, c, d, a }, sources.Cast<RepositorySource>().ToArray());
      }

      /// <summary>The generated generic dispatcher of an element: an event sink method that takes no inputs is
      /// called with the global context when its event name comes in.</summary>
      [Fact]
      public void TheDispatcherCallsAnEventSinkWithoutInputs()
      {
         var handler = new Mock<ISignature>();
         handler.Setup(s => s.Name).Returns("OnClick");
         handler.Setup(s => s.HasAttribute("EventSink2")).Returns(true);
         handler.Setup(s => s.GetAttributeValue("EventSink2")).Returns("Click");
         handler.Setup(s => s.AllInputs).Returns(new IVariable[0]);
         var element = new Mock<ISignature>();
         // The element's handlers are returned through its ISignatureIds facet.
         element.As<ISignatureIds>().Setup(s => s.SubSignatures).Returns(new[] { handler.Object });

         // DefaultValue.Mock makes IdentifierGenerator and Utilities return mocks, which Mock.Get
         // can then set up.
         var context = new Mock<IConverterContext> { DefaultValue = DefaultValue.Mock };
         Mock.Get(context.Object.IdentifierGenerator)
            .Setup(g => g.GetNormalizedIdentifier(It.IsAny<string>(), It.IsAny<IdentifierType>())).Returns((string st, IdentifierType t) => st);
         Mock.Get(context.Object.Utilities)
            .Setup(u => u.AddGlobalContextParameter(It.IsAny<StringBuilder>(), It.IsAny<IConverterContext>(), false))
            .Callback((StringBuilder sb, IConverterContext c, bool b) => sb.Append("GlobalContext"));

         string stCode = GenericAccessGenerator.GetGenericExecuteMethod(context.Object, element.Object);

         // The handler has no inputs, so the global context is its only argument.
         Assert.Contains("return OnClick(GlobalContext);", stCode);
      }
   }
}
