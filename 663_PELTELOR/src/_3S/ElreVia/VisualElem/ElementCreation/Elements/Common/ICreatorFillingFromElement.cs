namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common
{
    /// <summary>
    /// This interface defines a creator that can be filled from an element.
    /// It has additional methods in addition to the normal interface methods.
    /// </summary>
    internal interface ICreatorFillingFromElement
    {
        /// <summary>
        /// Fills the visual element with settings from an element.
        /// </summary>
        /// <param name="elem"></param>
        void Fill(GenericVisualElem elem);
    }
}
