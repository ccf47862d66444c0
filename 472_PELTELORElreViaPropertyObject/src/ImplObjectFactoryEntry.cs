/*
 * Wraps an implementation object factory as a ComboBox item. ToString supplies the factory name
 * that is shown, and the TypeGuid of the factory type lets FindLanguage pick the item that matches
 * a saved language GUID string.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.PropertyObject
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
			get
			{
				return _factory;
			}
		}

		public override string ToString()
		{
			return _factory.Name;
		}
		
		
		public string TypeGuidString
		{
			get
			{
				return TypeGuid(_factory.GetType()).ToString();
			}
		}

		public static int FindLanguage(ComboBox combo, string stLanguageGuid)
		{
			if (stLanguageGuid != null && combo.Items.Count > 0)
			{
				for (int i = 0; i < combo.Items.Count; i++)
				{
					ImplObjectFactoryEntry entry = combo.Items[i] as ImplObjectFactoryEntry;
					// Plain string equality, so the saved value must be in the default
					// Guid.ToString() form (lowercase, hyphens, no braces); items that are not
					// entries are skipped.
					if (entry != null && entry.TypeGuidString == stLanguageGuid)
						return i;
				}			
			}
			
			return -1;
		}
		
		/// <summary>
		/// Returns Guid.Empty for a type without its own TypeGuidAttribute, because inherited
		/// attributes are not searched.
		/// </summary>
		public static Guid TypeGuid(Type type)
		{
			object[] atts = type.GetCustomAttributes(typeof(TypeGuidAttribute), false) as TypeGuidAttribute[];
			if (atts != null && atts.Length > 0)
				return ((TypeGuidAttribute)atts[0]).Guid;
			else return Guid.Empty;
		}
	}
}
