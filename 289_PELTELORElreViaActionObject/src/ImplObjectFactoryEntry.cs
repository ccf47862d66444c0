/*
 * Wraps an implementation factory so that a combo box shows and sorts it by the factory's Name. It
 * also gives the Guid string from the factory class's TypeGuid attribute, and that string is what
 * gets stored and later matched to restore the selection.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.ActionObject
{
	/////////////////////////////////////////////////////////////////////
	internal class ImplObjectFactoryEntry
	{
		IImplementationObjectFactory _factory;

		/////////////////////////////////////////////////////////////////////
		public ImplObjectFactoryEntry(IImplementationObjectFactory factory)
		{
			_factory = factory;
		}

		/////////////////////////////////////////////////////////////////////
		public IImplementationObjectFactory Factory
		{
			get { return _factory; }
		}

		/////////////////////////////////////////////////////////////////////
		public override string ToString()
		{
			// This is the text the combo box displays and sorts by.
			return _factory.Name;
		}

		/////////////////////////////////////////////////////////////////////
		public string TypeGuidString
		{
			// Uses the concrete factory class, not the interface. A class without the attribute
			// gives the string form of Guid.Empty.
			get { return TypeGuid(((object)_factory).GetType()).ToString(); }
		}

		/////////////////////////////////////////////////////////////////////
		public static int FindLanguage(ComboBox combo, string stLanguageGuid)
		{
			// A null language, or an empty combo box, gives -1 straight away. The match is plain
			// string equality, so the stored string must have the same Guid.ToString format that
			// TypeGuidString produces.
			if (null != stLanguageGuid && combo.Items.Count > 0)
			{
				for (int i = 0; i < combo.Items.Count; i++)
				{
					ImplObjectFactoryEntry entry = combo.Items[i] as ImplObjectFactoryEntry;
					if (null != entry && entry.TypeGuidString == stLanguageGuid)
					{
						return i;
					}
				}
			}

			return -1;
		}

		/////////////////////////////////////////////////////////////////////
		public static Guid TypeGuid(Type type)
		{
			// With inherit set to false, an attribute declared only on a base class is ignored.
			TypeGuidAttribute[] attributes = type.GetCustomAttributes(typeof(TypeGuidAttribute), false) as TypeGuidAttribute[];
			if (attributes != null && attributes.Length > 0)
			{
				return attributes[0].Guid;
			}
			else
			{
				return Guid.Empty;
			}
		}
	}
}
