/*
 * Checks the error texts of the error text manager from the shared module system. Each text is a
 * name followed by the error class and the code in hex, as in "(0x100 / 0x840C)".
 */
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;
using Xunit;

namespace ActionEncoderAndErrorTexts.Tests
{
    public class ErrorTextTests
    {
        /// <summary>
        /// The static constructor of ModulesSystem runs on this first access, so the modules are
        /// started before any test here runs.
        /// </summary>
        private readonly IErrorTextManager manager = ModulesSystem.Get<IErrorTextManager>();

        [Fact]
        public void ErrorTextIsReadForADeviceErrorCode()
        {
            Assert.Equal("DevLimitViolation (0x100 / 0x840C)", manager.GetErrorObject(manager.ErrorClassDevice, 0x840C));
            // The code 0x08000000 is printed as 0x8000000, because the hex in the text has no
            // leading zeros.
            Assert.Equal("EplGenErr (0x4 / 0x8000000)", manager.GetErrorText(4, 0x08000000));
        }

        [Fact]
        public void CodesThatNoTableNamesAndMasksReadAsUnknown()
        {
            // A code that no table lists still gets a text, "Unknown error", with the same class
            // and code suffix as a known one.
            Assert.Equal("Unknown error (0x100 / 0x1234)", manager.GetErrorText(manager.ErrorClassDevice, 0x1234));
            Assert.Equal("Unknown error (0x1000 / 0xDDE01000)", manager.GetErrorText(0x1000, 0xDDE01000));
            Assert.Equal("Unknown error (0x40000 / 0x1)", manager.GetErrorText(0x40000, 1));
            Assert.Equal("Bad quality (0x8000 / 0x1)", manager.GetErrorText(manager.ErrorClassOpc, 1));
            Assert.Equal("InvalidClient (0x1000 / 0xDDE10001)", manager.GetErrorText(0x1000, 0xDDE10001));
        }
    }
}
