using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    #region Interface IHtml5ControlDataModelChecker2
    // Provides access to the checking functionality for an IHtml5ControlDataModel2 object
    [ReleasedInterface]
    public interface IHtml5ControlDataModelChecker2 : IHtml5ControlDataModelChecker
    {
        /// <summary>
        /// Covers only DisplayName, which exists from IHtml5ControlDataModel2 on; the older checks
        /// still take the base data model type.
        /// </summary>
        string DisplayNameError(IHtml5ControlDataModel2 dataModel);
    }
    #endregion
}
