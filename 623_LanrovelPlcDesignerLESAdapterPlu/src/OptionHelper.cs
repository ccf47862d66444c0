using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin
{
    /// <summary>
    /// Keeps the selectable parameter set the user last edited per device in the project's user
    /// options, so a device reopens on it; -1 stands for no selection.
    /// </summary>
    internal static class OptionHelper
    {
        private const string SUB_KEY = "{27233E99-EC42-4966-A44D-6499BB45C33E}";
        private const string EDITABLE_PAR_SET = "EditableParSet";

        internal static int GetEditableParSet(Guid deviceObjectGuid)
        {
            IOptionKey key = OptionKeyUserProject;
            if (key == null || !key.HasSubKey(deviceObjectGuid.ToString()))
                return -1;
            IOptionKey deviceKey = key.OpenSubKey(deviceObjectGuid.ToString());
            return deviceKey.HasValue(EDITABLE_PAR_SET, typeof(int)) ? (int)deviceKey[EDITABLE_PAR_SET] : -1;
        }

        internal static void SetEditableParSet(Guid deviceObjectGuid, int parSet)
        {
            IOptionKey key = OptionKeyUserProject;
            if (key != null)
                key.CreateSubKey(deviceObjectGuid.ToString())[EDITABLE_PAR_SET] = parSet;
        }

        private static IOptionKey OptionKeyUserProject
        {
            get
            {
                IOptionStorage storage = SystemInstances.OptionStorage;
                return storage == null ? null : storage.GetRootKey(OptionRoot.UserProject).CreateSubKey(SUB_KEY);
            }
        }
    }
}
