using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Flat input assistant entry for one symbol: Name and QualifiedName are both the symbol, and
	/// it has no sub-items, no type and an empty comment.
	/// </summary>
	internal class SimpleInputAssistantItem : IInputAssistantItem2
	{
		private string _stSymbol;
		private Icon _icon;

		public SimpleInputAssistantItem(string stSymbol, Icon icon)
		{
			// The symbol becomes the name and the dictionary key in AddIntelliSenseItems, so null
			// is rejected here.
			if (stSymbol == null)
			{
				throw new ArgumentNullException("stSymbol");
			}

			_stSymbol = stSymbol;
			_icon = icon;
		}

		public bool Selectable
		{
			get
			{
				bool bSelectable = true;
				return bSelectable;
			}

			// The setter ignores the value, so the item always stays selectable.
			set
			{
			}
		}

		public string HtmlDocumentation
		{
			get
			{
				string docString = null;
				return docString;
			}
		}

		public IInputAssistantItem[] GetItems()
		{
			IInputAssistantItem[] iaitemSubItems = new IInputAssistantItem[0];
			return iaitemSubItems;
		}

		public string Name
		{
			get
			{
				string stName = _stSymbol;
				return stName;
			}
		}

		public string QualifiedName
		{
			get
			{
				string stQualifiedName = _stSymbol;
				return stQualifiedName;
			}
		}

		public string Type
		{
			get
			{
				string stType = null;
				return stType;
			}
		}

		public Icon Icon
		{
			get
			{
				Icon icoReturn = _icon;
				return icoReturn;
			}
		}

		public string Comment
		{
			get
			{
				string stComment = string.Empty;
				return stComment;
			}
		}

		/// <summary>
		/// Adds this item only at the first level, when the access path is empty or ".". A null
		/// path adds nothing, and an existing entry with the same name is kept rather than
		/// replaced.
		/// </summary>
		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null)
			{
				return;
			}

			// First-level symbol
			if (stAccessPath == string.Empty || stAccessPath == ".")
			{
				if (!items.ContainsKey(Name))
				{
					items[Name] = this;
				}
			}
		}
	}

	#region conversion operators
	/// <summary>
	/// Input assistant category for the words of the  conversion operators.
	/// </summary>
	public class InputAssistantCategorySafetyConversionOperators : IConversionOperatorsInputAssistantCategory
	{
		/// <summary>
		/// Category name.
		/// </summary>
		private string m_stName = Strings.InputAssistantCategory_ConversionOperators_Name;

		/// <summary>
		/// Initializes a new instance of the <see cref="InputAssistantCategorySafetyConversionOperators"/> class.
		/// </summary>
		public InputAssistantCategorySafetyConversionOperators()
		{
		}

		/// <summary>
		/// Returns false, because always all items are provided.
		/// </summary>
		/// <param name="nProjectHandle">Project handle.</param>
		/// <param name="objectGuid">Reference to a device object.</param>
		/// <returns>Always returns false.</returns>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			bool bIsEmpty = false;
			return bIsEmpty;
		}

		/// <summary>
		/// Returns all conversion operators as input associates.
		/// </summary>
		/// <param name="bStructuredView">Not used.</param>
		/// <param name="nProjectHandle">Project handle.</param>
		/// <param name="objectGuid">Reference to a device object.</param>
		/// <returns>Array of all conversion operators.</returns>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// The object behind the guid must be a safety user code object; any other object
			// yields an empty list instead of an exception.
			ISafetyUserCodeObject coSafetyPouConfig = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as ISafetyUserCodeObject;

			if (coSafetyPouConfig == null)
			{
				return new IInputAssistantItem[0];
			}

			// Only the conversions the safety configuration allows are offered. A null list gives
			// an empty array, and each entry gets the conversion operator icon.
			string[] stAllowedConversions = coSafetyPouConfig.AllowedConversions;
			List<IInputAssistantItem> listItems = new List<IInputAssistantItem>();

			if (stAllowedConversions != null)
			{
				foreach (string stConversion in stAllowedConversions)
				{
					listItems.Add(new SimpleInputAssistantItem(stConversion, Resources.ConversionOperatorSmall));
				}
			}

			// The interface returns an array, so the list is copied out with the same count.
			IInputAssistantItem[] insitems = new IInputAssistantItem[listItems.Count];
			listItems.CopyTo(insitems);

			return insitems;
		}

		/// <summary>
		/// Returns/sets the name of the based category for the current editor.
		/// </summary>
		public string Name
		{
			get
			{
				string stName = m_stName;
				return stName;
			}
			set
			{
				m_stName = value;
			}
		}

		/// <summary>
		/// Gets the flag value. At the moment, all flags are always false.
		/// </summary>
		/// <param name="cfFlag">Flag identifier.</param>
		/// <returns>Always returns false.</returns>
		public bool GetFlag(CategoryFlags cfFlag)
		{
			bool bReturn = false;
			return bReturn;
		}

		/// <summary>
		/// Sets the flag value.
		/// </summary>
		/// <param name="cfFlag">Flag identifier.</param>
		/// <param name="bSetTrue">Not used</param>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
		{
			// At the moment, flags are not used.
		}

		/// <summary>
		/// Always returns false, because the structured view is not supported.
		/// </summary>
		public bool EnableStructuredView
		{
			get
			{
				bool bStructuredView = false;
				return bStructuredView;
			}
		}

		/// <summary>
		/// Always returns false, because sorting is not supported at the moment.
		/// </summary>
		public bool Sorted
		{
			get
			{
				bool bSorted = false;
				return bSorted;
			}
		}

		/// <summary>
		/// Callback has to be sent, when a conversion operator is accepted.
		/// </summary>
		[SuppressMessage("AP.Naming", "DelegateName")]
		private AcceptConversionOperatorEventHandler _callback = null;
		public AcceptConversionOperatorEventHandler CallbackConversionOperator
		{
			get
			{
				AcceptConversionOperatorEventHandler callback = _callback;
				return callback;
			}

			set
			{
				_callback = value;
			}
		}
	}
	#endregion

	#region operators
	/// <summary>
	/// Input assistant category for the words of the operators.
	/// </summary>
	public class InputAssistantCategorySafetyOperators : IFBDImplementationKeywordsInputAssistantCategory
	{
		/// <summary>
		/// Category name.
		/// </summary>
		private string m_stName = Strings.InputAssistantCategory_Keywords_Name;

		/// <summary>
		/// Initializes a new instance of the <see cref="InputAssistantCategorySafetyOperators"/> class.
		/// </summary>
		public InputAssistantCategorySafetyOperators()
		{
		}

		/// <summary>
		/// Returns false, because always all items are provided.
		/// </summary>
		/// <param name="nProjectHandle">Project handle.</param>
		/// <param name="objectGuid">Reference to a device object.</param>
		/// <returns>Always returns false.</returns>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			bool bIsEmpty = false;
			return bIsEmpty;
		}

		/// <summary>
		/// Returns all Operators as input assciates.
		/// </summary>
		/// <param name="bStructuredView">Not used.</param>
		/// <param name="nProjectHandle">Project handle.</param>
		/// <param name="objectGuid">Reference to a device object.</param>
		/// <returns>Array of all operators.</returns>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			ISafetyUserCodeObject coSafetyPouConfig = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as ISafetyUserCodeObject;

			if (coSafetyPouConfig == null)
			{
				return new IInputAssistantItem[0];
			}

			// Same filtering as for conversions, but based on the allowed operators, and each
			// entry gets the keyword icon.
			string[] stAllowedOperators = coSafetyPouConfig.AllowedOperators;
			List<IInputAssistantItem> listItems = new List<IInputAssistantItem>();

			if (stAllowedOperators != null)
			{
				foreach (string stOperator in stAllowedOperators)
				{
					listItems.Add(new SimpleInputAssistantItem(stOperator, Resources.KeywordsSmall));
				}
			}

			IInputAssistantItem[] insitems = new IInputAssistantItem[listItems.Count];
			listItems.CopyTo(insitems);

			return insitems;
		}

		/// <summary>
		/// Returns/sets the name of the based category for the current editor.
		/// </summary>
		public string Name
		{
			get
			{
				string stName = m_stName;
				return stName;
			}
			set
			{
				m_stName = value;
			}
		}

		/// <summary>
		/// Gets the flag value. At the moment, all flags are always false.
		/// </summary>
		/// <param name="cfFlag">Flag identifier.</param>
		/// <returns>Always returns false.</returns>
		public bool GetFlag(CategoryFlags cfFlag)
		{
			bool bReturn = false;
			return bReturn;
		}

		/// <summary>
		/// Sets the flag value. At the moment, all flags are always false.
		/// </summary>
		/// <param name="cfFlag">Flag identifier.</param>
		/// <param name="bSetTrue">Not used</param>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
		{
			// At the moment, flags are not used.
		}

		/// <summary>
		/// Always returns false, because the structured view is not supported.
		/// </summary>
		public bool EnableStructuredView
		{
			get
			{
				bool bStructuredView = false;
				return bStructuredView;
			}
		}

		/// <summary>
		/// Always returns false, because sorting is not supported at the moment.
		/// </summary>
		public bool Sorted
		{
			get
			{
				bool bSorted = false;
				return bSorted;
			}
		}

		/// <summary>
		/// Callback has to be sent, when a word is accepted.
		/// </summary>
		[SuppressMessage("AP.Naming", "DelegateName")]
		private AcceptOperatorEventHandler _callback = null;
		public AcceptOperatorEventHandler CallbackOperator
		{
			get
			{
				AcceptOperatorEventHandler callback = _callback;
				return callback;
			}

			set
			{
				_callback = value;
			}
		}
	}

	#endregion

}
