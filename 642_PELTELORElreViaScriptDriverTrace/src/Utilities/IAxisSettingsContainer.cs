/*
 * Lets axis settings be read, or changed through a callback, without knowing which object holds
 * them.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject.Utilities
{
    using System;
    using PELTELOR.ElreVia.TraceObject;

    internal interface IAxisSettingsContainer
    {
        IAxisSettings2 GetReadableAxisSettings();

        void ModifyAxisSettings(Action<IAxisSettings2> modifier);
    }
}
