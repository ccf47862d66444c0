/*
 * Holds one device's parameter-saved flag as a data element that the project manager keeps per
 * device, and GetInstance fetches it through IProjectManager.
 */
namespace Lanrovel.Implementations.ParameterStateManager
{
    using Engineering.ProjectManager.Contracts.Services;
    using Lanrovel.Engineering;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// The data element for the parameter state which is used by the ParameterStateComponent.
    /// </summary>
    internal class ParameterStateDataElement : IDataElement
    {
        #region Public Methods and Operators

        public static ParameterStateDataElement GetInstance(IDevice device)
        {
            return SystemManager.GetService<IProjectManager>().GetDataElement<ParameterStateDataElement>(device);
        }

        #endregion

        #region Constructors and Destructors

        public ParameterStateDataElement()
        {
            this.ParametersSaved = null;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Null means unknown, as after construction before any write or save sets it; the
        /// component's queries skip devices in this state.
        /// </summary>
        public bool? ParametersSaved { get; set; }

        #endregion
        #region Public Methods and Operators
        public void Initialize(IProjectElement projectElement)
        {
        }

        #endregion Public Methods and Operators
    }
}
