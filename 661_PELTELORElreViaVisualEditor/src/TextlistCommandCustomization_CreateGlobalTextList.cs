/*
 * Customizes a special text list command; OriginalCommandGuid returns the fixed GUID of the
 * command being customized.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{D4FDE9D8-4BA1-4C20-A797-4310A8357BB0}")]
    public class TextlistCommandCustomization_CreateGlobalTextList : CommandCustomization_SpecialTextListCommands
    {
        public override Guid OriginalCommandGuid
        {
            get { return new Guid("{3B079581-EC53-400c-88CB-79E702354D5B}"); }
        }
    }
}
