using System;
using Moq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualEditor;
using Xunit;

namespace VisualEditor.Tests
{
   public class TraceInputAssistantItemTests
   {
      private static IMetaObjectStub Stub(Type objectType, Guid objectGuid)
      {
         var stub = new Mock<IMetaObjectStub>();
         stub.SetupGet(s => s.ObjectType).Returns(objectType);
         stub.SetupGet(s => s.ObjectGuid).Returns(objectGuid);
         return stub.Object;
      }

      /// <summary>The input assistant's trace item takes only a trace's stub; its qualified name joins the trace's
      /// qualified name and object guid, which the trace categories read back.</summary>
      [Fact]
      public void ATraceItemIsNamedByTheTraceAndItsGuidAndAnotherObjectIsRefused()
      {
         Guid traceGuid = Guid.NewGuid();
         var item = new TraceInputAssistantItem("Trace1", "App.Trace1", Stub(typeof(ITraceObject), traceGuid));

         Assert.Equal("App.Trace1", item.Name);
         Assert.Equal("App.Trace1|" + traceGuid, item.QualifiedName);
         Assert.False(item.Selectable);

         Assert.Throws<ArgumentException>(() => new TraceInputAssistantItem("Obj", "App.Obj", Stub(typeof(IObject), Guid.NewGuid())));
         Assert.Throws<ArgumentNullException>(() => new TraceInputAssistantItem("Trace1", null));
      }
   }
}
