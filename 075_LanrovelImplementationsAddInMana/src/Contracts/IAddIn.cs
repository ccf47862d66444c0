namespace Lanrovel.Engineering.AddInManagement.Contracts.Model
{
    /// <summary>
    /// A tool add-in: it offers control descriptions for a context (a device, a folder) and creates
    /// the controls for them.
    /// </summary>
    public interface IAddIn
    {
        void StartUpAddIn();

        void ShutDownAddIn();

        /// <summary>Returns the descriptions this add-in offers for the context, or null for none.</summary>
        ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context);

        IAddInControl GetControl(IAddInControlDescription controlDescription, object context);

        /// <summary>Releases a control that <see cref="GetControl"/> handed out before.</summary>
        void ReleaseAddInControl(IAddInControl addInControl);
    }
}
