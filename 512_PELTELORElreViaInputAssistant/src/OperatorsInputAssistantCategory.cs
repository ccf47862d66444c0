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
	/// Zustaendig fuer die vordefinierten Operatoren.
	/// </summary>
	public abstract class OperatorsInputAssistantCategory : IInputAssistantCategory2
	{
		#region Constructors/finalizers
		/// <summary>
		/// Ctor
		/// </summary>
		protected OperatorsInputAssistantCategory(IECLanguage language)
		{
			// The resource key is the concrete subclass name, so each IL, ST or FBD subclass needs
			// its own string entry.
			_langauge = language;
			m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), this.GetType().Name);
		}
		#endregion

		#region IInputAssistantCategory implementation
		/// <summary>
		/// Get the content of this IA category.
		/// </summary>
		/// <param name="bStructuredView">true: return items that are displayed in a tree view</param>
		/// <param name="nProjectHandle">ProjectHandle of the object that wants to know the content of this IA category.</param>
		/// <param name="objectGuid">Object Guid of the object that wants to know the content of this IA category.</param>
		/// <returns>Returns all operators of the current language.</returns>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// The result depends only on the language; bStructuredView, the project handle and the
			// object guid are not used.
			LList<IInputAssistantItem>	lstOperators	= Common.CollectOperators(_langauge, null, false);
			// The array is sized to the collected count, so an empty collection gives an empty
			// array.
			IInputAssistantItem[]		iaiOperators	= new IInputAssistantItem[lstOperators.Count];
			lstOperators.CopyTo(iaiOperators);
			return iaiOperators;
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
		private IECLanguage _langauge;
		private	string						m_stName;
		#endregion
	}
	#region
	/// <summary>
	/// Die Kategorie 'IL Operators' beinhaltet die vordefinierten IL-Operatoren.
	/// </summary>
	[TypeGuid("{39DB243F-F74F-4001-99E7-AA810A3AB600}")]
	public class ILOperatorsInputAssistantCategory : OperatorsInputAssistantCategory
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ILOperatorsInputAssistantCategory() : base(IECLanguage.IL) { }
	}
	/// <summary>
	/// Die Kategorie 'ST Operators' beinhaltet die vordefinierten ST-Operatoren.
	/// </summary>
	[TypeGuid("{6555E5C8-A066-4fd9-9047-DAFBEDF66445}")]
	public class STOperatorsInputAssistantCategory : OperatorsInputAssistantCategory
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public STOperatorsInputAssistantCategory() : base(IECLanguage.ST) { }
	}
	/// <summary>
	/// Die Kategorie 'FBD Operators' beinhaltet die vordefinierten FBD/SFC/CFC-Operatoren.
	/// </summary>
	[TypeGuid("{7F6360A9-FDF3-40d3-91CE-ED239160A30F}")]
	public class FBDOperatorsInputAssistantCategory : OperatorsInputAssistantCategory
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public FBDOperatorsInputAssistantCategory() : base(IECLanguage.FBD) { }
	}
	#endregion
}
