/*
 * Builds a tree of library scopes by recursively walking library-manager dependencies. Each node
 * holds the pre-compile context for its library path and child scopes for its dependencies. A
 * shared dictionary of visited paths stops cycles. Signature lookups search a node first and then
 * its children depth-first. Namespace lookups check direct children before descending.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.CompileControllerInterface;

namespace PELTELOR.ElreVia.InputAssistant
{
    public class LibraryScope
    {
        IPreCompileContext _pcc;
        string _stNamespace = string.Empty, _stLibraryPath = string.Empty;
        LList<LibraryScope> _alLibs = new LList<LibraryScope>();
        InputAssistantScope _iaScope;

        public LibraryScope(ILibManItem libManItem, InputAssistantScope iaScope, LDictionary<string, object> htRecursionCheck)
        {
            _iaScope = iaScope;
            // Namespaces are stored upper-cased, and GetLibScopeByNamespace compares with plain
            // ==, so callers must pass upper-case names.
            _stNamespace = libManItem.Namespace.ToUpperInvariant();
            _stLibraryPath = _iaScope.GetLibraryPath(libManItem);
            // An already visited path returns early with _pcc left null. The parent then drops it,
            // so each library appears once, under the first node that reached it.
            if (htRecursionCheck.ContainsKey(_stLibraryPath))
                return;
            htRecursionCheck.Add(_stLibraryPath, null);
            _pcc = iaScope.GetPCCByLibraryPath(_stLibraryPath);
            foreach (ILibManItem libManItemDependency in iaScope.GetDependencies(libManItem))
            {
                // Only dependencies implementing IExtendedLibManItemAttributes2 and having a
                // non-empty namespace become child scopes.
                if ((libManItemDependency is IExtendedLibManItemAttributes2) && !string.IsNullOrEmpty(libManItemDependency.Namespace))
                {
                    LibraryScope ls = new LibraryScope(libManItemDependency, _iaScope, htRecursionCheck);
                    if (ls.PCC != null)
                        _alLibs.Add(ls);
                }
            }
        }

        public ISignature FindSignature(string stType, out IPreCompileContext pccFound)
        {
            pccFound = null;
            if (_pcc == null)
                return null;
            ISignature s = _pcc.GetSignature(stType);
            if (s != null)
            {
                pccFound = _pcc;
                return s;
            }
            // Each recursive call resets pccFound to null, so it stays null when no child finds
            // the type.
            foreach (LibraryScope l in _alLibs)
            {
                s = l.FindSignature(stType, out pccFound);
                if (s != null)
                    return s;
            }
            return null;
        }

        public string Namespace { get { return _stNamespace; } }
        public string LibraryPath { get { return _stLibraryPath; } }

        /// <summary>
        /// Checks this node's direct children before recursing, and never this node itself. For
        /// example, a namespace held by both a child and a grandchild resolves to the child.
        /// </summary>
        public LibraryScope GetLibScopeByNamespace(string stNamespace)
        {
            foreach (LibraryScope ls in _alLibs)
            {
                if (ls.Namespace == stNamespace)
                    return ls;
            }
            foreach (LibraryScope ls in _alLibs)
            {
                LibraryScope ls2 = ls.GetLibScopeByNamespace(stNamespace);
                if (ls2 != null)
                    return ls2;
            }
            return null;
        }

        public IPreCompileContext PCC { get { return _pcc; } }
    }
}
