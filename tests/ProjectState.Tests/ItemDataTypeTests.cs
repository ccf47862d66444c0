/*
 * Checks that the data-type enumeration maps its values to a CLR type and a bit length through its
 * extension methods. Only a few members are sampled, and a type with no fixed length answers null.
 */
using System;
using Lanrovel.Model.Communication;
using Xunit;

namespace ProjectState.Tests
{
    public class ItemDataTypeTests
    {
        /// <summary>
        /// The bit length is a nullable number: Bool is 1 bit, Float is 32 bits, and String has
        /// none.
        /// </summary>
        [Fact]
        public void ItemDataTypesGiveTheirClrTypeAndBitLength()
        {
            // Array maps to a byte array, not to an element type.
            Assert.Equal(typeof(byte[]), ItemDataType.Array.GetDataType());
            Assert.Equal(typeof(ushort), ItemDataType.UInt16.GetDataType());
            Assert.Equal(typeof(bool), ItemDataType.Bool.GetDataType());
            Assert.Equal(1, ItemDataType.Bool.GetItemDataTypeLength());
            Assert.Equal(32, ItemDataType.Float.GetItemDataTypeLength());
            // A null length marks a type whose size is not fixed.
            Assert.Null(ItemDataType.String.GetItemDataTypeLength());
        }
    }
}
