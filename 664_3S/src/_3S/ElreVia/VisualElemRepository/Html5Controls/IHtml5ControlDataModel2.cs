using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    #region Interface IHtml5ControlDataModel2
    // Provides access to the data model of an HTML5 control.
    [ReleasedInterface]
    public interface IHtml5ControlDataModel2 : IHtml5ControlDataModel
    {
        // Name of the control.
        string DisplayName { get; set; }
    }
    #endregion
}
