using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;

namespace PELTELOR.ElreVia.VisuGenerated.PluginAccess
{
	/// <summary>
	/// Static access to environment services; the private constructor blocks instantiation.
	/// </summary>
	internal sealed class APEnvironmentAccess
	{
		#region Properties
		/// <summary>
		/// Gets the message storage.
		/// </summary> 
		internal static IMessageStorage MessageStorage
		{
			get { return APEnvironment.MessageStorage; }
		}
		#endregion Properties

		/// <summary>
		/// Empty private ctor to prevent instantiation.
		/// </summary>
		private APEnvironmentAccess()
		{}
	}
}
