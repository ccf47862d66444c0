/*
 * Runs the package manager's commands in process against a mocked customization and checks the
 * packages and logs they produce. Each test gets a scratch folder that is created with the
 * instance and deleted in Dispose. The constructor registers the customization and starts the
 * environment before any command runs. Run parses the arguments and executes the commands into a
 * log file of their own, and TemplatesArchive builds the zip input for the import tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Lanrovel.Commands.PackageManagement;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Lpk;
using Lanrovel.PackageManagerCmd;
using Lanrovel.PackageManagerCmd.CommandLine;
using Moq;
using Xunit;

/// <summary>
/// The package manager command line behind the customization check of its Program: the test
/// registers the customization (its package repository in the temp folder), starts the
/// environment as Program does and runs the commands read from the command line.
/// </summary>
public class PackageManagerCmdTests : IDisposable
{
    /// <summary>
    /// A new GUID per instance keeps each test's archives, packages and logs apart, since xUnit
    /// makes one instance per test.
    /// </summary>
    private readonly DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PackageManagerCmdTry" + Guid.NewGuid().ToString("N")));

    public PackageManagerCmdTests()
    {
        var customization = new Mock<ICustomization>();
        // Only the repository folder is set up. Its name has no GUID, so every test and every run
        // shares it.
        customization.Setup(c => c.GetPackageRepositoryDirectory()).Returns(new DirectoryInfo(Path.Combine(Path.GetTempPath(), "PackageManagerCmdRepository")));
        SystemManager.RegisterInstance<ICustomization>(customization.Object);
        // Starts the environment from the program's own assembly file, after the customization is
        // registered.
        PackageManagerCmdStartUp.InitializeEnvironment(new FileInfo(typeof(PackageManagerCmdStartUp).Assembly.Location), null);
    }

    public void Dispose()
    {
        folder.Delete(true);
    }

    /// <summary>The log of the last Run.</summary>
    private string log;

    /// <summary>Runs the command line as Program does: the commands in order, up to the first error.</summary>
    private ExecuteResult Run(params string[] args)
    {
        var reader = new CommandLineReader(args);
        Assert.False(reader.Commands.HasError);
        ExecuteResult result = null;
        // A fresh log file per Run, so log holds only this run's output.
        var logFile = new FileInfo(Path.Combine(folder.FullName, Guid.NewGuid().ToString("N") + ".log"));
        using (var logger = new ConsoleLogger())
        {
            logger.SetOutputFile(logFile);
            foreach (var command in reader.Commands.ResultObject)
            {
                // result keeps the last executed command's result: the failing one on error, else
                // the last one. It stays null when the line holds no command.
                result = command.Execute(logger);
                if (result.HasError)
                {
                    break;
                }
            }
        }

        log = File.ReadAllText(logFile.FullName);
        return result;
    }

    private string TemplatesArchive(string name)
    {
        string path = Path.Combine(folder.FullName, name);
        // The archive holds one entry, Conveyor/Project.xml, which the import below turns into a
        // package whose content is FastProjectTemplates.
        using (var archive = ZipFile.Open(path, ZipArchiveMode.Create))
        {
            using (var writer = new StreamWriter(archive.CreateEntry("Conveyor/Project.xml").Open()))
            {
                writer.Write("<Project />");
            }
        }

        return path;
    }

    /// <summary>The program's -? prints the usage with the general return values before its customization check.</summary>
    [Fact]
    public void HelpListsTheGeneralReturnValues()
    {
        // A separate process, so the customization the constructor registered does not reach it;
        // exit code 0 shows that -? is answered without one.
        var start = new ProcessStartInfo("mono", $"\"{typeof(PackageManagerCmdStartUp).Assembly.Location}\" -?")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        };
        using (var process = Process.Start(start))
        {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            Assert.Contains("-90 Initializing SystemManager failed", output);
            Assert.Contains("-99 Installation of Lanrovel.PackageManagerCmd incorrect", output);
        }
    }

    [Fact]
    public void ImportPutsTheTemplatesArchiveIntoAPackageThatListsIt()
    {
        string module = TemplatesArchive("Templates.zip");
        string packageFile = Path.Combine(folder.FullName, "Templates.lpk");

        // Maker=Try is a name=value pair that ends up among the manifest's properties.
        Assert.False(Run("-Import", module, packageFile, "Maker=Try").HasError);

        var package = LPK.Open(new FileInfo(packageFile), FileAccess.Read);
        Assert.Equal(new[] { "Templates.zip" }, package.Modules.Select(m => m.Name).ToArray());
        Assert.Equal("FastProjectTemplates", package.PackageManifest.Content);
        Assert.Equal("FastProjectTemplatesInstallStrategy", package.PackageManifest.InstallStrategyName);
        Assert.Equal("Try", package.PackageManifest.Properties["Maker"]);
    }

    [Fact]
    public void ImportChecksTheModuleVersionAndItsFileUnlessForced()
    {
        string module = TemplatesArchive("Templates.zip");
        string packageFile = Path.Combine(folder.FullName, "Templates.lpk");
        Assert.False(Run("-Import", module, packageFile).HasError);

        // the same archive again: skipped; forced: imported again
        Assert.False(Run("-Import", module, packageFile).HasError);
        Assert.Contains("1 module(s) skipped", log);
        Assert.False(Run("-ForceImport", module, packageFile).HasError);
        Assert.Contains("1 module(s) imported", log);

        // A module file that does not exist ends with -103 and a command without its package file
        // ends with -91. A file that is no templates archive gives some error.
        Assert.Equal(-103, Run("-Import", Path.Combine(folder.FullName, "missing.zip"), packageFile).ErrorNumber);
        Assert.Equal(-91, Run("-Import", module).ErrorNumber);
        string loose = Path.Combine(folder.FullName, "loose.txt");
        File.WriteAllText(loose, "no templates");
        Assert.True(Run("-Import", loose, Path.Combine(folder.FullName, "Loose.lpk")).HasError);
    }
}
