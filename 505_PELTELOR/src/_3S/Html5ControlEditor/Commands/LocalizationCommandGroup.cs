using _3S.Html5ControlEditor.Properties;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;

namespace _3S.Html5ControlEditor.Commands
{
	/// <summary>The group for all localization commands</summary>
	public class LocalizationCommandGroup : ICommandGroup
	{
		/// <summary>The static singleton instance of this class.</summary>
		public static readonly ICommandGroup Singleton = new LocalizationCommandGroup();

		/// <summary>The constructor.</summary>
		public LocalizationCommandGroup()
		{
		}

		#region ICommandGroup Member

		/// <summary>The name of this instance.</summary>
		public string Name { get { return Resources.Localization; } }

		/// <summary>The ordinal to order this instance in relation to other instances.</summary>
		public int Ordinal { get { return 4000; } }

		#endregion
	}
}
