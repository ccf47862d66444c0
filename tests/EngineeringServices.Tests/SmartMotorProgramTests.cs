/*
 * Runs the SmartMotor program in-process in two ways: through its entry point with "-script" and a
 * script file, and through its main form with a parameter set file. Each test gets its own
 * temporary folder, since xUnit builds a new instance per test, and Dispose deletes it
 * recursively. SaveConveyor writes the parameter set each test starts from. Scripts may carry
 * comment and blank lines, and every failing case yields -1.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.SmartMotor;
using Lanrovel.SmartMotor.Model;
using Lanrovel.SmartMotor.ScriptEngine;
using Xunit;

public class SmartMotorProgramTests : IDisposable
{
    private readonly DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "SmartMotorTry" + Guid.NewGuid().ToString("N")));

    public void Dispose()
    {
        folder.Delete(true);
    }

    private static int Start(params string[] args)
    {
        // Calls the Main method of the assembly that holds Script, passing the arguments as one
        // string array, and reads its int result as the exit code.
        return (int)typeof(Script).Assembly.EntryPoint.Invoke(null, new object[] { args });
    }

    private string Write(string name, string text)
    {
        string path = Path.Combine(folder.FullName, name);
        File.WriteAllText(path, text);
        return path;
    }

    private string SaveConveyor()
    {
        var parameterSet = new ParameterSet(SmartMotorType.MSEMAxx_063_42);
        ParameterFactory.SetDefaultValues(parameterSet);
        // Parameters still without a value after the defaults get an empty string or "0", decoded
        // by each parameter's own type.
        foreach (var parameter in parameterSet.Parameters.Where(p => !p.HasValue))
        {
            parameter.Value = parameter.DecodeValue(parameter.DataType == TypeCode.String ? "" : "0");
        }

        // The stored value is ten times the displayed speed: 15000 shows as 1500.0 r/min.
        parameterSet.Speed1.Value = (short)15000;
        parameterSet.ParameterSetName.Value = "Conveyor";
        parameterSet.GearRatio.Value = 1000u;
        var file = new FileInfo(Path.Combine(folder.FullName, "Conveyor.xml"));
        ParameterSetManager.SaveParameterSetXml(parameterSet, file);
        return file.FullName;
    }

    [Fact]
    public void ScriptChangesAParameterSetFileAndEndsWithItsReturnCode()
    {
        string input = SaveConveyor();
        string output = Path.Combine(folder.FullName, "Lift.xml");
        // The script returns 3 and then 4; the expected exit code 3 means the first return ends
        // it.
        string script = Write("job.txt", "# speed of the lift\nopen " + input + "\nset Speed1 1200.5\n\nsave " + output + "\nreturn 3\nreturn 4\n");

        Assert.Equal(3, Start("-script", script));
        var saved = ParameterSetManager.OpenParameterSetXml(new FileInfo(output));
        // "set Speed1 1200.5" is stored as 12005 by the same factor of ten.
        Assert.Equal((short)12005, saved.Speed1.Value);
    }

    [Fact]
    public void FailingScriptsGiveMinusOne()
    {
        string input = SaveConveyor();
        // missing script file, a speed beyond its limit, a command before any set is open, an unknown command
        Assert.Equal(-1, Start("-script", Path.Combine(folder.FullName, "missing.txt")));
        Assert.Equal(-1, Start("-script", Write("limit.txt", "open " + input + "\nset Speed1 3000\nreturn 0\n")));
        Assert.Equal(-1, Start("-script", Write("noset.txt", "save " + Path.Combine(folder.FullName, "x.xml") + "\n")));
        Assert.Equal(-1, Start("-script", Write("unknown.txt", "erase\n")));
        Assert.Equal(0, Start("-script", Write("empty.txt", "# nothing\n")));
    }

    [Fact]
    public void MainWindowShowsTheParameterSetFileItWasStartedWith()
    {
        string input = SaveConveyor();
        using (var form = new MainForm(Moq.Mock.Of<ICustomization>(), new[] { input }))
        {
            form.Show();
            Assert.Equal("Conveyor", form.SelectedParameterSet.ParameterSetName.Value);
            var view = form.Controls.OfType<ListView>().Single();
            var speed = view.Items.Cast<ListViewItem>().Single(i => ((Parameter)i.Tag).Id == ParameterId.Speed1);
            Assert.Equal(new[] { "1500.0", "r/min" }, new[] { speed.SubItems[1].Text, speed.SubItems[2].Text });
            Assert.DoesNotContain(view.Items.Cast<ListViewItem>(), i => ((Parameter)i.Tag).Category == ParameterCategory.Internal);
            form.Close();
        }

        // ParameterSets is static, so it is cleared to keep the set opened by the form out of
        // later tests.
        ParameterSetManager.ParameterSets.Clear();
    }
}
