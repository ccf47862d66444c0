/*
 * Immutable pair of a logger's identifier and display name. ToString returns the display name, so
 * lists that show items through ToString display that name.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class LoggerInfo
	{
		private readonly string _stIdentifier;
		private readonly string _stVisibleName;

		public LoggerInfo(string stIdentifier, string stVisibleName)
		{
			_stIdentifier = stIdentifier;
			_stVisibleName = stVisibleName;
		}

		public string Identifier
		{
			get { return _stIdentifier; }
		}

		public string VisibleName
		{
			get { return _stVisibleName; }
		}

		public override string ToString()
		{
			return this.VisibleName;
		}
	}
}
