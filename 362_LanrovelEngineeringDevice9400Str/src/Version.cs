using System.Reflection;

[assembly: AssemblyVersion("1.31.0.41682")]
