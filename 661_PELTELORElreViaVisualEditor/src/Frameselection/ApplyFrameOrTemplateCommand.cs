using System;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    [Flags]
    public enum FindVisuFlags
    {
        None = 0x00,
        ByVisuName = 0x01,
        ByTypeOrInstance = 0x02
    }

    /// <summary>
    /// A parameter that is initially assigned when a frame or template is applied.
    /// </summary>
    internal interface IInitiallyAssignParamInfo
    {
        /// <summary>
        /// Name of the variable that receives Value when the frame or template is applied.
        /// </summary>
        string VariableName { get; }
        string Value { get; }
    }
}
