/*
 * Writes a customization document whose Signature attribute does not match its content to a
 * randomly named temporary file. The test expects the Customization constructor to refuse it with
 * a CustomizationException that carries this exact message. The finally block deletes the file
 * even when an assertion fails.
 */
using System.IO;
using Lanrovel.Engineering.Customization;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Xunit;

namespace Engineering.Tests
{
    public class CustomizationTests
    {
        [Fact]
        public void AFileWhoseSignatureDoesNotMatchIsRefused()
        {
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml"));
            File.WriteAllText(file.FullName,
                "<Customization FormatVersion=\"2.0\" Signature=\"AAAA\"><CompanyName>Acme</CompanyName><Main Title=\"Starter\" /></Customization>");
            try
            {
                var exception = Assert.Throws<CustomizationException>(() => new Customization(file));
                Assert.Equal("Invalid document: signature incorrect", exception.Message);
            }
            finally
            {
                file.Delete();
            }
        }
    }
}
