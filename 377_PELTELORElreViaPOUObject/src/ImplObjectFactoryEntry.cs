/*
 * Wraps an implementation-object factory so it can sit in a ComboBox, which displays ToString, and
 * identifies the factory's language by the guid in its TypeGuidAttribute. FindLanguage uses that
 * guid string to locate a saved language among a combo's items.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.ATPlugin;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Utilities.Diagnostics;


namespace PELTELOR.ElreVia.POUObject
{
	public class ImplObjectFactoryEntry
	{
		private IImplementationObjectFactory _factory;

		public ImplObjectFactoryEntry(IImplementationObjectFactory factory)
		{
			_factory = factory;
		}

		public IImplementationObjectFactory Factory
		{
			get { return _factory; }
		}

		public override string ToString()
		{
			return _factory.Name;
		}

		public string TypeGuidString
		{
			get { return TypeGuid(_factory.GetType()).ToString(); }
		}

		public bool HasLanguage(string stLanguageGuid)
		{
			// Compares guid strings as produced by Guid.ToString, so a stored value must be in the
			// same format to match.
			return this.TypeGuidString == stLanguageGuid;
		}

		public static int FindLanguage(ComboBox combo, string stLanguageGuid)
		{
			if (stLanguageGuid != null && combo.Items.Count > 0)
			{
				for (int i = 0; i < combo.Items.Count; i++)
				{
					ImplObjectFactoryEntry ioe = combo.Items[i] as ImplObjectFactoryEntry;
					if (ioe != null && ioe.HasLanguage(stLanguageGuid))
						return i;
				}
			}
			// -1 means not found, also for a null guid or an empty combo; items that are not
			// entries are skipped.
			return -1;
		}

		public static Guid TypeGuid(Type type)
		{
			// Only attributes declared on the type itself count, not inherited ones; without one,
			// Guid.Empty is returned.
			TypeGuidAttribute[] aTypeGuids = type.GetCustomAttributes(typeof(TypeGuidAttribute), false) as TypeGuidAttribute[];
			if (null != aTypeGuids && 0 < aTypeGuids.Length)
				return aTypeGuids[0].Guid;
			return Guid.Empty;
		}
	}
}
