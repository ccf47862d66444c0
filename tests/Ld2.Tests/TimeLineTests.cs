/*
 * Checks TimeLine<string, long>: SetWhile moves each entry whose timestamp meets the predicate to
 * the time the selector gives and returns the moved entries, and FirstTimeChanged reports changes
 * of the earliest entry.
 */
using Lanrovel.Common.Tools.Contracts.Schedule;
using Lanrovel.Common.Tools.Schedule;
using Xunit;

namespace Ld2.Tests
{
    public class TimeLineTests
    {
        [Fact]
        public void DueEntriesMoveToTheirNextTimeAndTheFirstChangeIsReported()
        {
            var line = new TimeLine<string, long>();
            var changes = new List<FirstEventChangeType>();
            line.FirstTimeChanged += (_, e) => changes.Add(e.Change);
            line.Set("a", 5);
            line.Set("b", 20);

            // Only "a" at 5 meets Timestamp <= 10; it moves to 30, so "b" at 20 becomes first.
            var due = line.SetWhile(x => x.Timestamp <= 10, _ => 30).Select(x => x.Value).ToList();

            Assert.Equal(new[] { "a" }, due);
            Assert.True(line.PeekTimestamp(out var next));
            Assert.Equal(20, next);
            line.Remove("a");
            line.Remove("b");
            // Trace: "a" at 5 is the first entry (Added); setting "b" at 20 behind it raises
            // nothing; moving "a" to 30 makes "b" first (Changed); removing "a" from the back
            // raises nothing; removing "b" empties the line (Removed).
            Assert.Equal(new[] { FirstEventChangeType.Added, FirstEventChangeType.Changed, FirstEventChangeType.Removed }, changes.ToArray());
        }
    }
}
