using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
	/// <summary>
	/// LanrovelErrorListObject is the lanrovel errors object which is related to the project.
	/// The implementation of the IGenericObject interface offers the possibilities to manage this object in a tree structure 
	/// and to archive the object.
	/// </summary>
	[TypeGuid("{1F18B6ED-1B28-4BF2-8597-B0CB0DE72D8E}")]
	[StorageVersion("3.23.0.0")] // The storage version has to be increased to make the data format backward incompatible
	public class LanrovelErrorListObject : GenericObject2, ILanrovelErrorListObject
	{
		#region LanrovelErrorListObject
		/// <summary>
		/// These static constants specify the used XML names
		/// </summary>
		private static readonly string XML_TEXT_LIST = "text-list";
		private static readonly string XML_TEXT = "text";
		private static readonly string XML_PREFIX = "prefix";
		private static readonly string XML_ID = "id";
		private static readonly string XML_DEFAULT = "default";

		/// <summary>
		/// Gets or sets the TextRefId of a text list.
		/// </summary>
		/// <returns>the textrefid of this list or -1 if it cannot be found</returns>
		public int TextRefId { get { return textRefId; } set { textRefId = value; } }

		/// <summary>
		/// Gets or sets the UniqueIdGenerator to be used by the language editor.
		/// Serialization is overridden to serialize the code generator, not its reference
		/// </summary>
		[DefaultSerialization("UniqueIdGenerator")]
		[StorageVersion("3.23.0.0")] // The storage version has to be increased to make the data format backward incompatible
		[DefaultDuplication(DuplicationMethod.Copy)]
		private string UniqueIdGeneratorString
		{
			get
			{
				return idGen.StoreToString();
			}
			set
			{
				idGen.RestoreFromString(value);
			}
		}

		/// <summary>
		/// This field stores the rows of the error list.
		/// </summary>
		[DefaultSerialization("LanrovelErrorList")]
		[StorageVersion("3.23.0.0")] // The storage version has to be increased to make the data format backward incompatible
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected ArrayList lanrovelErrorList;

		/// <summary>
		/// This constant specify the namespace guid
		/// </summary>
		public static Guid NamespaceGuid { get; } = new Guid("{9D0C7F69-CBDA-47AE-B1D3-C6D7D38ACDFC}");

		/// <summary>
		/// This field store the used languages.
		/// </summary>
		[DefaultSerialization("LanrovelLanguages")]
		[StorageVersion("3.23.0.0")] // The storage version has to be increased to make the data format backward incompatible
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected ArrayList languages;

		/// <summary>
		/// This field store the TextRefId of this texttable 
		/// </summary>
		[DefaultSerialization("TextRefId")]
		[StorageVersion("3.23.0.0")] // The storage version has to be increased to make the data format backward incompatible
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected int textRefId;

		/// <summary>
		/// This field specify the GUID of the INIT method
		/// </summary>
		[DefaultSerialization("GuidInit")]
		[StorageVersion("3.23.0.0")] // The storage version has to be increased to make the data format backward incompatible
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected Guid guidInit = Guid.Empty;

		/// <summary>
		/// This field specify the GUID of the REINIT method
		/// </summary>
		[DefaultSerialization("GuidReInit")]
		[StorageVersion("3.23.0.0")] // The storage version has to be increased to make the data format backward incompatible
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected Guid guidReInit = Guid.Empty;

		/// <summary>
		/// This field specify the GUID of the RESTARTCOLD method
		/// </summary>
		[DefaultSerialization("GuidExitX")]
		[StorageVersion("3.23.0.0")] // The storage version has to be increased to make the data format backward incompatible
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected Guid guidExitX = Guid.Empty;

		/// <summary>
		/// This field is used to create a unique ID for a text list.
		/// </summary>
		private readonly LanrovelErrorListUniqueIdGenerator idGen = new LanrovelErrorListUniqueIdGenerator();

		/// <summary>
		/// This specify the list-separator.
		/// <remarks>period, comma or semicolon</remarks>
		/// </summary>
		protected char cSeparator = ';';

		#endregion LanrovelErrorListObject

		#region LanrovelErrorListObject
		/// <summary>
		/// Initializes a new instance of the <see cref="LanrovelErrorListObject"/> class.
		/// </summary>
		public LanrovelErrorListObject()
		{
			Initialize(true);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="LanrovelErrorListObject"/> class.
		/// </summary>
		/// <param name="bAddEmptyRow">if true an empty row will be added</param>
		public LanrovelErrorListObject(bool bAddEmptyRow)
		{
			Initialize(bAddEmptyRow);
		}

		/// <summary>
		/// Initialize this class
		/// </summary>
		internal void Initialize(bool bAddEmptyRow)
		{
			languages = new ArrayList();
			lanrovelErrorList = new ArrayList();

			if (bAddEmptyRow)
			{
				lanrovelErrorList.Add(new LanrovelErrorListRow());
			}
		}

		/// <summary>
		/// Add language.
		/// </summary>
		/// <param name="stLanguage">the new language identifier (a kind of locale)</param>
		public void AddLanguage(string stLanguage)
		{
			// Names that would clash with the fixed Id and Default columns are rejected in both
			// English and localized form. Duplicates are rejected with a case-sensitive check
			// only.
			if (!languages.Contains(stLanguage) &&
				!stLanguage.Equals("Default", StringComparison.OrdinalIgnoreCase) &&
				!stLanguage.Equals("Id", StringComparison.OrdinalIgnoreCase) &&
				!stLanguage.Equals(ResourceLanrovelErrorList.ColIDHex, StringComparison.OrdinalIgnoreCase) &&
				!stLanguage.Equals(ResourceLanrovelErrorList.ColDefault, StringComparison.OrdinalIgnoreCase))
			{
				// The count is captured before Add, so nPos is the index of the new language and
				// UpdateTextList appends to each row.
				int nPos = languages.Count;
				languages.Add(stLanguage);
				UpdateTextList(nPos);
			}
		}



		/// <summary>
		/// Insert a new language into the languages arraylist.
		/// </summary>
		/// <param name="stLanguage">Language name that should be inserted</param>
		/// <param name="nColumn">Index at which the language name should be inserted</param>
		public void InsertLanguage(string stLanguage, int nColumn)
		{
			if (!languages.Contains(stLanguage))
			{
				// If nColumn is beyond the end, nothing is inserted, but UpdateTextList still
				// runs; because the list length is unchanged, it stops at once on a balanced row.
				if (languages.Count >= nColumn)
				{
					languages.Insert(nColumn, stLanguage);
				}

				UpdateTextList(nColumn);
			}
		}

		/// <summary>
		/// Remove a given language.
		/// </summary>
		/// <param name="stLanguage">language identifier/name which should be removed</param>
		public void RemoveLanguage(string stLanguage)
		{
			if (languages.Contains(stLanguage))
			{
				int nPos = languages.IndexOf(stLanguage);
				languages.RemoveAt(nPos);
				UpdateTextList(nPos);
			}
		}

		/// <summary>
		/// Update text list at the given position.
		/// </summary>
		/// <param name="nPos">The position.</param>
		private void UpdateTextList(int nPos)
		{
			for (int i = 0; i < lanrovelErrorList.Count; i++)
			{
				LanrovelErrorListRow row = (LanrovelErrorListRow) lanrovelErrorList[i];
				// This local shadows the field: "languages" here means the row's texts, while
				// "this.languages" is the language list, which has already been changed by the
				// caller.
				ArrayList languages = row.LanguageTexts;

				// the row is already balanced
				if (row.Count == this.languages.Count)
					break;

				// The language list is one longer than the row, meaning a language was added at
				// nPos. An append or insert then brings the row back to the same length.
				if (languages.Count <= this.languages.Count - 1 && nPos >= languages.Count)
				{
					// new language length is greater than languages stored in the row 
					// and the position where the new row should be inserted is greater or equal to the current count
					languages.Add("");
				}
				else if (languages.Count <= this.languages.Count - 1 && nPos < languages.Count)
				{
					// new language length is greater than languages stored in the row 
					// and the position where the new row should be inserted is less than the current count
					languages.Insert(nPos, "");
				}
				else if (languages.Count == this.languages.Count + 1)
				{
					// position should be removed from the row
					languages.RemoveAt(nPos);
				}
				else
				{
					// something strange happened. something saved the wrong number of rows
					throw new InvalidOperationException("The language list is unbalanced!");
				}
			}
		}


		/// <summary>
		/// Gets the text list row at.
		/// </summary>
		/// <param name="nRow">The row.</param>
		/// <returns>A LanrovelErrorListRow</returns>
		public LanrovelErrorListRow GetTextListRowAt(int nRow)
		{
			// A negative nRow is not caught here; the ArrayList indexer throws for it instead.
			if (nRow < lanrovelErrorList.Count)
				return (LanrovelErrorListRow)lanrovelErrorList[nRow];
			else
				throw new ArgumentOutOfRangeException("nRow");
		}

		/// <summary>
		/// Raises the text list row changed event.
		/// </summary>
		/// <param name="iColumnIndex">Index of the column.</param>
		/// <param name="stColumnTitle">The column title.</param>
		/// <param name="stOldValue">The old value.</param>
		/// <param name="stNewValue">The new value.</param>
		public void RaiseTextListRowChanged(int iColumnIndex, string stColumnTitle, string stOldValue, string stNewValue)
		{
		}

		#region Check ids
		/// <summary>
		/// Gets an unused ID
		/// </summary>
		/// <returns>String with unused ID</returns>
		/// <seealso cref="ILanrovelErrorListObject.GetUniqueIdString"/>
		public virtual string GetUniqueIdString()
		{
			// IDs are searched from 1 upward until an ID that no row uses is found. The comparison
			// is on the exact string, so "01" does not block "1".
			int nId = 1;
			int nPos = -1;
			while (ContainsText(nId.ToString(), 0, out nPos))
			{
				nId++;
			}
			return nId.ToString();
		}

		/// <summary>
		/// Check if StText already exists in TextList on Position nColumn, start at first Position
		/// </summary>
		/// <param name="stText">to query string</param>
		/// <param name="nColumnIndex">column to search</param>
		/// <param name="nPos">Position where found</param>
		/// <returns>true if found</returns>
		/// <seealso cref="ContainsText(string, int, out int, int)"/>
		/// <seealso cref="ContainsText(string, int, out int, int, bool)"/>
		public bool ContainsText(string stText, int nColumnIndex, out int nPos)
		{
			return ContainsText(stText, nColumnIndex, out nPos, 0);
		}

		/// <summary>
		/// Check if StText already exists in TextList
		/// </summary>
		/// <param name="stText">to query string</param>
		/// <param name="nColumnIndex">column to search</param>
		/// <param name="nPos">Position where found</param>
		/// <param name="nStartIndex">Starting search index</param>
		/// <returns>true if found</returns>
		/// <seealso cref="ContainsText(string, int, out int)"/>
		/// <seealso cref="ContainsText(string, int, out int, int, bool)"/>
		public bool ContainsText(string stText, int nColumnIndex, out int nPos, int nStartIndex)
		{
			return ContainsText(stText, nColumnIndex, out nPos, nStartIndex, false);
		}

		/// <summary>
		/// Check if StText already exists in TextList
		/// </summary>
		/// <param name="stText">to query string</param>
		/// <param name="nColumnIndex">column to search</param>
		/// <param name="nPos">Position where found</param>
		/// <param name="nStartIndex">Starting search index</param>
		/// <param name="bIgnoreSpaces">true if spaces should be ignored</param>
		/// <returns>true if found</returns>
		/// <seealso cref="ContainsText(string, int, out int)"/>
		/// <seealso cref="ContainsText(string, int, out int, int)"/>
		public bool ContainsText(string stText, int nColumnIndex, out int nPos, int nStartIndex, bool bIgnoreSpaces)
		{
			bool bFound = false;
			nPos = -1;
			int i = nStartIndex;
			for (; i < lanrovelErrorList.Count; i++)
			{
				var row = (LanrovelErrorListRow) lanrovelErrorList[i];
				switch (nColumnIndex)
				{
					case 0:		// column 0: ids
						if (row.ID.Equals(stText))
						{
							bFound = true;
						}
						break;

					case 1:		// column 1: default texts
						if (bIgnoreSpaces)
						{
							string stDefaultRow = row.Default.Trim();
							string stTextToCompare = stText.Trim();

							// Runs of spaces are collapsed to one after trimming, so "a   b "
							// matches " a b". Tabs and other whitespace are not collapsed.
							while (stDefaultRow.Contains("  ") || stTextToCompare.Contains("  "))
							{
								while (stDefaultRow.Contains("  "))
								{
									stDefaultRow = stDefaultRow.Replace("  ", " ");
								}

								while (stTextToCompare.Contains("  "))
								{
									stTextToCompare = stTextToCompare.Replace("  ", " ");
								}
							}

							if (stDefaultRow.Equals(stTextToCompare))
							{
								bFound = true;
							}
						}
						else
						{
							if (row.Default.Equals(stText))
							{
								bFound = true;
							}
						}
						break;

					default:	// other columns: language texts
						// Columns 0 and 1 are the Id and Default columns, so language column n
						// maps to language index n - 2.
						int nlangIndex = nColumnIndex - 2;
						if (row.Count > nlangIndex && row.LanguageTexts[nlangIndex].Equals(stText))
						{
							bFound = true;
						}
						break;
				}

				if (bFound)
				{
					break;
				}
			}
			// If nothing is found, nPos stays -1. Otherwise the loop breaks before i is
			// incremented, so i is the matching row.
			if (bFound)
			{
				nPos = i;
			}
			return bFound;
		}

		/// <summary>
		/// Check if an empty row is present in TextList
		/// </summary>
		/// <returns>true if found</returns>
		private bool HasEmptyRow()
		{
			foreach (LanrovelErrorListRow row in lanrovelErrorList)
			{
				// A row counts as empty when both its ID and Default are null or empty; language
				// texts are ignored.
				if (String.IsNullOrEmpty(row.ID) && String.IsNullOrEmpty(row.Default))
					return true;
			}

			return false;
		}
		#endregion Check ids

		#region Insert/Add/Remove CLErrorListRow
		/// <summary>
		/// Inserts a new LanrovelErrorListRow
		/// </summary>
		/// <param name="row">New row</param>
		/// <param name="nRow">Position where row is inserted</param>
		public void InsertRow(LanrovelErrorListRow row, int nRow)
		{
			// nRow equal to Count appends the row. The row is balanced to the current language
			// count before insertion.
			if (nRow <= lanrovelErrorList.Count)
			{
				// balancing the language list languages
				BalanceTextListRow(row);

				lanrovelErrorList.Insert(nRow, row);
				StoreLanrovelErrorListObjectReference(row);
			}
			else
			{
				throw new ArgumentOutOfRangeException("nRow");
			}
		}

		/// <summary>
		/// Balancing the Text list row, if there were any changes.
		/// </summary>
		/// <param name="row">The row that should be balanced.</param>
		public void BalanceTextListRow(LanrovelErrorListRow row)
		{
			if (row.Count != languages.Count)
			{ 
				// row is unbalanced

				// there are less row languages than there are entries in the languages array
				// meaning: a new language has been added
				while (row.Count < languages.Count)
				{
					row.LanguageTexts.Add("");
				}

				// there are more row languages than there are entries in the languages array
				// meaning: a language has been removed
				while (row.Count > languages.Count)
				{
					row.LanguageTexts.RemoveAt(row.Count - 1);
				}

				// may never happen, but it needs to be checked that there were changes to the textlist
				StoreLanrovelErrorListObjectReference(row);
			}
		}

		/// <summary>
		/// Adds a LanrovelErrorListRow
		/// </summary>
		public void AddEmptyRow()
		{
			if (!HasEmptyRow())
			{
				LanrovelErrorListRow addRow = new LanrovelErrorListRow();
				for (int i = 0; i < languages.Count; i++)
				{
					addRow.LanguageTexts.Add("");
				}
				lanrovelErrorList.Add(addRow);
				StoreLanrovelErrorListObjectReference(addRow);
			}
		}

		/// <summary>
		/// Removes a CLErrorListRow
		/// </summary>
		/// <param name="nRow">Row to be removed</param>
		public void RemoveRow(int nRow)
		{
			if (nRow >= lanrovelErrorList.Count)
				throw new ArgumentOutOfRangeException("nRow");
			else
				lanrovelErrorList.RemoveAt(nRow);
		}

		/// <summary>
		/// Stores a reference to this instance in the passed TextListRow
		/// </summary>
		/// <param name="row">CLErrorListRow obect</param>
		/// <remarks>
		/// As necessary, CLErrorListRow objects must store a reference to the LanrovelErrorListObject. The row needs to 
		/// know when its language text changes. It needs to notify the parent CLErrorListObject so that 
		/// ProjectViews can be informed
		/// </remarks>
		private void StoreLanrovelErrorListObjectReference(LanrovelErrorListRow row)
		{
			if (row != null)
			{
				row.OwningTextList = this;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the languages.
		/// </summary>
		public ArrayList Languages
		{
			get
			{
				return languages;
			}
		}

		/// <summary>
		/// Gets the count.
		/// </summary>
		public int Count
		{
			get
			{
				return lanrovelErrorList.Count;
			}
		}

		#endregion

		#region Basics
		/// <summary>
		/// Clone.
		/// </summary>
		/// <returns>A cloned copy of current object.</returns>
		public override object Clone()
		{
			// Passing false avoids the placeholder empty row that the default constructor adds.
			// The clone gets rows and languages but not the init GUIDs or the id generator state.
			LanrovelErrorListObject ret = new LanrovelErrorListObject(false);	// don't auto initialize
			foreach (LanrovelErrorListRow row in lanrovelErrorList)
			{
				ret.lanrovelErrorList.Add(row.Clone() as LanrovelErrorListRow);
			}
			foreach (string s in languages)
			{
				ret.languages.Add(string.Copy(s));
			}
			ret.TextRefId = this.TextRefId;
			return ret;
		}

		/// <summary>
		/// Currently, comparing is not supported --> always returns 0
		/// </summary>
		/// <param name="obj"></param>
		/// <returns>Always 0</returns>
		public override int CompareTo(object obj)
		{
			return 0;
		}

		/// <summary>
		/// Validates the given name whether it contains a valid identifier
		/// </summary>
		/// <param name="stName">Name</param>
		/// <returns>Boolean value whether to valid identifier</returns>
		public bool CheckName(string stName)
		{
			return (APEnvironment.LanguageModelMgr.CreateScanner(stName, true, true, true, true).Match(TokenType.Identifier, true, out IToken tok) > 0);
		}

		/// <summary>
		/// Handles rename.
		/// </summary>
		public void HandleRenamed()
		{
		}

		/// <summary>
		/// Gets the position text.
		/// </summary>
		/// <param name="nPosition">The position.</param>
		/// <returns>A string of the position text.</returns>
		public string GetPositionText(long nPosition)
		{
			long lref;
			short shoffset;
			// The position splits into a reference and an offset; only the reference is used,
			// decoded as a row and column where column 0 is Id, 1 is Default and 2 and up are
			// languages.
			PositionHelper.SplitPosition(nPosition, out lref, out shoffset);
			TextPosition pos = new TextPosition(lref);

			if (pos.Row >= 0 && pos.Row < lanrovelErrorList.Count)
			{
				string stCol = "Id";
				if (pos.Column == 1)
				{
					stCol = "Default";
				}
				if (pos.Column > 1)
				{
					stCol = (string)languages[pos.Column - 2];
				}
				return string.Format("{0}:{1}", stCol, pos.Row);
			}

			return string.Empty;
		}

		/// <summary>
		/// Gets the content string.
		/// </summary>
		/// <param name="nPosition">The position.</param>
		/// <param name="nLength">Length of the n.</param>
		/// <param name="bWord">If true word no normal word</param>
		/// <returns>A string.</returns>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			// get target position's row and column
			long lref;
			short shoffset;
			PositionHelper.SplitPosition(nPosition, out lref, out shoffset);
			TextPosition pos = new TextPosition(lref);

			if (pos.Row >= 0 && pos.Row < lanrovelErrorList.Count)
			{
				LanrovelErrorListRow row = (LanrovelErrorListRow)lanrovelErrorList[pos.Row];
				string stContent = row.ID;
				if (pos.Column == 1)
				{
					// default text column
					stContent = row.Default;
				}
				if (pos.Column > 1)
				{
					stContent = (string)row.LanguageTexts[pos.Column - 2];
				}
				return stContent;
			}
			return string.Empty;
		}

		/// <summary>
		/// Retrieves, whether trying to place this object to the project structure in the place of the given parentObject is possible
		/// </summary>
		/// <param name="parentObject">The parent object under which this object resides in the project structure.</param>
		/// <returns>A boolean value whether parenting is allowed or not.</returns>
		public bool AcceptsParentObject(PELTELOR.ElreVia.Core.Objects.IObject parentObject)
		{
			return IsParentAllowed(parentObject);
		}

		/// <summary>
		/// AcceptsChildObject - Retrieves, whether trying to place an object of type childObjectType to the project tree below this is possible
		/// </summary>
		/// <param name="childObjectType">The type of the child object.</param>
		/// <returns>A boolean value which indicates, whether a child will be accepted or not.</returns>
		public bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}

		/// <summary>
		/// CheckRelationships - This method is used only if LeftParent and/or AcceptedChildObjects are null.
		/// </summary>
		/// <param name="parentObject">The parent object of this object.</param>
		/// <param name="childObjects">The child objects of this object.</param>
		/// <returns>
		/// 3 = ChildInsertDenied (the child object is not allowed here)
		/// 2 = ParentCutDenied (the parent refuses cut command)
		/// 1 = ParentDeleteDenied (the parent refuses delete command)
		/// 0 = OK
		/// -1 = ParentInsertDenied (this object is not allowed in this parent object)
		/// -2 = ChildCutDenied (this object doesn't allow cut command)
		/// -3 = ChildDeleteDenied (this object doesn't allow delete command)</returns>
		public int CheckRelationships(PELTELOR.ElreVia.Core.Objects.IObject parentObject, PELTELOR.ElreVia.Core.Objects.IObject[] childObjects)
		{
			if (!IsParentAllowed(parentObject))
			{
				return -1;   // ParentInsertDenied
			}

			return 0;
		}

		/// <summary>
		/// Property MetaObject returns mandatory informations about each object in the system. Mandatory information means, everything you have to know about an object to decide which action within an object manager is allowed.
		/// </summary>
		/// <value>The meta object.</value>
		public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }
		/// <summary>
		/// Gets the namespace.
		/// </summary>
		/// <value>The namespace.</value>
		public Guid Namespace => NamespaceGuid;

		public bool CanRename => true;

		/// <summary>
		/// Gets all EmbeddedObjects which are included by this object
		/// </summary>
		/// <value>the list of embedded objects</value>
		public PELTELOR.ElreVia.Core.Objects.IEmbeddedObject[] EmbeddedObjects => null;

		/// <summary>
		/// Gets or sets the UniqueIdGenerator to be used by the language editor.
		/// </summary>
		/// <seealso cref="IUniqueIdGenerator"/>
		public PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator UniqueIdGenerator => idGen;

		/// <summary>
		/// The GetStructuredLanguageModel method is used with a structured language model builder instance (ILanguageModelBuilder).
		/// In this call the object has to collect its contents and to return a new language model object(ILanguageModel).
		/// This object will now be scanned by the passed scanner instance (ILanguageModelScanner) and the new model 
		/// has to support the interface of a structured language model (IStructuredLanguageModel) and the model builder interface (ILanguageModelBuilder).
		/// Using the model builder interface, the creation of all objects which are part of the language model can be created.
		/// </summary>
		/// <param name="lmbuilder">The lmbuilder.</param>
		/// <returns>An ILanguageModel.</returns>
		public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
		{
			ILanguageModelBuilder12 builder = (ILanguageModelBuilder12)lmbuilder;

			Guid guidDevice;
			Guid guidApplication;
			GetParentGuids(out guidDevice, out guidApplication);

			string libraryId = string.Empty;
			var proj = APEnvironment.Engine.Projects.GetProjectByHandle(MetaObject.ProjectHandle);
			if (proj.Library)
			{
				libraryId = proj.Id;
			}

			var result = builder.CreateLanguageModel(guidApplication, guidDevice, MetaObject.ObjectGuid, libraryId);

			// The hidden variable's initial value is the object's timestamp, so each edit changes
			// the generated variable list.
			string interfaceText = $"{{attribute 'hide'}} VAR_GLOBAL\n _x_{MetaObject.Name}_y_ : LWORD:= {((IMetaObject3)MetaObject).TimeStamp};  END_VAR";

			// Create an inhibited global variable list named GVL_Lanrovel_<ObjectName>
			ILMGlobVarlist lmGVL = builder.CreateGlobVarlist("GVL_Lanrovel_" + this.MetaObject.Name, this.MetaObject.ObjectGuid);

			// Online change is blocked for the generated list, so changes to it need a full
			// download.
			lmGVL.InhibitOnlineChange = true;
			lmGVL.Interface = builder.ParseInterfaceSnippet(interfaceText, false);
			result.AddGlobalVariableList(lmGVL);

			return result;
		}

		/// <summary>
		/// Gets the language model.
		/// </summary>
		/// <returns>A string containing the language model.</returns>
		public string GetLanguageModel()
		{
			return null;
		}

		/// <summary>
		/// Gets the device and application Guid in which the LanrovelErrorList is embedded
		/// </summary>
		/// <param name="deviceGuid">out parameter: The device Guid.</param>
		/// <param name="applicationGuid">out parameter: The application Guid.</param>
		public void GetParentGuids(out Guid deviceGuid, out Guid applicationGuid)
		{
			deviceGuid = Guid.Empty;
			applicationGuid = Guid.Empty;

			// work up the parent tree starting at this LanrovelErrorList
			var parent = APEnvironment.ObjectMgr.GetMetaObjectStub(this.MetaObject.ProjectHandle, this.MetaObject.ObjectGuid);
			// The walk goes up to the root, and the nearest application and device ancestors win
			// because a GUID is set only while it is still empty.
			while (parent.ParentObjectGuid != Guid.Empty)
			{
				parent = APEnvironment.ObjectMgr.GetMetaObjectStub(this.MetaObject.ProjectHandle, parent.ParentObjectGuid);
				if (typeof(IApplicationObject).IsAssignableFrom(parent.ObjectType) && applicationGuid == Guid.Empty)
				{
					// ApplicationGuid found
					applicationGuid = parent.ObjectGuid;
				}
				else if (typeof(IDeviceObject).IsAssignableFrom(parent.ObjectType) && deviceGuid == Guid.Empty)
				{
					// DeviceGuid found
					deviceGuid = parent.ObjectGuid;
				}
			}

		}

		#region Methods
		/// <summary>
		/// Checks if the insertation of the object in the object tree below a supplied parent is allowed
		/// </summary>
		/// <param name="parentObject">Parent in which the insertation should take place</param>
		/// <returns>TRUE IF insertation is allowed</returns>
		public static bool IsParentAllowed(object parentObject)
		{
			// The object is allowed only below an application whose PLC device description
			// supports SoftPLC parameters. A null parent is allowed as well.
			if (parentObject is IApplicationObject applicationObject)
			{
				var device = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(applicationObject.MetaObject.ObjectGuid);
				if (device != null)
				{
					// no device -> e.g. LegacyApplication
					// check if device's descriptions supports parameters
					var plcCustomItems = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(device);
					if (plcCustomItems != null &&
						plcCustomItems.SupportsSoftPlcParameters)
					{
						return true;
					}
				}
			}
			else if (parentObject == null)
			{
				return true;
			}

			return false;
		}
		#endregion Methods

		#region Dump Localization XML-Export
		/// <summary>
		/// Dump the LanrovelErrorList objects to a given XmlWriter. The objects will represented in XML-format.
		/// </summary>
		/// <param name="writer">XmlWriter</param>
		public void Dump(XmlWriter writer)
		{
			XmlDocument doc = new XmlDocument();
			XmlNode textlistNode = doc.CreateElement(XML_TEXT_LIST);
			doc.AppendChild(textlistNode);

			//texts
			for (int i = 0; i < lanrovelErrorList.Count; i++)
			{
				LanrovelErrorListRow row = lanrovelErrorList[i] as LanrovelErrorListRow;
				XmlNode textNode = doc.CreateElement(XML_TEXT);
				textlistNode.AppendChild(textNode);
				XmlAttribute attr = doc.CreateAttribute(XML_PREFIX);
				attr.Value = MetaObject.Name;
				textNode.Attributes.Append(attr);
				attr = doc.CreateAttribute(XML_ID);
				attr.Value = row.ID;
				textNode.Attributes.Append(attr);
				//default texts
				XmlNode xmlnode = doc.CreateElement(XML_DEFAULT);
				textNode.AppendChild(xmlnode);
				// The XML export passes '\x0000' with bWithSeparator false, so no separator is
				// masked. Only IEC escapes and control characters are rewritten.
				XmlNode cdata = doc.CreateCDataSection(MaskIecString(row.Default, false, '\x0000'));
				xmlnode.AppendChild(cdata);
				//languages
				ArrayList texts = row.LanguageTexts;
				// The loop stops at the shorter of the row texts and the language list, so an
				// unbalanced row exports only the matched columns.
				for (int nCol = 0; nCol < row.Count && nCol < languages.Count; nCol++)
				{
					// Language names become element names. A language that is not a valid XML
					// name, such as an empty one or one containing spaces, makes CreateElement
					// throw.
					XmlNode langnode = doc.CreateElement((string)languages[nCol]);
					textNode.AppendChild(langnode);
					cdata = doc.CreateCDataSection(MaskIecString((string)texts[nCol], false, '\x0000'));
					langnode.AppendChild(cdata);
				}
			}
			doc.WriteContentTo(writer);
		}
		#endregion

		#region Dump Localization CSV-Export
		/// <summary>
		/// Dump the LanrovelErrorList objects to a given TextWriter. The objects will represented in CSV-format.
		/// </summary>
		/// <param name="textwriter">TextWriter</param>
		public void Dump(TextWriter textwriter)
		{
			var languages = new List<string>();
			foreach (string stLanguage in this.languages)
			{
				if (!languages.Contains(stLanguage))
				{
					languages.Add(stLanguage);
				}
			}

			// export only the first entry of duplicate languages
			// export an empty field for missing languages
			Dump(textwriter, languages, false, false, cSeparator, true);
		}

		/// <summary>
		/// Dump the LanrovelErrorList objects to a given TextWriter. The objects will represented in CSV-format.
		/// </summary>
		/// <param name="textwriter">CSV exchange file</param>
		/// <param name="cSeparator">The column separator char</param>
		public void Dump(TextWriter textwriter, char cSeparator)
		{
			var languages = new List<string>();
			foreach (string stLanguage in this.languages)
			{
				if (!languages.Contains(stLanguage))
				{
					languages.Add(stLanguage);
				}
			}

			// export only the first entry of duplicate languages
			// export an empty field for missing languages
			Dump(textwriter, languages, false, false, cSeparator, true);
		}

		/// <summary>
		/// Dump the LanrovelErrorList objects to a given TextWriter. The objects will represented in CSV-format.
		/// </summary>
		/// <param name="textwriter">TextWriter</param>
		/// <param name="languagesToDump">The languages to dump.</param>
		/// <param name="bGlobalExport">global export flag. if true, each row begins with "{objectname};"</param>
		/// <param name="bGlobalExportOnlyDiff">global export flag. if true, only different strings are dumped</param>
		/// <param name="cSeparator">The cSeparator.</param>
		/// <param name="checkLanguagesToDump">A flag to indicate whether or not to perform the languages checking. If false, checking is skipped.</param>
		public void Dump(TextWriter textwriter, IEnumerable<string> languagesToDump, bool bGlobalExport,
			bool bGlobalExportOnlyDiff, char cSeparator, bool checkLanguagesToDump)
		{
			// The chosen separator is stored in the object, so later calls to Dump(TextWriter)
			// reuse the last separator instead of ';'.
			this.cSeparator = cSeparator;
			if (!bGlobalExport)
			{
				// put the header
				textwriter.Write($"Id{cSeparator}Default");
				foreach (string s in languagesToDump)
				{
					// Empty language names are left out of both the header and the data rows, so
					// the columns stay aligned.
					if (!s.Equals(String.Empty))
					{
						textwriter.Write(cSeparator);
						textwriter.Write(s);
					}
				}
				textwriter.Write("\r\n");
			}

			if (checkLanguagesToDump)
			{
				// check the language names for duplicates and empty name issues
				checkLanguageNames(languagesToDump);
			}

			// create an easy to call list of columns to include in the export.
			// the languages2DumpIndexTable maps every language to dump to the
			// 'real' column of this text table, or -1 if the language is missing.
			var languages2DumpIndexTable = BuildLanguages2IndexTable(languagesToDump);

			//texts
			foreach (LanrovelErrorListRow row in lanrovelErrorList)
			{
				// Global export can restrict itself to changed rows and always skips empty rows.
				// Non-global export writes every row, including the trailing empty one.
				if (bGlobalExport && bGlobalExportOnlyDiff && !row.Changed)
				{
					continue;
				}
				if (bGlobalExport && row.IsEmpty)
				{
					// skip empty entries for global export
					continue;
				}

				string stId = row.ID;
				if (bGlobalExport)
				{
					// In global export the object name becomes an extra leading column, so the id
					// moves to the second field.
					stId = MetaObject.Name + cSeparator + stId;
				}
				textwriter.Write(String.Format("{0}{2}{1}", stId, MaskIecString(row.Default, true, cSeparator), cSeparator));
				//languages
				foreach (var s in languagesToDump)
				{
					if (!s.Equals(String.Empty))
					{
						textwriter.Write(cSeparator);
						// This lookup cannot fail because the table holds every non-empty name of
						// languagesToDump. A value of -1, or an index past the row length, writes
						// an empty field.
						int nindex = languages2DumpIndexTable[s];
						string langText = String.Empty;
						if (nindex >= 0 && nindex < row.Count)
						{
							langText = MaskIecString((string)row.LanguageTexts[nindex], true, cSeparator);
						}
						textwriter.Write(langText);
					}
				}
				textwriter.Write("\r\n");
			}
		}

		/// <summary>
		/// Check the language names in the testlist for duplicates and empty lines. Duplicate languages should
		/// be skipped. Except for the Default language column, empty language groups should also be
		/// skipped. (Meaning: if the language header is "" but there are language token values provided in
		/// the export file.) For messaging, the "skipped" text is determined by an identical LCID. The first one
		/// wins. Messaging is added to the message storage if messages occurred based on a simple 0 length check.
		/// </summary>
		/// <param name="languagesToCheck">A collection of the languages that should be checked during the languages checking</param>
		internal void checkLanguageNames(IEnumerable<string> languagesToCheck)
		{
			var dLanguagesChecked = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

			foreach (var language2Check in languagesToCheck)
			{
				// Only the first occurrence of a requested name is checked. Later repeats in
				// languagesToCheck are skipped by this outer test.
				if (!dLanguagesChecked.ContainsKey(language2Check))
				{
					// for the current hashkey, check the array of languages from this TextTable
					// for a match
					for (int i = 0; i < languages.Count; i++)
					{
						if (((string)languages[i]).Equals(language2Check, StringComparison.OrdinalIgnoreCase))
						{
							// A stored language that matches a name already recorded is a
							// duplicate column. The warning column is i + 2 because the Id and
							// Default columns come first.
							if (dLanguagesChecked.ContainsKey(language2Check))
							{
								// this is an error condition. log it and skip it - first one wins
								dLanguagesChecked.TryGetValue(language2Check, out var value); // may return false, but it doesn't matter

								// Warning about the recorded first index would report the winning
								// column itself, so only later columns are reported.
								if (i != value)
								{
									if (language2Check == String.Empty)
									{
										APEnvironment.MessageStorage.AddMessage(new LanrovelErrorListMessageCategory(),
											new LanrovelErrorListMessage(ResourceLanrovelErrorList.SkippingEmptyLanguageName, MetaObject.ProjectHandle,
											MetaObject.ObjectGuid, i + 2, Severity.Warning));
									}
									else
									{
										APEnvironment.MessageStorage.AddMessage(new LanrovelErrorListMessageCategory(),
											new LanrovelErrorListMessage(ResourceLanrovelErrorList.SkippingDuplicateLanguageName, MetaObject.ProjectHandle,
											MetaObject.ObjectGuid, i + 2, Severity.Warning));
									}
								}
							}
							else
							{
								dLanguagesChecked.Add(language2Check, i);

								if (language2Check == String.Empty)
								{
									APEnvironment.MessageStorage.AddMessage(new LanrovelErrorListMessageCategory(),
										new LanrovelErrorListMessage(ResourceLanrovelErrorList.SkippingEmptyLanguageName, MetaObject.ProjectHandle,
										MetaObject.ObjectGuid, i + 2, Severity.Warning));
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// This method builds the attay hashtable that maps the index used at export time to the real index into the Languages stored in the
		/// LanrovelErrorListObject.
		/// </summary>
		/// <param name="languages2Dump">A collection of the languages (based on token values) to dump. CANNOT CONTAIN NULL or "" entries.</param>
		/// <returns>Key - the language string, Value - the real index of the language in the LanrovelErrorListObject or -1 if the languages is not found. </returns>
		private Dictionary<string, int> BuildLanguages2IndexTable(IEnumerable<string> languages2Dump)
		{
			// The lookup ignores case, so "de" and "DE" map to the same column. The first matching
			// stored language wins.
			var languages2IndexTable = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

			foreach (var language2Dump in languages2Dump)
			{
				if (language2Dump != String.Empty && !languages2IndexTable.ContainsKey(language2Dump))
				{
					bool bfoundTable = false;
					for (int i = 0; i < languages.Count; i++)
					{
						if (((string)languages[i]).Equals(language2Dump, StringComparison.OrdinalIgnoreCase))
						{
							bfoundTable = true;
							languages2IndexTable.Add(language2Dump, i);
							break;
						}
					}

					// language to dump is not found
					if (!bfoundTable)
					{
						languages2IndexTable.Add(language2Dump, -1);
					}
				}
			}

			return languages2IndexTable;
		}

		/// <summary>
		/// Mask IEC-unaccepable chars in string (like $,',",LF,CR,FF,TAB)
		/// </summary>
		/// <param name="stSource">Source string</param>
		/// <param name="bWithSeparator">TRUE separator separator char should be masked</param>
		/// <param name="cSeparator">Separator char to be masked</param>
		/// <returns>masked string</returns>
		private static string MaskIecString(string stSource, bool bWithSeparator, char cSeparator)
		{
			StringBuilder sb = new StringBuilder();

			// A null stSource throws here, so rows must hold non-null Default and language texts
			// before Dump is called.
			foreach (char c in stSource)
			{
				switch (c)
				{
					case '\t':
						sb.Append("$T");
						break;
					case (char)0x0C: //FF
						sb.Append("$P");
						break;
					case '\n':
						sb.Append("$N");
						break;
					case '\r':
						sb.Append("$R");
						break;
					case '\'':
						sb.Append("$'");
						break;
					case '\"':
						sb.Append("$\"");
						break;
					case '$':
						sb.Append("$$");
						break;
					default:
						// The separator is masked only for CSV output. The check comes after the
						// fixed cases, so a separator that is itself '$', a quote or a control
						// character is handled by those cases instead.
						if (bWithSeparator && c == cSeparator)
						{
							sb.Append('$');
							sb.Append(cSeparator);
						}
						else if ((c < 0x20) && (c >= 0x00))
						{
							// Other control characters below 0x20 are written as two hex digits
							// without a leading '$'. For example, 0x01 becomes "01", so
							// UnmaskIECString cannot restore them.
							sb.AppendFormat("{0:X2}", c);
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			return sb.ToString();
		}
		#endregion Dump Localization CSV-Export
		#region Import Localization CSV-Export
		/// <summary>
		/// Remove masks from a string, that has been mased for IEC-compatible strings 
		/// (like $', $$, $",$L, $N, $R, $P, $T). The masking with  hexnumbers (e.g. $20) will not be removed
		/// </summary>
		/// <param name="stSource">Source string</param>
		/// <param name="bWithSeparator">TRUE separator separator char should be masked</param>
		/// <param name="cSeparator">Separator char to be masked</param>
		/// <returns>unmasked string</returns>
		private static string UnmaskIECString(string stSource, bool bWithSeparator, char cSeparator)
		{
			StringBuilder sb = new StringBuilder();

			int i = 0;
			while (i < stSource.Length)
			{
				if (stSource[i] == '$')
				{
					// A '$' at the very end of the string is not skipped. The switch then sees the
					// '$' itself and appends '$', which keeps a trailing lone dollar as it is.
					if (i + 1 < stSource.Length)
					{
						i++;
					}

					switch (stSource[i])
					{
						case '$':
							++i;
							sb.Append('$');
							break;

						// Both "$L" and "$N" decode to a line feed, and lowercase letters are
						// accepted as well. MaskIecString only ever writes "$N".
						case 'L':
						case 'l':
							++i;
							sb.Append('\n');
							break;

						case 'N':
						case 'n':
							++i;
							sb.Append('\n');
							break;

						case 'R':
						case 'r':
							++i;
							sb.Append('\r');
							break;

						case 'P':
						case 'p':
							++i;
							sb.Append('\x0C');
							break;

						case 'T':
						case 't':
							++i;
							sb.Append('\x09');
							break;

						case '\'':
							++i;
							sb.Append('\'');
							break;

						case '"':
							++i;
							sb.Append('"');
							break;

						// An unknown escape such as "$4" keeps the '$' and leaves the following
						// character to be copied on the next pass, so hex escapes written by
						// MaskIecString survive as literal text.
						default:
							if (bWithSeparator && stSource[i] == cSeparator)
							{
								++i;
								sb.Append(cSeparator);
							}
							else
							{
								sb.Append('$');
							}
							break;
					}
				}
				else
				{
					sb.Append(stSource[i]);
					i++;
				}
			}
			return sb.ToString();
		}
		#endregion Import Localization CSV-Export

		/// <summary>
		/// Get valid unique id strings for ILanrovelErrorList
		/// </summary>
		/// <param name="stIdProposal">proposal from the user for the new id string</param>
		/// <returns>New unique id</returns>
		/// <remarks>For the ILanrovelErrorList, the idproposal is simply ignored because they need to be integers</remarks>
		public string GetUniqueIDString(string stIdProposal)
		{
			return this.GetUniqueIDString();
		}

		/// <summary>
		/// Get valid unique id strings for LanrovelErrorList
		/// </summary>
		/// <returns>New unique id</returns>
		public virtual string GetUniqueIDString()
		{
			// Unlike GetUniqueIdString, this search starts at 0, so the two methods can propose
			// different IDs for the same list.
			int nId = 0;
			int nPos = -1;
			while (ContainsText(nId.ToString(), 0, out nPos))
			{
				nId++;
			}
			return nId.ToString();
		}

		/// <summary>
		/// Import Text from String
		/// </summary>
		/// <param name="stText"></param>
		/// <param name="fileType">filetype of import file</param>
		public virtual void Import(string stText, LanrovelErrorListFileType fileType)
		{
			if (fileType != LanrovelErrorListFileType.Csv && fileType != LanrovelErrorListFileType.Txt)
			{
				return;
			}
			// The header must begin with "Id" or "ID" exactly; any other spelling, or a leading
			// byte-order mark in the text, makes the import return without changes.
			if (!stText.StartsWith("Id") && !stText.StartsWith("ID"))
			{
				return;
			}
			// Existing rows and languages are cleared only after the type and header checks pass,
			// so a rejected file leaves the list unchanged.
			lanrovelErrorList.Clear();
			languages.Clear();
			// Splitting on both '\r' and '\n' turns each CRLF into an empty entry between the two
			// lines; those entries have only one column and are skipped by the length check below.
			string[] stRows = stText.Split(new char[] { '\r', '\n' });
			// The separator is taken from the third character of the header, so a header of
			// "Id;Default;..." selects ';' and "ID,Default,..." selects ','.
			char[] cSep = new char[] { stText[2] };
			for (int nRow = 0; nRow < stRows.Length; nRow++)
			{
				string[] stCols = stRows[nRow].Split(cSep);
				if (nRow == 0)
				{
					if (stCols.Length > 2)
					{
						for (int nCol = 2; nCol < stCols.Length; nCol++)
						{
							languages.Add(stCols[nCol]);
						}
					}
				}
				else
				{
					// A data row needs at least an id and a default column and a non-empty id;
					// rows failing this are dropped without a message.
					if (stCols.Length > 1 && stCols[0].Length > 0)
					{
						LanrovelErrorListRow row = new LanrovelErrorListRow();
						row.ID = stCols[0];
						int nLexIndex = 1;
						for (int i = nLexIndex; i < stCols.Length; i++)
						{
							// Every column except the id is passed through UnMaskIfNecessary
							// before the tokens are joined and IEC-unmasked.
							stCols[i] = ExcelUtilities.UnMaskIfNecessary(stCols[i]);
						}
						row.Default = GetNextToken(stCols, ref nLexIndex, true, cSep[0]);
						ArrayList lang = new ArrayList();
						while (nLexIndex < stCols.Length)
						{
							lang.Add(GetNextToken(stCols, ref nLexIndex, true, cSep[0]));
						}
						// Rows with fewer texts than header languages are padded with empty
						// strings. Rows with more are not trimmed, so a row can end up longer than
						// the language list.
						while (lang.Count < languages.Count)
						{
							lang.Add("");
						}
						row.LanguageTexts = lang;
						lanrovelErrorList.Add(row);
					}
				}
			}
			// This appends one empty row at the end unless an empty row was already imported.
			AddEmptyRow();
		}

		private bool IsMaskedSeparator(string[] tokens, ref int nIndex)
		{
			string token = tokens[nIndex];
			int charIndex = token.Length;
			int count = 0;
			// This counts the trailing '$' characters. "x$$" has count 2, which is an escaped
			// dollar, while "x$$$" has count 3, so its last '$' masks the separator.
			while (charIndex > 0 && token[charIndex - 1] == '$')
			{
				charIndex--;
				count++;
			}

			if (count % 2 == 1)
			{
				//odd number of masking backsplashes -> last is mask
				return true;
			}
			return false;
		}

		/// <summary>
		/// Get next token
		/// </summary>
		/// <param name="tokens">string array of tokens</param>
		/// <param name="nIndex">curren index in tokens</param>
		/// <param name="bWithSeparator">TRUE: separator in token is masked</param>
		/// <param name="cSeparator">The separator in string array</param>
		/// <returns>token from the string array</returns>
		public string GetNextToken(string[] tokens, ref int nIndex, bool bWithSeparator, char cSeparator)
		{
			string token = tokens[nIndex];

			if (bWithSeparator && token.Length > 0)
			{
				// Adjacent split pieces are joined again while the current piece ends in an odd
				// number of '$'. For example, the pieces "a$" and "b" with ';' become "a$;b",
				// which is then unmasked to "a;b".
				while (tokens.Length > nIndex && IsMaskedSeparator(tokens, ref nIndex) && tokens.Length > nIndex + 1)
				{
					// nIndex is advanced inside the loop, so IsMaskedSeparator then tests the
					// piece that was just appended.
					nIndex++;
					token += cSeparator.ToString();
					token += tokens[nIndex];
				}
			}
			// On return nIndex points to the first piece after the consumed token, so the caller
			// can loop until it reaches stCols.Length.
			nIndex++;
			return UnmaskIECString(token, bWithSeparator, cSeparator);
		}

		#endregion
		#endregion
	}
}
