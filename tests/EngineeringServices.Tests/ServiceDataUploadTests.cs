/*
 * Adds items with error codes 30, 10 and 30 to a logbook and expects 10 and 30: the repeated item
 * is dropped and the rest come out ordered by code. Items order by CompareTo, and they are equal,
 * with equal hashes, when their codes match.
 */
using Lanrovel.Engineering;
using Lanrovel.Model.ServiceDataUpload;
using Xunit;

public class ServiceDataUploadTests
{
    private class Item : ILogbookItem
    {
        public Item(uint code) { ErrorCode = code; }
        public string Text => "error " + ErrorCode;
        public uint? ErrorCode { get; }
        public ReadOnlyCollection<string> Values => null;
        public string GetValue(string columnName) => null;
        /// <summary>
        /// Casts to Item and reads ErrorCode.Value, so a null code or another type throws.
        /// </summary>
        public int CompareTo(object obj) => ErrorCode.Value.CompareTo(((Item)obj).ErrorCode.Value);
        public override bool Equals(object obj) => obj is Item other && other.ErrorCode == ErrorCode;
        public override int GetHashCode() => (int)ErrorCode.Value;
    }

    private class Logbook : LogbookBase
    {
        public override ReadOnlyCollection<LogbookColumn> Columns => null;
    }

    [Fact]
    public void LogbookSkipsRepeatedItemsAndListsThemInOrder()
    {
        var logbook = new Logbook();
        logbook.AddItem(new Item(30));
        logbook.AddItem(new Item(10));
        logbook.AddItem(new Item(30));

        Assert.Equal(new uint?[] { 10, 30 }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(logbook.Items, i => i.ErrorCode)));
    }
}
