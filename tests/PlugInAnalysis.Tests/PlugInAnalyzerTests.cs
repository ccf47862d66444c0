using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using ELREVIA.APPlugInAnalyzer;
using Microsoft.Extensions.Logging.Abstractions;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

// This test assembly is itself the plug-in that the analyzer reads.
[assembly: PlugInGuid("{3C0B2E51-8D7A-4F63-9E2C-51A4D1C07F18}")]

namespace PlugInAnalysis.Tests
{
    public class PlugInAnalyzerTests
    {
        [TypeGuid("{A5E2F6C1-0B3D-4A7E-8C19-6D2F4B8E9A01}")]
        public class AnalyzedPlugInClass : IDisposable
        {
            public void Dispose() { }
        }

        [Fact]
        public void AnalyzePlugInBundle_ReadsPlugInGuidAndTypeGuidsFromTheFile()
        {
            string path = typeof(PlugInAnalyzerTests).Assembly.Location;
            var analyzer = new PlugInAnalyzer(new PlugInAnalyzerEnvironment(new FileSystem()), NullLogger.Instance);

            PlugInBundle bundle = analyzer.AnalyzePlugInBundle(new[] { path });

            var plugIn = Assert.Single(bundle.PlugInComponents);
            Assert.Equal(new Guid("{3C0B2E51-8D7A-4F63-9E2C-51A4D1C07F18}"), plugIn.Guid);
            Assert.StartsWith("PlugInAnalysis.Tests,", plugIn.AssemblyName);
            // The nested class is reported once, under its nested name, with its interface.
            var type = Assert.Single(plugIn.TypeInfos);
            Assert.Equal(new Guid("{A5E2F6C1-0B3D-4A7E-8C19-6D2F4B8E9A01}"), type.TypeGuid);
            Assert.Equal(TypeKind.Class, type.Kind);
            Assert.Contains("AnalyzedPlugInClass", type.TypeName);
            Assert.Contains(type.ItfTypes, name => name.Contains("IDisposable"));
            // The stand-in host the plug-in references lies beside it and is read as an interface component.
            Assert.Contains(bundle.InterfaceComponents, c => c.AssemblyName.StartsWith("PELTELOR.ElreVia.Core,"));
        }
    }
}
