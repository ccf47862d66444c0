using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ProjectData;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Zustaendig fuer die vordefinierten Deklarationsgeruest-Schluesselworter (obsolet).
	/// </summary>
	public abstract class KeywordsInputAssistantCategoryOld : IInputAssistantCategory2
	{
		#region Constructors/finalizers
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="language">Keyword language</param>
		protected KeywordsInputAssistantCategoryOld(IECLanguage language)
		{
			// Every category built from this base lists the keywords of exactly one language,
			// chosen by the subclass.
			_language = language;
			// The resource key is the concrete subclass name, so each subclass needs its own
			// string entry.
			m_stName			= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), this.GetType().Name);
		}
		#endregion
		
		#region IOldInputAssistantCategory implementation
		/// <summary>
		/// Get the content of this IA category.
		/// </summary>
		/// <param name="bStructuredView">true: return items that are displayed in a tree view</param>
		/// <param name="nProjectHandle">ProjectHandle of the object that wants to know the content of this IA category.</param>
		/// <param name="objectGuid">Object Guid of the object that wants to know the content of this IA category.</param>
		/// <returns>Returns all keywords of the current language.</returns>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// The structured-view flag, project handle and object guid are ignored, so the result
			// is the same for every editor object.
			LList<IInputAssistantItem>	lstKeywords	= Common.CollectKeywords(_language, null);
			// The list is copied into an array sized to its count; an empty list gives an empty
			// array, not null.
			IInputAssistantItem[]	iaiKeywords	= new IInputAssistantItem[lstKeywords.Count];
			lstKeywords.CopyTo(iaiKeywords);
			return iaiKeywords;
		}
		#endregion

		#region IInputAssistantCategory members
		/// <summary>
		/// Liefert den Namen dieser Kategorie.
		/// </summary>
		public string Name { get { return m_stName; } set { m_stName = value; } }
		/// <summary>
		/// Liefert FALSE.<br>
		/// Gibt es in dieser Kategorie Konfigurations-Items, die man auch in einem IEC-Ast verwenden soll (z.B. Konstanten), ist TRUE zurückzugeben.
		/// In diesem Fall sollte der Community informiert werden.<br>
		/// Im Einssatzbeispiel beruecksichtigt der IEC-Editor keine Ergebnisse aus Kategorien, die bCanUseInIEC == FALSE liefern.
		/// </summary>
		public bool GetFlag(CategoryFlags cfFlag) { return false; }
		/// <summary>
		/// Methode hat keine Auswirkungen.<br>
		/// Gibt es in dieser Kategorie Konfigurations-Items, die man auch in einem IEC-Ast verwenden soll (z.B. Konstanten), ist TRUE zurueckzugeben.
		/// In diesem Fall sollte der Community informiert werden.<br>
		/// </summary>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) { }
		/// <summary>
		/// Liefert FALSE.<br>
		/// Soll bIsFlat FALSE liefern, so muss eine IOldInputAssistantCategory_MTExt Implementierung verfuegbar sein.
		/// Anderenfalls erscheint eine Fehlermeldung, wenn der Benutzer versucht, die Hierarchienansicht in einem Dialog einzuschalten.
		/// </summary>
		public bool EnableStructuredView { get { return false; } }
		/// <summary>
		/// Liefert FALSE.<br>
		/// Ist Sorted == TRUE,  so uebernimmt der Aufrufer die Sortierung der eingelesenen Daten. Ansonsten sortiert er sie nicht.
		/// </summary>
		public bool Sorted { get { return false; } }
		/// <summary>
		/// Liefert FALSE.<br>
		/// Ist bEmpty == TRUE, wird die Kategorie fuer das mit dem objectGuid angegebene Objekt im statischen IA-Menue unterdrueckt.
		/// </summary>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid) { return false; }
		/// <summary>
		/// Liefert FALSE.<br>
		/// Ist bArgs == TRUE, so sollte die Community informiert werden.
		/// </summary>
		public bool EnableWithArguments { get { return false; } }
		#endregion

		#region Member variables
		/// <summary>
		/// Set once in the constructor and never changed afterwards.
		/// </summary>
		private IECLanguage	_language;
		private	string		m_stName;
		#endregion
	}
	/// <summary>
	/// In der Kategorie 'Declaration Keywords' sind vordefinierte Deklarationsgeruest-Schluesselworter enthalten (obsolet).
	/// </summary>
	[TypeGuid("{AA03A97F-E314-4559-BB4E-1F6D8D8B0179}")]
	public class DeclarationKeywordsInputAssistantCategoryOld : KeywordsInputAssistantCategoryOld
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public DeclarationKeywordsInputAssistantCategoryOld() : base(IECLanguage.DECLARATION) { }
	}
	/// <summary>
	/// In der Kategorie 'ST Keywords' sind vordefinierte ST-Schluesselworter enthalten (obsolet).
	/// </summary>
	[TypeGuid("{2B278431-351C-4ccd-8596-A0B48666AC86}")]
	public class STKeywordsInputAssistantCategory : KeywordsInputAssistantCategoryOld
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public STKeywordsInputAssistantCategory() : base(IECLanguage.ST) { }
	}
}
