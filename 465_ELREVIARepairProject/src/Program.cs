using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.RepairProject
{
    class Program
    {
        //--------------------------------------------------------------------------------------------------------------
        static int Main(string[] args)
        {
            Console.WriteLine(((AssemblyTitleAttribute)Attribute
                .GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false))
                .Title);
            Console.WriteLine(((AssemblyCopyrightAttribute)Attribute
                .GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false))
                .Copyright);
            Console.WriteLine();

            if (args.Length < 3)
            {
                Console.Error.WriteLine("Error: Not enough parameters.");
                Usage();
                return -1;
            }

            if (args.Length > 3)
            {
                Console.Error.WriteLine("Error: Too many parameters.");
                Usage();
                return -1;
            }

            string sourcePath = args[1];
            string destinationPath = args[2];

            // Both paths are lowercased with the invariant culture and then compared as exact
            // strings, so "A.proj" and "a.proj" are rejected as the same path.
            if (sourcePath.ToLowerInvariant().Equals(destinationPath.ToLowerInvariant()))
            {
                Console.Error.WriteLine("Error: Source and destination path are the same.");
                Usage();
                return -1;
            }

            try
            {
                // The new instance is not kept; the following lines reach the manager only through
                // ComponentManager.Singleton.
                new ComponentManager5();
                ComponentManager.Singleton.InitializePlugInCache(null);
                // The first argument selects the profile; it is set after the plug-in cache is
                // initialized and before the system instances are created.
                ComponentManager.Singleton.ActiveProfileName = args[0];
                ComponentManager.Singleton.CreateSystemInstances(null);

                // RunRepairs looks up IObjectManager8 among the system instances in its
                // constructor, so it must be created after CreateSystemInstances. Run catches and
                // prints its own exceptions, so errors while loading, repairing or saving still
                // end with 0.
                RunRepairs runRepairs = new RunRepairs();
                runRepairs.Run(sourcePath, destinationPath);

                return 0;
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine("Error: " + exception.Message);
                return 1;
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private static void Usage()
        {
            Console.Out.WriteLine("Usage: RepairProject.exe [Profile name] [Source project] [Destination project]");
        }
    }
}
