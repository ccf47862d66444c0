/*
 * Extends a library reference with placeholder data: a name, a settable default resolution, the
 * effective resolution, and optional redirection to a fixed resolution.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [ReleasedInterface]
    public interface IScriptPlaceholderReference : IScriptLibraryReference
    {
        string placeholder_name { get; }
        string default_resolution { get; set; }
        string effective_resolution { get; }
        bool is_redirected { get; }
        string get_redirection();
        void set_redirection(string fixed_resolution = "");
        string resolution_info { get; }
        Guid resolver_guid { get; }
    }
}
