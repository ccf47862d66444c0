using System;
using System.Collections;
using System.Collections.Generic;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The converter of runtime trace elements to trace elements, as the host creates it.</summary>
   public class TraceElementConverterTests
   {
      private static readonly Guid RuntimeTraceToTraceGuid = new Guid("{2C6246A6-4069-4B24-9B40-14DDE46D989A}");

      private static Mock<IVisualElem8> Element(string stElementName, string stTypeName, params IVisualElem[] nested)
      {
         var elem = new Mock<IVisualElem8>();
         elem.SetupGet(e => e.ElementName).Returns(stElementName);
         elem.SetupGet(e => e.TypeName).Returns(stTypeName);
         elem.SetupGet(e => e.NestedElements).Returns(nested.Length > 0 ? nested : null);
         return elem;
      }

      private static IVisualElemList List(params IVisualElem[] elems)
      {
         var list = new Mock<IVisualElemList>();
         list.Setup(l => l.GetEnumerator()).Returns(() => ((IEnumerable)new List<IVisualElem>(elems)).GetEnumerator());
         return list.Object;
      }

      /// <summary>
      /// A runtime trace element (nested in a frame) that holds no trace reference is left in place: the converter
      /// the component manager creates reads its trace member and gives no replacement action.
      /// </summary>
      [Fact]
      public void ARuntimeTraceWithoutTraceReferenceIsLeftUnconverted()
      {
         var converter = (IElementConverter)ComponentManager.Singleton.CreateInstance(RuntimeTraceToTraceGuid);
         var runtimeTrace = Element("Trace", "VisuFbElemRuntimeTrace");
         var frame = Element("Frame", "VisuFbElemFrame", runtimeTrace.Object);

         Assert.Null(converter.ReplaceElements(new Mock<IMetaObject>().Object, List(frame.Object)));
         runtimeTrace.Verify(e => e.GetVisualElemMember("Trace_up_to_3.5SP1"));
      }

      /// <summary>An element whose type is not the runtime trace is not looked at.</summary>
      [Fact]
      public void AnElementOfAnotherTypeIsNotConverted()
      {
         var converter = (IElementConverter)ComponentManager.Singleton.CreateInstance(RuntimeTraceToTraceGuid);
         var trace = Element("Trace", "VisuFbElemTrace");

         Assert.Null(converter.ReplaceElements(new Mock<IMetaObject>().Object, List(trace.Object)));
         trace.Verify(e => e.GetVisualElemMember(It.IsAny<string>()), Times.Never());
      }
   }
}
