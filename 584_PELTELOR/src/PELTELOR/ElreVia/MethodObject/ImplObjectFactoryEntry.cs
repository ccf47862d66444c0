/*
 * Wraps an implementation-object factory so it can sit in a ComboBox, showing the factory's Name
 * as its text. Each entry is identified by the TypeGuid attribute on the factory's runtime type,
 * and FindLanguage uses that identity to locate the item matching a stored GUID string.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.MethodObject
{
	internal class ImplObjectFactoryEntry
	{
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

		/// <summary>
		/// Returns the index of the first entry whose GUID string equals stLanguageGuid exactly.
		/// Items that are not entries are skipped. Returns -1 for a null GUID, an empty combo or no
		/// match.
		/// </summary>
		public static int FindLanguage(ComboBox combo, string stLanguageGuid)
		{
			if (stLanguageGuid != null && combo.Items.Count > 0)
			{
				for (int i = 0; i < combo.Items.Count; i++)
				{
					ImplObjectFactoryEntry entry = combo.Items[i] as ImplObjectFactoryEntry;
					if (entry != null)
					{
						if (entry.TypeGuidString == stLanguageGuid)
						{
							return i;
						}
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Reads only attributes declared directly on the type, because inherit is false. Uses the
		/// first one found and yields Guid.Empty when there is none. TypeGuidString formats this
		/// with Guid.ToString(), giving lowercase, hyphenated text without braces, so a stored
		/// string must use that same form to match.
		/// </summary>
		public static Guid TypeGuid(Type type)
		{
			Core.Components.TypeGuidAttribute[] attributes =
			    type.GetCustomAttributes(typeof (Core.Components.TypeGuidAttribute), false)
				    as Core.Components.TypeGuidAttribute[];

			if (attributes != null && attributes.Length > 0)
				return attributes[0].Guid;

			return Guid.Empty;
		}

		#region members

		private IImplementationObjectFactory _factory;

		#endregion
	}
}
