/*
 * Checks the ItemDataType code layout by reflection: for each scalar code up to 0x0F, the code
 * 0x0F higher must carry, in its ItemDataTypeAttribute, the array type of the scalar's CLR type.
 */
using System.Reflection;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Xunit;

namespace Ld2.Tests
{
    public class ServiceContractsTests
    {
        [Fact]
        public void ArrayCodesAreScalarCodesPlus0x0F()
        {
            foreach (ItemDataType scalar in Enum.GetValues(typeof(ItemDataType)))
            {
                // Undefined and codes above 0x0F are skipped, so only scalar codes are used as the
                // base of the sum.
                if (scalar == ItemDataType.Undefined || (byte)scalar > 0x0F)
                    continue;
                var array = (ItemDataType)((byte)scalar + 0x0F);
                Assert.Equal(TypeOf(scalar).MakeArrayType(), TypeOf(array));
            }
        }

        /// <summary>
        /// Looks up the enum field by the code's name; a code with no named member would make
        /// GetField return null and the lookup throw.
        /// </summary>
        private static Type TypeOf(ItemDataType code) =>
            typeof(ItemDataType).GetField(code.ToString()).GetCustomAttribute<ItemDataTypeAttribute>().Type;
    }
}
