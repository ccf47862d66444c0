using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyConfiguration(Version.Configuration)]
[assembly: AssemblyProduct(Version.Product)]
[assembly: AssemblyCompany(Version.Company)]
[assembly: AssemblyCopyright(Version.Copyright)]

[assembly: AssemblyTitle(Version.AssemblyTitle)]
[assembly: AssemblyVersion(Version.Number)]

[assembly: InternalsVisibleTo("Lanrovel.OpcUaMappingEditor.BackEndQueries.Tests")]
