/*
 * Wraps the online watch for one recipe variable, along with the watches for its lower and upper
 * boundaries. The constructor resolves the variable name in the application. If that reference is
 * not accessible, it retries with the name prefixed by the project root path. It creates a
 * suspended watch only for an accessible, non-constant reference, and any failure simply leaves no
 * watch. Monitoring is reference counted so that several callers can share one watch. Dispose
 * releases the main watch and the boundary watches once.
 */
namespace PELTELOR.ElreVia.RecipeManObject
{
    using System;
    using System.Diagnostics;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Wraps an online watch of a recipe variable
    /// It is also responsible for creating the online watch of the Min and Max variables.
    /// </summary>
    public class RecipeOnlineVariable : IRecipeOnlineVariable, IDisposable
    {
        /// <summary>
        /// Null when the lookup failed, was inaccessible or gave a constant; ResumeMonitoring and
        /// SuspendMonitoring then return without doing anything.
        /// </summary>
        IOnlineVarRef _onlineVarRef;
        RecipeDefinitionOnlineAccess _onlineAccess;
        IRecipeVariable3 _variable;

        const string ErrorText = "???";
        /// <summary>
        /// Counts ResumeMonitoring calls that have not yet been matched by SuspendMonitoring.
        /// </summary>
        int _iRefCount;
        MinMaxOnlineVariables _minMaxVariables;
        bool _bDisposed;

        public RecipeOnlineVariable(IRecipeVariable3 var, RecipeDefinitionOnlineAccess onlineAccess)
        {
            Debug.Assert(var != null, "var != null");
            Debug.Assert(onlineAccess != null, "onlineAccess != null");
            _variable = var;
            _onlineAccess = onlineAccess;
            TryToCreateWatch(var);
            // The boundary watches are built even when the main watch could not be created; null
            // Boundaries gives two unconfigured boundaries.
            _minMaxVariables = new MinMaxOnlineVariables(_variable.Boundaries, _onlineAccess.ApplicationGuid);
        }

        private void TryToCreateWatch(IRecipeVariable3 var)
        {
            try
            {
                IVarRef varref = APEnvironment.LanguageModelMgr.GetVarReference(_onlineAccess.ApplicationGuid, var.VariableName, true);
                if (varref.GetFlag(VarRefFlag.WatchInaccessible))
                {
                    // try again with global variable in project root (app-path or device-variable)
                    string sProjectRoot = string.Empty;
                    // Builds the prefix "Root.App." by walking parent stubs up to the object with
                    // an empty parent Guid. For example, application "App" under root "Device"
                    // turns "GVL.x" into "Device.App.GVL.x". Without a primary project or an
                    // existing application object, the prefix stays empty and the bare name is
                    // retried.
                    if (APEnvironment.Engine.Projects.PrimaryProject != null
                        && _onlineAccess.ApplicationGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, _onlineAccess.ApplicationGuid))
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, _onlineAccess.ApplicationGuid);
                        sProjectRoot = stub.Name;
                        while (stub.ParentObjectGuid != Guid.Empty) stub = APEnvironment.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);
                        sProjectRoot = stub.Name + "." + sProjectRoot + ".";
                    }
                    varref = APEnvironment.LanguageModelMgr.GetVarReference(_onlineAccess.ApplicationGuid, string.Empty, sProjectRoot + var.VariableName, -1, Guid.Empty);
                }
                // Only an accessible, non-constant reference gets a watch, and it starts suspended
                // so that nothing is read before ResumeMonitoring.
                if (varref != null && !varref.GetFlag(VarRefFlag.WatchInaccessible) && varref.ConstantValue == null)
                {
                    _onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varref);
                    _onlineVarRef.SuspendMonitoring();
                }
            }
            catch
            {
                // nothing to do here, will be handled by later calls

            }
        }

        internal MinMaxOnlineVariables MinMaxVariables { get { return _minMaxVariables; } }


        public IOnlineVarRef OnlineVarRef
        {
            get { return _onlineVarRef; }
        }

        public IRecipeVariable3 RecipeVariable
        {
            get { return _variable; }
        }
        public void ResumeMonitoring()
        {
            if (_onlineVarRef == null)
                return;
            // Example: two resumes raise the count to 1, which starts monitoring, then to 2, which
            // does nothing. The first suspend lowers it to 1 and monitoring stays on; the second
            // lowers it to 0 and monitoring is suspended.
            ++_iRefCount;
            if (_iRefCount == 1)
                _onlineVarRef.ResumeMonitoring();
        }
        public void SuspendMonitoring()
        {
            if (_onlineVarRef == null)
                return;
            --_iRefCount;
            if (_iRefCount <= 0)
                _onlineVarRef.SuspendMonitoring();
        }

        // make sure that the variable is removed from the device even if the
        // write/read/download operation terminates with an exception.
        public void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing, so the watch and the boundary
            // watches are released only once.
            if (!_bDisposed)
            {
                // An ObjectDisposedException from Release is swallowed so that the boundary
                // watches are still disposed afterwards.
                try
                {
                    if (_onlineVarRef != null)
                        _onlineVarRef.Release();
                }
                catch (ObjectDisposedException) { }
                _minMaxVariables.Dispose();
                _bDisposed = true;
            }
        }
    }

}
