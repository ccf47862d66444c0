namespace Lanrovel.Model.Safety
{
    /// <summary>The editor controls the parameter set and other settings required to configure a safe drive. 
    /// Intentionally reduce Lanrovel.EASE.Drive2Editor to the methods necessary to update a motion drive.
    /// </summary>
    public interface ISafetyEditor
    {
        /// <summary>Internal use only: safe in drive-object to the provided safety setup in the editor.</summary>
        void StoreSafetyData();
        /// <summary>Close editor.</summary>
        void Close();
    }
}
