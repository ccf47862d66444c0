/*
 * Reaches the static analysis component only through the ComponentManager, by type guid, without
 * referencing it at compile time. The TryCreate methods return null when the component type is not
 * known. The other methods call a returned instance by member name through reflection: the Dialog
 * property, Initialize, Print and Configure. The printer and the configurator are created from the
 * same class guid, so both requests yield an instance of one class. Callers must check for null
 * before passing an instance on, since these reflective calls dereference it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    /// <summary>
    /// Class for deferred access to functionality of assemblies and classes that are not referenced.
    /// </summary>
    internal static class SANEnvironment
    {
        static private readonly Guid GUID_CONFIGURATION_DIALOG = new Guid("{DC31379B-8D6A-438B-9CC5-0E2E7525F385}");
        static private readonly Guid GUID_CONTROLLER_CLASS = new Guid("{4F7C5719-5C74-4418-A179-53A70A820063}");

        internal static Object TryCreateStaticAnalysisConfigurationDialog()
        {
            return TryCreateInstance(GUID_CONFIGURATION_DIALOG);
        }

        internal static Object TryCreateStaticAnalysisSettingsPrinter()
        {
            return TryCreateInstance(GUID_CONTROLLER_CLASS);
        }

        internal static Object TryCreateStaticAnalysisSettingsConfigurator()
        {
            return TryCreateInstance(GUID_CONTROLLER_CLASS);
        }

        /// <summary>
        /// Only TypeNotFoundException is caught and turned into null; any other failure from
        /// CreateInstance propagates to the caller.
        /// </summary>
        internal static Object TryCreateInstance(Guid typeGuid)
        {
            Object objRtn = null;
            try
            {
                objRtn = ComponentManager.Singleton.CreateInstance(typeGuid);
            }
            catch (TypeNotFoundException)
            {
                // StaticAnalysisComponent or parts of it aren't known - that's ok, we know what this means.
            }
            return objRtn;
        }
        /// <summary>
        /// Reads the public instance property Dialog; InvokeMember throws if no such member exists,
        /// and the cast throws if its value is not a Form.
        /// </summary>
        internal static Form GetDialog(Object instance)
        {
            return (Form)instance.GetType().InvokeMember("Dialog", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, instance, null);
        }

        internal static void InitializeConfigurationDialog(Object instance)
        {
            instance.GetType().InvokeMember("Initialize", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, instance, null);
        }

        internal static void Print(Object instance, List<string> stlLines)
        {
            // The caller's list is passed to the instance's Print method, which adds its output
            // lines to that list.
            instance.GetType().InvokeMember("Print", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, instance, new Object[] { stlLines });
        }

        internal static Boolean Configure(Object instance, XmlDocument xmlDoc)
        {
            // The result is unboxed to Boolean, so the invoked Configure must return a bool or the
            // cast throws.
            return (Boolean)instance.GetType().InvokeMember("Configure", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, instance, new Object[] { xmlDoc });
        }
    }
}
