using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    #region Interface IHtml5ControlReference2
    // Provides the functionality for accessing a reference of an html5 control in the project.
    [ReleasedInterface]
    public interface IHtml5ControlReference2 : IHtml5ControlReference
    {
        // Gets or sets the accepted hash value of the signatures (and timestamp if the control is timestamped) of the referenced html5 control.
        // This value must match the hash of the installed html5 control that is referenced by the visualization.
        // Only signed controls with matching hashes can be loaded into a visualization.
        string AcceptedSignatureHashValue { get; set; }

        // Gets or sets the accepted verification result of the referenced html5 control.
        // This value must match the verification result of the installed html5 control that is referenced by the visualization.
        // Only signed controls with matching verification result can be loaded into a visualization.
        VerificationResult AcceptedVerificationResult { get; set; }
    }
    #endregion
}
