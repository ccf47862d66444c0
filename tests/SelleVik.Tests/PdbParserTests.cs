/*
 * Tests a PDB parser against Try.pdb in the Pdb folder beside the test assembly. The first test
 * checks drive identification, help and DLL entries, code lookups with their default parameter
 * types, and IF/ELSE blocks. The second appends two Menue segments to a copy, parses it, writes it
 * back and checks the hex string conversion.
 */
using System.IO;
using JalmeNia;
using Xunit;

public class PdbParserTests
{
    private static readonly string TryFolder = Path.Combine(Path.GetDirectoryName(typeof(PdbParserTests).Assembly.Location), "Pdb");

    [Fact]
    public void ParserReadsTheSegmentsOfAPdbAndResolvesTheCodesParamTypes()
    {
        var parser = new PDBParser();
        PDB pdb = parser.Read(new FileInfo(Path.Combine(TryFolder, "Try.pdb")), Path.GetTempPath());

        // When parsing fails, the parser's last log file becomes the assertion message.
        Assert.True(parser.LastParsingSuccessful, File.ReadAllText(Path.Combine(parser.PathOfLastLogFile, parser.NameOfLastLogFile)));
        Assert.Equal("9300I", pdb.Drive.SWIdB.ControlUnit);
        Assert.Equal("1", pdb.Drive.SWIdB.SWRevisionSub);
        Assert.Equal("Conveyor", pdb.Drive.SWIdE);
        Assert.Null(pdb.Drive.SWIdF);
        Assert.Equal("Try.chm", pdb.Help.GetHelpEntry(1).AsString);
        Assert.True(pdb.Dll.HasDllEntry(3));
        Assert.False(pdb.Help.HasHelpEntry(3));

        PDBSegment_Code code = pdb.Params.GetCodeSegmentByCodeNumber(17);
        // Code 17 references the shared default parameter type Std, and GetOwnOrReferencedEntry
        // yields its data type through that reference.
        Assert.Same(pdb.DefaultParamTypes.GetChildSegment("Std"), code.ReferencedDefaultParamType);
        Assert.Equal("INTEGER32", code.GetOwnOrReferencedEntry(PDBParameter.DataTypeStr).AsString);

        // the IF block and its ELSE each hold their code; the line after the ELSE is read again by Params
        var condition = (PDBSegment_IF)pdb.Params.GetConditionedChildSegmentByIndex(0);
        Assert.Equal("$Variant", condition.FirstExpression);
        Assert.IsType<PDBSegment_Code>(condition.GetChildSegmentByIndex(0));
        Assert.Equal(19, ((PDBSegment_Code)condition.ElseSegment.GetChildSegmentByIndex(0)).Code);
        // The code is padded to five digits and the subcode to three: 17 and 2 give C00017_002.
        Assert.Equal("C00017_002", PDBSegment_Code.IdentifierStringFrom(17, 2));
    }

    // A file may hold several Menue segments: all are written back, and a hex string with its
    // trailing H converts as without it.
    [Fact]
    public void EveryMenueSegmentIsWrittenBackAndAHexSuffixConverts()
    {
        string folder = Path.Combine(Path.GetTempPath(), "PdbMenues" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, "Menues.pdb");
        File.WriteAllText(file, File.ReadAllText(Path.Combine(TryFolder, "Try.pdb"))
            + "Menue\n{\nItem\n{\nName=Main\nText=Main menu\nALL\n}\n}\nMenue\n{\nItem\n{\nName=Service\nText=Service menu\nALL\n}\n}\n");

        // The folder passed with the file is the second argument, the same one the first test
        // fills with the temp path.
        PDB pdb = new PDBParser().Read(new FileInfo(file), folder);
        var output = new MemoryStream();
        var writer = new StreamWriter(output);
        // Flush moves the StreamWriter's buffer into the MemoryStream before its bytes are read.
        pdb.WriteTo(writer, "  ", "");
        writer.Flush();
        string written = System.Text.Encoding.UTF8.GetString(output.ToArray());

        Assert.Contains("Name=Main", written);
        Assert.Contains("Name=Service", written);
        // 1A is 26 in hexadecimal, and the trailing H makes no difference.
        Assert.Equal(26, PDB.ConvertHexadecimalStringToInteger("1AH"));
    }
}
