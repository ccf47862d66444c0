/*
 * Stores setup files in an InMemoryStorage and checks how LocalSetupRepository derives keys and
 * versions from their file names.
 */
using System.Reactive.Linq;
using Deployment.Repository.Setup.Source;
using Deployment.Storage.InMemory;
using Xunit;

namespace Deployment.Tests;

public class SetupRepositoryTests
{
    [Fact]
    public async Task LocalSetupRepository_FindsSetupsStoredInItsStorage()
    {
        var storage = new InMemoryStorage();
        await storage.InitializeAsync();
        // "readme.txt" does not have a setup's name, and it is left out of the keys.
        foreach (var key in new[] { "setups/Tool 2024.1.exe", "setups/Tool 2024.2 Build 7.exe", "setups/Other64 2023.exe", "setups/readme.txt" })
            await storage.CreateObjectAsync(key, new MemoryStream(new byte[] { 1, 2, 3 }));
        var repository = new LocalSetupRepository("local", true, storage, new TestEnvironment());

        var keys = await repository.EnumerateKeys().ToList();
        // Keys group setups by product, year and bitness. Both Tool files share one key, and
        // "Other64" becomes product Other, 64 bit.
        Assert.Equal(new[] { "Other 2023 (64 bit)", "Tool 2024 (32 bit)" }, keys.Select(k => k.ToString()).OrderBy(k => k));

        var tool = keys.Single(k => k.Product == "Tool");
        var versions = await repository.EnumerateVersions(tool).ToList();
        // Versions under one key differ by patch and build, and a name without "Build" gets build
        // 0.
        Assert.Equal(new[] { "1/0", "2/7" }, versions.Select(v => $"{v.Version.Patch}/{v.Version.Build}").OrderBy(v => v));
    }
}
