using System;
using System.IO;
using System.Collections;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.TextList
{
	#region TextListFileType

	/// <summary>
	/// The file formats a textlist can be imported from.
	/// </summary>
	public enum TextListFileType
	{
		/// <summary>
		/// Explicit values keep the mapping stable if members are reordered or added.
		/// </summary>
		[ReleasedEnumMember]
		XML = 0,

		[ReleasedEnumMember]
		CSV = 1,

		[ReleasedEnumMember]
		TXT = 2,

		[ReleasedEnumMember]
		Other = 3,

		[ReleasedEnumMember]
		UnicodeTextFile = 4,

		// The alarm group editor's (018) name of the plain text format.
		Ascii = TXT,
	}

	#endregion

	#region ITextListObject

	
	/// <summary>
	/// The implementation of this interface contains a list of textkeys and the associated texts in different languages.
	/// </summary>
	[ReleasedInterface]
	public interface ITextListObject : PELTELOR.ElreVia.Core.Objects.IObject,  PELTELOR.ElreVia.Core.Objects.IGenericObject,  PELTELOR.ElreVia.Core.Objects.IArchivable,  ICloneable,  IComparable,  PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider
	{

		

		/// <summary>
		/// This method tests an TextID: Does the text of the given id in the default language agree with the given text.
		/// </summary>
		/// <param name="stText">The text which have to be tested</param>
		/// <param name="nPos">The colum of the textlist to test</param>
		/// <param name="nRow">( out ) If the method return true, the variable contains the row in which has been found the textkey of the given text, else is not used.</param>
		/// <returns>Is the text is True to the correct text of this row</returns>
		bool ContainsText(string stText, int nPos, out int nRow);


		/// <summary>
		/// This method get the text of the TextID in the language 'stLanguage'.
		/// </summary>
		/// <param name="stID">the textkey/citkey</param>
		/// <param name="stLanguage">The language of the requested text</param>
		/// <returns>(string) the text in the requested language</returns>
		string GetTextFromID(string stID, string stLanguage);


		/// <summary>
		/// This method get the default-text of the TextID in the language 'stLanguage'.
		/// </summary>
		/// <param name="stID">the textkey/citkey</param>
		/// <param name="stLanguage">The language of the requested text</param>
		/// <returns>(string) the text in the requested language</returns>
		string GetTextFromDefault(string stID, string stLanguage);


		/// <summary>
		/// returns the count of the rows in the current textlist
		/// </summary>
		int Count {get;}


		/// <summary>
		/// Whith this method you can get a row of the TextList.
		/// </summary>
		/// <param name="nRow">The number of the requested row( first row number is 0 )</param>
		/// <returns>(TextListRow) a Textlistrow - The instance of the TextListRow class contains the textID and the respective text in any languages</returns>
		ITextListRow GetTextListRowAt(int nRow);


		/// <summary>
		/// Produces a unique id.
		/// </summary>
		/// <returns>A unique Texlist-ID</returns>
		string GetUniqueIDString();


		/// <summary>
		/// Adds an empty row to the textlist
		/// </summary>
		void AddEmptyRow();


		/// <summary>
		/// Remove a row from the textlist
		/// </summary>
		/// <param name="nRow">The row should be removed</param>
		void RemoveRow(int nRow);


		/// <summary>
		/// This method returns the languages of the textlist.
		/// </summary>
		System.Collections.ArrayList Languages {get;}


		/// <summary>
		/// Add a language to the textlist.
		/// </summary>
		/// <param name="stLanguage">Name of the language which is to be added</param>
		void AddLanguage(string stLanguage);


		/// <summary>
		/// Remove a language from the textlist.
		/// </summary>
		/// <param name="stLanguage">Name of the language which shall be removed</param>
		void RemoveLanguage(string stLanguage);


		/// <summary>
		/// Dump the textlist to a textwriter.
		/// </summary>
		/// <param name="writer">An instance of the type TextWriter</param>
		void Dump(TextWriter writer);


		/// <summary>
		/// Dump the textlist to an XML-Writer.
		/// </summary>
		/// <param name="writer">An instance of the type XMLWriter</param>
		void Dump(XmlWriter writer);


		/// <summary>
		/// Import a textlist from a string
		/// </summary>
		/// <param name="stText">the string, of which the textlist is build </param>
		/// <param name="fileType">importfiletype</param>
		void Import(string stText, TextListFileType fileType);

	}

	#endregion

	#region ITextListObject2

	
	/// <summary>
	/// The implementation of this interface contains a list of textkeys and the associated texts in different languages.
	/// </summary>
	[ReleasedInterface]
	public interface ITextListObject2 : ITextListObject
	{

		/// <summary>
		/// This method inserts a row to the current textlist in the line nRow.
		/// </summary>
		/// <param name="row">The row to be added</param>
		/// <param name="nRow">The line the new row is added</param>
		void InsertRow(ITextListRow row, int nRow);


		/// <summary>
		/// This method inserts a language to the current textlist the column nColumn including all rows
		/// </summary>
		/// <param name="stLanguage">The language added</param>
		/// <param name="nColumn">The column the language is added</param>
		void InsertLanguage(string stLanguage, int nColumn);

	}

	#endregion


	#region ITextListObject3

	/// <summary>
	/// The implementation of this interface contains a list of textkeys and the associated texts in different languages.
	/// </summary>
	[ReleasedInterface]
	public interface ITextListObject3 : ITextListObject2
	{

		/// <summary>
		/// This method adds a text to the current textlist with the specific textkey. If there is already a row with the text but another textkey, then this textkey is used.
		/// </summary>
		/// <param name="stText">The text to be added</param>
		/// <param name="stTextID">The key to be used for the text</param>
		/// <param name="bAdded">returns true when the text is not already in this table</param>
		/// <returns>If a new key is generated, this key is returned. Otherwise an empty string is returned.</returns>
		string AddText(string stText, string stTextID, out bool bAdded);
	}
	
	#endregion

	#region ITextListObject4

	/// <summary>
	/// The implementation of this interface contains a list of textkeys and the associated texts in different languages.
	/// </summary>
	[ReleasedInterface]
	public interface ITextListObject4 : ITextListObject3
	{
		/// <summary>
		/// Dump the textlist to a textwriter.
		/// </summary>
		/// <param name="writer">An instance of the type TextWriter</param>
		/// <param name="cSeparator">the character to use to separate the columns</param>
		void Dump(TextWriter writer, char cSeparator);

	}
	
	#endregion

	#region ITextListObject5

	/// <summary>
	/// The implementation of this interface contains a list of textkeys and the associated texts in different languages.
	/// </summary>
	[ReleasedInterface]
	public interface ITextListObject5 : ITextListObject4
	{
		/// <summary>
		/// Produces a unique id.
		/// </summary>
		/// <returns>A unique Texlist-ID based on the given id proposal</returns>
		string GetUniqueIDString(string stIdProposal);
	}
	
	#endregion

	#region ITextListObject6

	/// <summary>
	/// The implementation of this interface contains a list of textkeys and the associated texts in different languages.
	/// </summary>
	[ReleasedInterface]
	public interface ITextListObject6 : ITextListObject5
	{
		/// <summary>
		/// This method renames a language in this textlist.
		/// </summary>
		/// <param name="stOldLanguage">The old language to be renamed</param>
		/// <param name="stNewLanguage">The new Language</param>
		void RenameLanguage(string stOldLanguage, string stNewLanguage);
	}
	
	#endregion

	#region IGlobalTextListObject

	
	/// <summary>
	/// With this interface a textlistobject can be defined as a global textlist, which can be in several languages.
	/// </summary>
	[ReleasedInterface]
	public interface IGlobalTextListObject : PELTELOR.ElreVia.Core.Objects.IObject,  PELTELOR.ElreVia.Core.Objects.IGenericObject,  PELTELOR.ElreVia.Core.Objects.IArchivable,  ICloneable,  IComparable
	{

		

		/// <summary>
		/// This method adds a text to the current textlist. If there is already a row with the text but another textkey, then this textkey is used. If a text is not already in the list, than a new one is generated.
		/// </summary>
		/// <param name="stText">The text to be added</param>
		/// <returns>If a new key is generated, this key is returned. Otherwise an empty string is returned.</returns>
		string AddText(string stText);

	}

	#endregion

	#region IGlobalTextListObject2

	
	/// <summary>
	/// With this interface a textlistobject can be defined as a global textlist, which can be in several languages.
	/// </summary>
	[ReleasedInterface]
	public interface IGlobalTextListObject2 : IGlobalTextListObject
	{

		/// <summary>
		/// This method adds a text to the current textlist. If there is already a row with the text but another textkey, then this textkey is used. If a text is not already in the list, than a new one is generated.
		/// </summary>
		/// <param name="stText">The text to be added</param>
		/// <param name="stIdProposal">The proposed id for the new textlist-row</param>
		/// <returns>If a new key is generated, this key is returned. Otherwise an empty string is returned.</returns>
		string AddText(string stText, string stIdProposal);
	}

	#endregion

	#region ITextListRow

	
	/// <summary>
	/// A textlist row contains the textID and the respective text in any languages
	/// </summary>
	[ReleasedInterface]
	public interface ITextListRow
	{

		/// <summary>
		/// The ID column in any textlist-row
		/// </summary>
		string ID {get; set;}
		
		
		/// <summary>
		/// The Default column in any textlist-row
		/// </summary>
		string Default {get; set;}


		/// <summary>
		/// return the number of language texts inclusive default text 
		/// </summary>
		int Count { get; }

		
		/// <summary>
		/// The list of the languagedependent texts stored in the textrow. 
		/// </summary>
		System.Collections.ArrayList LanguageTexts {get; set;}

	}

	#endregion

	#region ITextListRow2

	
	/// <summary>
	/// like \ref ITextListRow but with the possibility to set the TextListObject.
	/// </summary>
	[ReleasedInterface]
	public interface ITextListRow2: ITextListRow
	{
		/// <summary>
		/// The textlist owning this row
		/// </summary>
		ITextListObject2 OwningTextList {set;}
	}

	#endregion

	#region IGlobalTextListSearcher

	/// <summary>
	/// Finds which text list already holds a text; Initialize must be called before searching.
	/// </summary>
	[ReleasedInterface]
	public interface IGlobalTextListSearcher
	{
		/// <summary>
		/// bApplicationGuid marks the guid as an application rather than a plain object.
		/// </summary>
		void Initialize (int iSearchingProject, Guid gdSearchingObject, bool bApplicationGuid);

		/// <summary>
		/// Search if the text already used in a textlistobject
		/// </summary>
		/// <param name="stText">searching text</param>
		/// <param name="bExists">gets true if the text already exists in a textlistobject</param>
		/// <param name="stId">gets the textId of an existing text in a textlistobject</param>
		/// <returns>the found textlistobject or null</returns>
		IMetaObjectStub SearchForTextList(string stText, out bool bExists, out string stId);
	}
	#endregion

	#region IGlobalTextListSearcher2

	/// <summary>
	/// Adds creation of a global list for searchers that may find none.
	/// </summary>
	[ReleasedInterface]
	public interface IGlobalTextListSearcher2: IGlobalTextListSearcher
	{
		void CreateGlobalTextlist();
	}
	#endregion
}
