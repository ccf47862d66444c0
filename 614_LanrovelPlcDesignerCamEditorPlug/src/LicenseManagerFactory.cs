/*
 * Loads an assembly with license implementations from the application directory on first access
 * and caches it in a static field. When the file is missing or loading throws, the property
 * returns null and the field stays null, so the next access tries again.
 */
using System;
using System.IO;
using System.Reflection;
using Lanrovel.Motion.Contracts.EditorFacade;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin
{
    /// <summary>
    /// This class provides access to the licenses assembly.
    /// </summary>
    internal static class LicenseManagerFactory
    {
        private static Assembly licensesAssembly = null;

        /// <summary>
        /// Gets the licenses assembly.
        /// </summary>
        private static Assembly LicensesAssembly
        {
            get
            {
                // A successful load is kept for the rest of the process; later calls return it
                // without touching the disk.
                if (licensesAssembly == null)
                {
                    try
                    {
                        string path = Path.Combine(CamEditorDefinitions.ApplicationPath, "Implementations.Licenses.dll");
                        if (File.Exists(path))
                            licensesAssembly = Assembly.LoadFrom(path);
                    }
                    catch (Exception)
                    {
                        licensesAssembly = null;
                    }
                }

                return licensesAssembly;
            }
        }
    }
}
