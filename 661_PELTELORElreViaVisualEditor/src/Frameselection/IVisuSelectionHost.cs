/*
 * Describes what a visualization selection asks of its host: a factory for a navigator, plus the
 * project handle, object guid and precompile context of the current object.
 */
using System;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    /// <summary>
    /// Common interface for visulization selecion.
    /// </summary>
    public interface IVisuSelectionHost
    {
        IVisuNavigator CreateNavigator();

        int ProjectHandle { get; }
        Guid ObjectGuid { get; }

        IPreCompileContext Precom { get; }
    }
}
