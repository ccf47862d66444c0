/*
 * Copies a safety document's children into a second document by element name and checks that they
 * come back typed. DescriptionInformation keeps its version, "SafetyOption" fills the SafetyOption
 * property, and the document still ends with two elements although "Unknown" was added too.
 */
using System;
using System.Globalization;
using System.Linq;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument;
using Xunit;

public class SafetyDocumentTests
{
    [Fact]
    public void LoadingCreatesTypedChildrenByElementName()
    {
        var document = new SafetyDocumentElement(new CultureInfo("de-DE"), new Version(2, 1));
        // The description version is stored as text and read back as "1.3" from the copy.
        document.AddDescriptionInformation(new Version(1, 3), "2020-01-01T00:00:00");

        var loaded = new SafetyDocumentElement(CultureInfo.InvariantCulture, new Version(1, 0));
        foreach (ElementBase child in document.Elements)
        {
            loaded.AddElement(loaded.CreateChildElement(child.Name, child.Properties));
        }
        loaded.AddElement(loaded.CreateChildElement("SafetyOption", new ElementProperty[0]));
        loaded.AddElement(loaded.CreateChildElement("Unknown", new ElementProperty[0]));

        Assert.Equal("1.3", loaded.DescriptionInformation.Properties.Single(p => p.Name == "DocumentVersion").Value);
        Assert.NotNull(loaded.SafetyOption);
        Assert.Equal(2, loaded.Elements.Count);
        // The original keeps the culture it was built with. The copy's own culture is not checked.
        Assert.Equal("de-DE", document.Language.Name);
    }
}
