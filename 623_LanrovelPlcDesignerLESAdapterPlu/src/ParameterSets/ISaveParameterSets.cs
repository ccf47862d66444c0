using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets
{
    /// <summary>
    /// A save step the dialog polls once per second after Start succeeds; IsFinishedSuccesful and
    /// HasError end polling.
    /// </summary>
    interface ISaveParameterSets
    {
        /// <summary>
        /// Starts the saving command. Preconditions are tested before the command is started.
        /// If this method returns true: GetStatus will be called for the state monitoring of the command.
        /// </summary>
        bool Start(IOnlineDevice onlineDevice);

        /// <summary>
        /// Called on every tick while the step runs; the dialog expects StatusDescription and
        /// ResumeMessage to be non-null.
        /// </summary>
        StatusSavingParametersets GetStatus(IOnlineDevice onlineDevice);

        bool IsFinishedSuccesful
        {
            get;
        }

        bool HasError
        {
            get;
        }

        string CommandName
        {
            get;
        }
    }
}
