using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is an enhancement of the interface <see cref="IOnlineApplication">IOnlineApplication</see>
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication23 : IOnlineApplication22
	{
        /// <summary>Downloads application to next logged in device</summary>
        /// <param name="bOnlineChange">true for online change, false otherwise</param>
        /// <param name="transferMode">Specifies which components from the IDE are to be downloaded to the controller.</param>
        /// <param name="downloadInfo">Provided download information to download. <c>Null</c> will result in download info provider lookup.</param>
        void Download(bool bOnlineChange, BootProjectTransferMode transferMode, IDownloadInfo downloadInfo);

        /// <summary>
        /// Logs into the OnlineApplicaiton.
        /// </summary>
        /// <param name="bTest">Login in Test/Simulation Mode.</param>
        /// <param name="loginConfiguration">Requested login configuration.</param>
        bool Login(bool bTest, IOnlineApplicationLoginConfiguration loginConfiguration);

        /// <summary>
        /// Gets the login configuration.
        /// </summary>
        IOnlineApplicationLoginConfiguration LoginConfiguration { get; }
	}
}
