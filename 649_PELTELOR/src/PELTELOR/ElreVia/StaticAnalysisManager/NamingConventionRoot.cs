/*
 * Acts as a fixed, inactive naming convention with no prefixes, used as the top node of the naming
 * convention tree. Every property returns a constant, and Reset, Load, Store and the XML methods
 * do nothing; Load and Store report success.
 */
using System.Xml;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	/// <summary>
	/// No prefixes. Used for one root node in NamingConvention-Treeview, which is never activated.
	/// </summary>
	public class NamingConventionRoot : INamingConvention
	{
		#region Constructor
		public NamingConventionRoot()
		{
		}
		#endregion

		#region INamingConvention Members

		public uint Id
		{
			get { return (0); }
		}

		public uint ParentId
		{
			// Returns ushort.MaxValue, which is 65535 as a uint and differs from this node's own
			// Id of 0.
			get { return (ushort.MaxValue); }
		}

		public string Name
		{
			get { return (Strings.NamingConventions); }
		}

		public string Prefix
		{
			get { return (string.Empty); }
			set { }
		}

		public string[] GetPrefixes()
		{
			// Returns null, not an empty array.
			return (null);
		}

		public bool Active //is always false.
		{
			get { return (false); }
		}

		public void Reset()
		{
		}

		public bool Load(IOptionKey key)
		{
			return (true);
		}

		public bool Store(IOptionKey key)
		{
			return (true);
		}

		public void WriteXml(XmlTextWriter xmlWriter)
		{
		}

		public void ReadXml(XmlNode xmlNodeRule)
		{
		}

		#endregion
	}
}
