/*
 * Saves a parameter set to a binary file and opens it again, expecting the same speed and a name
 * taken from the file name. It then flips the lowest bit of byte 5 and expects opening to throw
 * InvalidDataException.
 */
using System.IO;
using Lanrovel.SmartMotor.Model;
using Xunit;

public class SmartMotorTests
{
    [Fact]
    public void SavedParameterSetOpensAgainAndAChangedByteIsRefused()
    {
        var file = new FileInfo(Path.Combine(Path.GetTempPath(), "Conveyor4.smp"));
        try
        {
            var parameterSet = new ParameterSet(SmartMotorType.MSEMAxx_063_42);
            parameterSet.Speed1.Value = (short)15000;
            ParameterSetManager.SaveParameterSet(parameterSet, file);

            var opened = ParameterSetManager.OpenParameterSet(file);
            Assert.Equal((short)15000, opened.Speed1.Value);
            Assert.Equal("Conveyor4", opened.ParameterSetName.Value);

            var data = File.ReadAllBytes(file.FullName);
            data[5] ^= 0x01;
            File.WriteAllBytes(file.FullName, data);
            // Refresh drops the FileInfo's cached attributes from before the rewrite.
            file.Refresh();
            Assert.Throws<InvalidDataException>(() => ParameterSetManager.OpenParameterSet(file));
        }
        finally
        {
            file.Delete();
        }
    }
}
