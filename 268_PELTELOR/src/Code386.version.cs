[assembly: System.Reflection.AssemblyVersion("3.5.21.60")]
