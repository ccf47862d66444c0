/*
 * Holds the project handle plus the application and scope GUIDs that Common needs to build an
 * evaluation context. Values are set once in the constructor and only read afterwards. Common uses
 * ProjectHandle and Scope for a non-primary project, and App and Scope otherwise.
 */
using System;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions
{
    internal class LanguageModelContext 
    {
        private readonly int _projectHandle;
        private readonly Guid _scope;
        private readonly Guid _app;

        internal LanguageModelContext(int projectHandle, Guid app, Guid scope)
        {
            _projectHandle = projectHandle;
            _app = app;
            _scope = scope;
        }

        internal int ProjectHandle
        {
            get
            {
                return _projectHandle;
            }
        }

        internal Guid Scope
        {
            get
            {
                return _scope;
            }
        }

        internal Guid App
        {
            get
            {
                return _app;
            }
        }
    }
}
