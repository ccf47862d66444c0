// What the visual editor hands its elements when they are created or edited (no part held it): written from its
// caller, the editor's EditorContext (VisualEditor.13), and the element model's contract it fills (662).
using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The edited visualization, its active style, target constraints and hotkeys, and whether it is online.</summary>
    internal class VisualElemEditorContext : IVisualElemEditiorContext2
    {
        internal VisualElemEditorContext(int nProjectHandle, Guid objectGuid, IVisualizationStyle currentlyActiveStyle,
            IVisualElemTargetConstraint[] targetConstraints, IAvailableHotkeysProvider hotkeysProvider,
            IHotkeysConfiguration hotkeysConfiguration, bool bOnline)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            CurrentlyActiveStyle = currentlyActiveStyle;
            TargetConstraints = targetConstraints;
            AvailableHotkeysProvider = hotkeysProvider;
            HotkeysConfiguration = hotkeysConfiguration;
            Online = bOnline;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public IVisualizationStyle CurrentlyActiveStyle { get; private set; }

        public object AvailableHotkeysProvider { get; private set; }

        public object HotkeysConfiguration { get; private set; }

        public IVisualElemTargetConstraint[] TargetConstraints { get; private set; }

        public bool Online { get; private set; }
    }
}
