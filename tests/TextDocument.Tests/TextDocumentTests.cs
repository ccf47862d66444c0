/*
 * Checks that the lines of a text document created through the component manager keep their IDs
 * while text is inserted before them and removed around them, with IDs drawn from a simple
 * counter.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using Xunit;

namespace TextDocument.Tests
{
   public class TextDocumentTests
   {
      [Fact]
      public void LinesKeepTheirIdsWhileTextIsInsertedAndRemoved()
      {
         // Editors get their document from the component manager, as the platform's instance provider does.
         var document = (ITextDocument3)ComponentManager.Singleton.CreateInstanceOf(typeof(ITextDocument3));
         document.SetUniqueIdGenerator(new Counter());
         int edits = 0;
         ((ITextDocumentEditedNotifier)document).TextDocumentEdited += (s, e) => edits++;

         // Mixed \r\n and \r breaks give three lines, and the later Text assertion expects them
         // stored as \n.
         document.Insert(0, "a := 1;\r\nb := 2;\rc := 3;");
         Assert.Equal(3, document.LineCount);
         Assert.Equal("b := 2;", document.GetLineText(1));
         long idOfC = document.GetLineId(2);
         Assert.NotEqual(document.GetLineId(1), idOfC);

         document.Insert(document.GetLineStartOffset(1), "x := 0;\n");
         Assert.Equal(4, document.LineCount);
         // Inserting a line before b moves c from index 2 to 3 under the same ID.
         Assert.Equal(3, document.FindLineById(idOfC));
         Assert.Equal("a := 1;\nx := 0;\nb := 2;\nc := 3;", document.Text);

         // Removes the first two lines, a and x, which leaves b at 0 and c at 1.
         document.Remove(0, document.GetLineStartOffset(2));
         Assert.Equal(1, document.FindLineById(idOfC));
         Assert.Equal("c := 3;", document.GetLineText(document.FindLineById(idOfC)));
         // Two inserts and one remove: one event is expected per edit call.
         Assert.Equal(3, edits);
      }

      private sealed class Counter : IUniqueIdGenerator
      {
         private long _next;

         /// <summary>
         /// Pre-increments, so the first ID is 1; withRecord is ignored.
         /// </summary>
         public long GetNext(bool withRecord) => ++_next;

         /// <summary>
         /// Raises the counter to at least nId, so later IDs never repeat a used one.
         /// </summary>
         public void Use(long nId) => _next = Math.Max(_next, nId);

         public void Reset() => _next = 0;

         /// <summary>
         /// True for every ID up to the counter, including IDs that were never handed out.
         /// </summary>
         public bool IsUsed(long nId) => nId <= _next;

         public void RestoreFromString(string st) => _next = long.Parse(st);

         public string StoreToString() => _next.ToString();
      }
   }
}
