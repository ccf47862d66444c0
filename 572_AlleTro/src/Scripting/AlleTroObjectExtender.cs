/*
 * Attaches machine-module scripting extensions to script objects and script projects, and defines
 * a small holder for a module instance's name, type and address. The extender lists the two script
 * interfaces it handles and lazily yields one wrapper for each interface that the base object
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace AlleTro.Scripting
{
    /// <summary>
    /// All three fields are set only in the constructor and read through the get_ methods, so an
    /// instance keeps the values it was created with.
    /// </summary>
    public class MachineModuleInstanceStorageWrapper
    {
        private string _stName;
        private string _stType;
        private int _nAddress;
        public MachineModuleInstanceStorageWrapper(string stName, string stType, int nAddress)
        {
            _stName = stName;
            _stType = stType;
            _nAddress = nAddress;
        }
        public string get_name() { return _stName; }
        public string get_type() { return _stType; }
        public int get_address() { return _nAddress; }
    }
    [TypeGuid("{413AE2BC-F495-4771-800D-78D4D7E316DB}")]
    public class LanrovelRefactroingObjectExtender : IObjectExtender
    {
        private static readonly ReadOnlyCollection<Type> SUPPORTED_TYPES = new ReadOnlyCollection<Type>(new Type[] { typeof(IScriptObject), typeof(IScriptProject) });

        public IEnumerable<Type> ExtendableTypes => SUPPORTED_TYPES;

        /// <summary>
        /// As an iterator, nothing runs until enumerated; the two checks are independent, so a base
        /// object implementing both interfaces yields two extensions and one implementing neither
        /// yields none.
        /// </summary>
        public IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject)
          where T : IBaseObject<T>
        {
            IScriptObject scriptObject = extendedObject.BaseObject as IScriptObject;
            if (scriptObject != null)
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(scriptObject.handle, scriptObject.guid);
                // Only script objects whose stub reports a folder-derived object type get a module
                // wrapper.
                if (typeof(IFolderObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    yield return new ScriptMachineModuleObject(scriptObject);
            }
            IScriptProject scriptProject = extendedObject.BaseObject as IScriptProject;
            if (scriptProject != null)
                yield return new ScriptMachineModuleProject(scriptProject);
        }
    }
}
