using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// A plug-in that restricts what the visual editor offers for a visualization (a light target
    /// visualization of a device, for example): which elements and members are supported, the
    /// display size, the colours and the fonts of the target. The target visualization restrictions
    /// (TargetVisuLight) ask every provider the host finds; only active providers decide.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualEditorRestrictionProvider
    {
        /// <summary>Binds the provider to the visualization (or manager) object of the project.</summary>
        void Initialize(int nProjectHandle, Guid objectGuid);

        /// <summary>The provider restricts the editor for the object it was initialized with.</summary>
        bool Active { get; }

        bool IsSupportedElement(string stElementName);

        bool IsSupportedElementMember(IVisualElem elem, long lId, bool bForPropertyView);

        Size DisplaySize { get; }

        /// <summary>The colours of the target, or null to leave them to the target settings.</summary>
        IVisualTargetColors TargetColors { get; }

        /// <summary>The fonts of the target, or null when the provider gives none.</summary>
        IVisualTargetFonts TargetFonts { get; }
    }
}
