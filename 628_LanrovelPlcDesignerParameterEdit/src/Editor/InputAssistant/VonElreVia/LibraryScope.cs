/*
 * Builds a tree of library scopes, one per managed library, by following each library's
 * dependencies recursively, and then searches that tree. Each scope holds the precompile context
 * for its library path. FindSignature looks a type up in its own context first and then in its
 * dependencies, depth first. GetLibScopeByNamespace finds a dependency scope by namespace. A
 * dictionary shared across the whole recursion records the library paths already visited.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Class around managed libraries and their dependencies.
    /// </summary>
    public class LibraryScope
    {
        private IPreCompileContext _pcc;
        private InputAssistantScope _iaScope;
        private string _stNamespace = string.Empty;
        private string _stLibraryPath = string.Empty;
        private LList<LibraryScope> _alLibs = new LList<LibraryScope>();

        public string Namespace
        {
            get { return _stNamespace; }
        }

        public string LibraryPath
        {
            get { return _stLibraryPath; }
        }

        public IPreCompileContext PCC
        {
            get { return _pcc; }
        }

        public LibraryScope(ILibManItem libManItem, InputAssistantScope iaScope, LDictionary<string, object> htRecursionCheck)
        {
            _iaScope = iaScope;
            // Namespaces are stored in upper case, so GetLibScopeByNamespace matches only an
            // upper-case argument.
            _stNamespace = libManItem.Namespace.ToUpperInvariant();
            _stLibraryPath = _iaScope.GetLibraryPath(libManItem);
            // A path already in the dictionary yields a scope with no context and no children, and
            // the parent drops it below. As a result, cycles end, and a library reached by two
            // routes appears only under the first route visited.
            if (!htRecursionCheck.ContainsKey(_stLibraryPath))
            {
                htRecursionCheck.Add(_stLibraryPath, null);
                _pcc = iaScope.GetPCCByLibraryPath(_stLibraryPath);

                foreach (ILibManItem lmi in iaScope.GetDependencies(libManItem))
                {
                    IExtendedLibManItemAttributes2 libAttributes = lmi as IExtendedLibManItemAttributes2;

                    // Dependencies that lack the extended attributes interface or a namespace are
                    // skipped.
                    if (libAttributes != null && !string.IsNullOrEmpty(lmi.Namespace))
                    {
                        LibraryScope libScope = new LibraryScope(lmi, _iaScope, htRecursionCheck);
                        if (libScope.PCC != null)
                        {
                            _alLibs.Add(libScope);
                        }
                    }
                }
            }
        }

        public ISignature FindSignature(string stType, out IPreCompileContext pccFound)
        {
            pccFound = null;

            if (_pcc == null)
                return null;

            ISignature signature = _pcc.GetSignature(stType);
            if (signature != null)
            {
                // Reports which context held the signature, since it may belong to a dependency
                // rather than this scope.
                pccFound = _pcc;
                return signature;
            }

            foreach (LibraryScope libScope in _alLibs)
            {
                signature = libScope.FindSignature(stType, out pccFound);
                if (signature != null)
                    return signature;
            }

            return null;
        }

        public LibraryScope GetLibScopeByNamespace(string stNamespace)
        {
            // Checks all direct children before descending into them, and never compares this
            // scope's own namespace.
            foreach (LibraryScope libScope in _alLibs)
            {
                if (libScope.Namespace == stNamespace)
                    return libScope;
            }

            foreach (LibraryScope libScope in _alLibs)
            {
                LibraryScope libScopeFound = libScope.GetLibScopeByNamespace(stNamespace);
                if (libScopeFound != null)
                    return libScopeFound;
            }

            return null;
        }
    }
}
