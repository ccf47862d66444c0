/*
 * Tests the IStorage extension methods for file names and extensions against a Moq storage whose
 * only setup is '/' as directory separator. Only the last segment's extension changes, escaped
 * names stay escaped in Urls but are unescaped as file names, and relative Urls work. A Url that
 * ends in a separator has no file name and is rejected.
 */
using System;
using System.Linq;
using ELREVIA.ProjectFormat;
using Moq;
using Xunit;

namespace ProjectFormat.Tests
{
    public class StorageBackendExtensionsTests
    {
        /// <summary>
        /// Mock.Of turns the predicate into a setup, so DirectorySeparator returns the given
        /// character and other members return defaults.
        /// </summary>
        private static IStorage Backend(char separator) => Mock.Of<IStorage>(s => s.DirectorySeparator == separator);

        [Fact]
        public void ChangeExtensionReplacesOnlyTheFileNameOfAProjectUrl()
        {
            IStorage storage = Backend('/');
            Uri project = new Uri("file:///work/Demo.project/Demo.project");

            Uri sideCar = storage.ChangeExtension(project, "precompilecache");

            // The folder "Demo.project" keeps its name; only the last segment's extension changes.
            Assert.Equal("file:///work/Demo.project/Demo.precompilecache", sideCar.OriginalString);
            // The name comes back unescaped, with %20 as a space.
            Assert.Equal("Demo precompile.x", storage.GetFileName(new Uri("file:///a/Demo%20precompile.x")));
            Assert.Equal("x.st", storage.GetFileName(new Uri("dir\\sub/x.st", UriKind.Relative)));
            // ToList enumerates the result, so the exception is raised inside Assert.Throws even
            // if GetFileNames works lazily.
            Assert.Throws<ArgumentException>(() => storage.GetFileNames(new[] { new Uri("file:///a/dir/") }).ToList());
        }

        // An escaped file name of an absolute url and a relative url get the new extension too.
        [Fact]
        public void ChangeExtensionHandlesEscapedNamesAndRelativeUrls()
        {
            IStorage storage = Backend('/');

            // The new name keeps %20 in the Url rather than a space.
            Assert.Equal("file:///a/Demo%20precompile.y", storage.ChangeExtension(new Uri("file:///a/Demo%20precompile.x"), "y").OriginalString);
            Assert.Equal("dir/x.bak", storage.ChangeExtension(new Uri("dir/x.st", UriKind.Relative), "bak").OriginalString);
        }
    }
}
