using System;
using PELTELOR.ElreVia.VisualEditor;
using Xunit;

namespace VisualEditor.Tests
{
   public class EventQueueTests
   {
      private static EventDescription Event(uint tag, uint param = 0) => new EventDescription { dwTag = tag, dwParam1 = param };

      /// <summary>The online editor's event queue hands the events on in order; a refresh of the mimic following
      /// another at the tail replaces it, a configuration event is dropped, and an empty queue has no front.</summary>
      [Fact]
      public void EventsLeaveInOrderARepeatedRefreshIsMergedAndAConfigurationIsDropped()
      {
         var queue = new EventQueue();
         uint refresh = (uint)EventDescription.Tags.OnlineRefreshMimic;

         queue.PushBack(Event((uint)MouseMessages.WM_LBUTTONDOWN), false);
         queue.PushBack(Event(refresh, 1), false);
         queue.PushBack(Event(refresh, 2), true);
         queue.PushBack(Event((uint)EventDescription.Tags.OnlineSetConfiguration), true);

         queue.GetFront(out EventDescription first, out bool bFirstForced);
         Assert.Equal((uint)MouseMessages.WM_LBUTTONDOWN, first.dwTag);
         Assert.False(bFirstForced);

         queue.GetFront(out EventDescription second, out bool bSecondForced);
         Assert.Equal(refresh, second.dwTag);
         Assert.Equal(2u, second.dwParam1);
         Assert.True(bSecondForced);

         Assert.True(queue.Empty);
         Assert.Throws<InvalidOperationException>(() => queue.GetFront(out _, out _));
      }
   }
}
