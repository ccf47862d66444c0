/*
 * Adds a PROFINET page to the options dialog. ProfinetOptionEditor supplies its name, icon and
 * ProfinetOptionControl, and forwards Save to that control. OptionsHelper stores the single
 * CreateLogicalDevices flag under a fixed subkey of the Dictionary option root.
 */
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.Options;

namespace PELTELOR.ElreVia.ProfinetIO.Options
{
    [TypeGuid("{9615A5AE-21B9-4131-8265-763AC0E0C2C2}")]
    internal class ProfinetOptionEditor : IOptionEditor
    {
        public OptionRoot OptionRoot
        {
            get { return OptionRoot.Dictionary; }
        }

        public string Name
        {
            get { return Strings.OptionEditor_Name; }
        }

        public string Description
        {
            get { return Strings.OptionEditor_Description; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ProfinetIO.Resources.Master.ico"); }
        }

        public Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ProfinetIO.Resources.Master.ico"); }

        }

        public Control CreateControl()
        {
            return new ProfinetOptionControl();
        }

        /// <summary>
        /// The control passed in must be the one returned by CreateControl; any other type fails
        /// the cast.
        /// </summary>
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            return ((ProfinetOptionControl)control).Save(ref stMessage, ref failedControl);
        }
    }

    static class OptionsHelper
    {
        private const string CREATE_LOGICAL_DEVICES = "CreateLogicalDevices";
        private const string SUB_KEY = "{879CABFA-70B4-41E4-A802-102B6D7F4C51}";
        internal static bool CreateaLogicalDevices
        {
            // A missing or non-boolean value reads as false, so the option stays off until it is
            // first saved.
            get { return (OptionKey.HasValue(CREATE_LOGICAL_DEVICES, typeof(bool)) && (bool)OptionKey[CREATE_LOGICAL_DEVICES]); }
            set { OptionKey[CREATE_LOGICAL_DEVICES] = value; }
        }

        /// <summary>
        /// Fetched anew through CreateSubKey on every get and set rather than cached.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Dictionary).CreateSubKey(SUB_KEY); }
        }
    }
}
