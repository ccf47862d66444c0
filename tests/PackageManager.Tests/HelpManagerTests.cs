/*
 * Installs a help package holding a map file and a chm. It then checks that the chm file reader
 * finds that chm both by product name and by class name.
 */
namespace PackageManager.Tests
{
    using System;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.Implementations.HelpManager.FileReading;
    using Xunit;

    public class HelpManagerTests
    {
        public HelpManagerTests()
        {
            PackageEnvironment.Start();
        }

        [Fact]
        public void GetHelpFileNameBySoftwareProduct_FindsTheChmOfAnInstalledHelpPackage()
        {
            const string Map = "<ChmHelp><FileIdentification><Product>TestProduct</Product><ClassName>TestClass</ClassName></FileIdentification></ChmHelp>";
            // The map names TestProduct and TestClass, and the package carries the language en.
            var packageFile = PackageEnvironment.CreatePackageFile("help", "Help", "StandardStrategy", Tuple.Create("Language", "en"), "TestProduct_DMap.xml", Map, "TestProduct.chm", "chm");
            Assert.Null(SystemManager.GetService<IModuleRepository>().InstallPackage(packageFile, packageFile.FullName));

            var chm = ChmFileReader.Instance.GetHelpFileNameBySoftwareProduct("TestProduct");

            Assert.EndsWith("TestProduct.chm", chm);
            Assert.Equal(chm, ChmFileReader.Instance.GetHelpFileByEncodedType("TestClass"));
            // An unknown product gives an empty string rather than null.
            Assert.Equal(string.Empty, ChmFileReader.Instance.GetHelpFileNameBySoftwareProduct("OtherProduct"));
        }
    }
}
