/*
 * Checks that localized package names and display nodes are kept per culture. A culture without
 * its own entry gives null, not the plain PackageName.
 */
using System.Globalization;
using Lanrovel.Model.PackageBuilder;
using Xunit;

public class PackageBuilderTests
{
    [Fact]
    public void LocalizedNamesAreKeptPerCultureWithoutFallback()
    {
        var config = new BuildConfiguration { PackageName = "Drives" };
        var german = new CultureInfo("de-DE");
        config.SetLocalizedPackageName(german, "Antriebe");
        config.SetLocalizedDisplayNodes(german, "Knoten");
        Assert.Equal("Antriebe", config.GetLocalizedPackageName(german));
        Assert.Null(config.GetLocalizedPackageName(new CultureInfo("fr-FR")));
        // German was set twice, once for the name and once for the nodes, yet it is listed once.
        Assert.Equal(new[] { german }, config.PackageCultures);
        Assert.Equal("Knoten", config.GetLocalizedDisplayNodes(german));
    }
}
