using System;
using System.IO;
using ElviLia.Model;
using Xunit;

public class LdaXmlTests
{
    [Fact]
    public void SavedDocumentOpensWithItsVersionsAndCreation()
    {
        var file = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"));
        // The file name is a fresh guid. The finally block deletes the file even when an assertion
        // fails.
        try
        {
            LDAXml.Create().Save(file);

            LDAXml opened = LDAXml.Open(file);

            Assert.Equal(LDAXml.LdaXmlSchemaVersion, opened.SchemaVersion);
            Assert.Equal(new Version(1, 0, 0, 0), opened.DocumentInformation.DocumentVersion);
            Assert.Equal(Environment.UserName, ((LDADocumentModification)opened.DocumentInformation.GetFirstChildWith("Creation")).Author);
        }
        finally
        {
            file.Delete();
        }
    }
}
