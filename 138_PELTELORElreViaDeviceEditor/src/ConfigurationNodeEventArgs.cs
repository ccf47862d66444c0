/*
 * Carries one configuration node to handlers of
 * IGenericConfigurationPage.ConfigurationNodeChanged; the node given to the constructor is stored
 * unchecked and returned by Node.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Event arguments of ConfigurationNodeChanged, EditorActivated, EditorCommandExecuted event
	/// </summary>
	[ReleasedClass]
	public class ConfigurationNodeEventArgs : EventArgs
	{

    private IGenericConfigurationNode _node;
		#region  *** Constructors etc. ***
		/// <summary>
		/// Constructor.
		/// </summary>
		public ConfigurationNodeEventArgs(IGenericConfigurationNode node)
		{
      _node = node;
		}
		#endregion  *** Constructors etc. ***
    /// <summary>
    /// Virtual, so a derived argument type can return a node other than the stored one.
    /// </summary>
    public virtual IGenericConfigurationNode Node
    { 
      get { return _node; }
    }
	}
}
