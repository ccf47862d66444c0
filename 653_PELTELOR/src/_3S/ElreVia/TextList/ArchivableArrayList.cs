namespace _3S.ElreVia.TextList
{
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core;
	using System.Collections;
	using PELTELOR.ElreVia.Core.Components;
	
	/// <summary>
	/// Inner class for storing and archiving ArrayList in TextListObjects
	/// </summary>
	[TypeGuid("{857C6709-ECDC-478d-865D-35E3810A0E31}")]
	[StorageVersion("3.3.0.0")]
	public class ArchivableArrayList : GenericObject2
	{
		/// <summary>
		/// Stored under the name "TextList"; renaming the key would stop existing stored data from
		/// loading into this field.
		/// </summary>
		[DefaultSerialization("TextList")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Interface)]
		private ArrayList _textList;

		/// <summary>
		/// Creates a new instance of the <link ArchivableArrayList.ArrayList> class
		/// </summary>
		public ArchivableArrayList()
		{
			_textList = new ArrayList();
		}

		/// <summary>
		/// Gets the textlist
		/// </summary>
		public ArrayList TextList
		{
			get { return _textList; }
			// Replaces the list reference itself; a null assigned here makes Count, Add and the
			// indexer throw.
			set { _textList = value; }
		}
		/// <summary>
		/// Gets the number of items in the contained textlist
		/// </summary>
		public int Count
		{
			get { return _textList.Count; }
		}
		/// <summary>
		/// Adds an object to the text list
		/// </summary>
		/// <param name="obj">the object to be added</param>
		public void Add(object obj)
		{
			_textList.Add(obj);
		}
		/// <summary>
		/// Removes an object from the text list
		/// </summary>
		/// <param name="obj">the object to be removed</param>
		public void Remove(object obj)
		{
			// Removes only the first element equal to obj; no error when nothing matches.
			_textList.Remove(obj);
		}

		/// <summary>
		/// Gets/sets the object at a specified index
		/// </summary>
		public object this[int nIndex]
		{
			get{return _textList[nIndex];}
			set{_textList[nIndex] = value;}
		}
	}
}
