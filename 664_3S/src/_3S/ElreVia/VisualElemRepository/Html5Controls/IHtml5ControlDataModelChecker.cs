/*
 * Declares a checker for an IHtml5ControlDataModel: one method per model field (name, company,
 * version, image, category, textlist, additional files) that returns a string, plus a Validate
 * method for the whole model.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    #region Interface IHtml5ControlDataModelChecker
    // Provides access to the checking functionality for an IHtml5ControlDataModel object
    [ReleasedInterface]
    public interface IHtml5ControlDataModelChecker
    {
        string NameError(IHtml5ControlDataModel dataModel);

        string CompanyError(IHtml5ControlDataModel dataModel);

        string VersionError(IHtml5ControlDataModel dataModel);

        string ImageError(IHtml5ControlDataModel dataModel);

        string CategoryError(IHtml5ControlDataModel dataModel);

        string ControlTextlistError(IHtml5ControlDataModel dataModel);

        string AdditionalFilesError(IHtml5ControlDataModel dataModel);

        /// <summary>
        /// Unlike the per-field methods, Validate returns nothing.
        /// </summary>
        void Validate(IHtml5ControlDataModel dataModel);
    }
    #endregion
}
