/*
 * Checks PLCopen XML import and export. An inVariable element is read into an InVariable, with its
 * problems passed to the reporter, then dumped and read back. An Action is dumped with its
 * relative position and an XHTML documentation element.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ELREVIA.PLCopenXMLCommon;
using Xunit;

public class PLCopenXmlTests
{
    /// <summary>
    /// Collects the messages the importer reports, so the test can count and inspect them.
    /// </summary>
    public class Reporter
    {
        public List<string> Errors = new List<string>();
        public void ReportError(string message) { Errors.Add(message); }
    }

    [Fact]
    public void InVariableIsImportedReportedAndDumpedAgain()
    {
        var doc = new XmlDocument();
        doc.LoadXml("<inVariable localId='4' negated='true' edge='rising' storage='Set'><position x='10' y='20'/><expression>bStart</expression></inVariable>");
        var reporter = new Reporter();
        var variable = new InVariable(doc.DocumentElement, reporter, true);
        Assert.Equal("bStart", variable.Expression);
        Assert.True(variable.Negated);
        Assert.Equal(EdgeModifier.Rising, variable.Edge);
        // The storage value Set is not taken over: Storage stays None, and exactly one error
        // naming the attribute is reported.
        Assert.Equal(StorageModifier.None, variable.Storage);
        Assert.Equal(4UL, variable.LocalId);
        Assert.Contains("'storage'", Assert.Single(reporter.Errors));

        var text = new StringWriter();
        using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
        {
            variable.Dump(writer);
        }
        // Reading the dumped XML back checks that the expression, the edge and the position
        // survive the round trip.
        doc.LoadXml(text.ToString());
        var again = new InVariable(doc.DocumentElement, reporter, true);
        Assert.Equal("bStart", again.Expression);
        Assert.Equal(EdgeModifier.Rising, again.Edge);
        Assert.Equal(20m, again.Position.Y);
    }

    [Fact]
    public void ActionIsDumpedWithItsPositionAndDocumentation()
    {
        var action = new ELREVIA.PLCopenXMLCommon.Action(new Position(30m, 40m), null, "Starts the pump", 7, 0m, 0m, null,
            Qualifier.N, null, null, "StartPump", null);

        var text = new StringWriter();
        using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
        {
            action.DumpAction(writer);
        }
        var doc = new XmlDocument();
        doc.LoadXml(text.ToString());
        // The decimal 30 is written without a fraction.
        Assert.Equal("30", doc.DocumentElement["relPosition"].GetAttribute("x"));
        // The documentation text is wrapped in an element of the XHTML namespace, not written as
        // bare text.
        XmlElement xhtml = (XmlElement)doc.DocumentElement["documentation"].FirstChild;
        Assert.Equal("http://www.w3.org/1999/xhtml", xhtml.NamespaceURI);
        Assert.Equal("Starts the pump", xhtml.InnerText);
    }
}
