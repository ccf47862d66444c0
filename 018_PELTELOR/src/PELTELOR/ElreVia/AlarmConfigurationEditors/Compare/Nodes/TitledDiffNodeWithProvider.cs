using System.Drawing;

using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
	/// <summary>
	/// Class for titled nodes with a <see cref="IDiffGenericContentProviderBase"/> that describes their children, so that the title can differ from the <see cref="IDiffGenericContentProviderBase.Parent">Parent</see>'s <see cref="IDiffGenericContentProviderBase.Name">Name</see>.
	/// </summary>
	internal class TitledDiffNodeWithProvider : TitledDiffNode, IDiffGenericNodeWithProvider
	{
		/// <summary>
		/// The provider is only handed out through Provider; this class never reads it itself.
		/// </summary>
		private IDiffGenericContentProviderBase _provider;

		/// <summary>
		/// Constructs an <see cref="TitledDiffNodeWithProvider"/> for a certain <see cref="IDiffGenericContentProviderBase"/> with a certain displayed title.
		/// </summary>
		/// <param name="provider">The provider this node can be treated as.</param>
		/// <param name="stTitle">The node's title.</param>
		/// <param name="icon">The node's icon (can be <c>null</c>).</param>
		internal TitledDiffNodeWithProvider(IDiffGenericContentProviderBase provider, string stTitle, Icon icon)
			: base(stTitle, icon)
		{
			// The provider is stored as given, so a null provider is kept and returned from
			// Provider unchanged.
			_provider = provider;
		}

		/// <summary>
		/// Behaves like for <see cref="IDiffGenericNodeWithProvider"/>.
		/// </summary>
		public IDiffGenericContentProviderBase Provider
		{
			get { return _provider; }
		}
	}
}
