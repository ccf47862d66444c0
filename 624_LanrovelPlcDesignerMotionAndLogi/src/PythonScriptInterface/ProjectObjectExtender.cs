/*
 * Adds script-facing methods to project objects. The extender offers a ScriptProjectObject wrapper
 * for a base object that is an IScriptProject and yields nothing otherwise. The wrapper's methods
 * translate script arguments into the insert-axis options and save them at once.
 */
using System;
using System.Collections.Generic;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Options;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

using System.Collections.ObjectModel;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.PythonScriptInterface
{
    [TypeGuid("{9483DB03-A517-4CC0-92AE-91C54B91E40B}")]
    public class ProjectObjectExtender : IObjectExtender
    {
        public IEnumerable<Type> ExtendableTypes => SUPPORTED_TYPES;

        public IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject)
            where T : IBaseObject<T>
        {
            IScriptProject obj = extendedObject.BaseObject as IScriptProject;
            if (obj != null)
            {
                yield return new ScriptProjectObject(obj);
            }
        }

        private static readonly ReadOnlyCollection<Type> SUPPORTED_TYPES = new ReadOnlyCollection<Type>(new Type[]
            { typeof(IScriptProject) });
    }

    public class ScriptProjectObject
    {

        private IScriptProject scriptObject;

        public ScriptProjectObject(IScriptProject scriptObject)
        {
            this.scriptObject = scriptObject;
        }

        /// <summary>
        /// functionBelowHardwareNode is stored inverted as UseHal; for example, true stores UseHal
        /// false, which the settings page shows as combo index 1. insertHardwareNodeOnly true
        /// selects EmptyConnection, otherwise AxisUnderFunction, and AlwaysAsk becomes ShowDialog.
        /// </summary>
        public void InsertFunctionNodeSettings(bool functionBelowHardwareNode, bool insertHardwareNodeOnly, bool AlwaysAsk)
        {
            InsertMotionAxisOptions.SetOptionUseHal(!functionBelowHardwareNode);

            InsertMotionAxisOptions.InsertAxisOption insertAxisOption = InsertMotionAxisOptions.InsertAxisOption.AxisUnderFunction;
            if (insertHardwareNodeOnly)
            {
                insertAxisOption = InsertMotionAxisOptions.InsertAxisOption.EmptyConnection;
            }

            InsertMotionAxisOptions.SetDefaultInsertOption(insertAxisOption);
            InsertMotionAxisOptions.SetOptionShowDialog(AlwaysAsk);
            InsertMotionAxisOptions.Save();

        }


        /// <summary>
        /// Only UseHal is written; the stored insert option and ShowDialog keep their values and
        /// are saved as they are.
        /// </summary>
        public void InsertFunctionNodeSettings(bool functionBelowHardwareNode)
        {
            InsertMotionAxisOptions.SetOptionUseHal(!functionBelowHardwareNode);

            InsertMotionAxisOptions.Save();

        }
    }
}
