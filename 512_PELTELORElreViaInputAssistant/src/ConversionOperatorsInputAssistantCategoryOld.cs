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
	/// In der Kategorie 'Conversion-Operators' sind die vordefinierten Konversionsoperatoren enthalten (Obsolet).
	/// </summary>
	[TypeGuid("{33985300-3002-4fee-BE84-C493919E3BAC}")]
	public class ConversionOperatorsInputAssistantCategoryOld : IInputAssistantCategory2
	{
		#region IInputAssistantCategory implementation
		/// <summary>
		/// Get the content of this IA category.
		/// </summary>
		/// <param name="bStructuredView">true: return items that are displayed in a tree view</param>
		/// <param name="nProjectHandle">ProjectHandle of the object that wants to know the content of this IA category.</param>
		/// <param name="objectGuid">Object Guid of the object that wants to know the content of this IA category.</param>
		/// <returns>Returns all conversion operators.</returns>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// The result is independent of the arguments, so the same list is returned for every
			// object and view mode.
			LList<IInputAssistantItem>	lstOperators	= Common.CollectConversionOperators(null);
			// The array is sized to the list count; an empty list gives an empty array.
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
		/// A fixed resource key is used here instead of the class name, so it stays correct even if
		/// the class is renamed.
		/// </summary>
		private	string						m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ConversionOperatorsInputAssistantCategory");
		#endregion
	}
}
