#region Using Directives

using Lanrovel.SystemFacade.Parameter;
using Lanrovel.Services.Parameter;
using Lanrovel.Services.Device;
using Lanrovel.Services.Packages;
using Lanrovel.Services.HelpManager;

#endregion

namespace Lanrovel.PlcDesigner.LESAdapter.Contracts
{
    /// <summary>
    /// This is the base interface to access all the parameters and managers of the LESAdapter.
    /// </summary>
    public interface ILesBase
    {
        /// <summary>
        /// the parameter manager
        /// </summary>
        IParameterManager ParameterManager { get; }
        /// <summary>
        /// the index parameter manager
        /// </summary>
        IIndexParameterManager IndexParameterManager { get; }
        /// <summary>
        /// to access the communication layers
        /// </summary>
        IParameterCommunication ParameterCommunication { get; }
        /// <summary>
        /// provides access to the lxd description
        /// </summary>
        ILxdDescriptionManager LxdDescriptionManager { get; }
        /// <summary>
        /// provides access to the description file
        /// </summary>
        IDescriptionManager DescriptionManager { get; }
        /// <summary>
        /// provides access to the packages
        /// </summary>
        IPackageManager PackageManager { get; }
        /// <summary>
        /// provides access to the device application description
        /// </summary>
        IApplicationManager ApplicationManager { get; }
        /// <summary>
        /// provides access to chm files - containing the help system files
        /// </summary>
        IHelpChmFiles HelpChmFiles { get; }
       
    }
}
