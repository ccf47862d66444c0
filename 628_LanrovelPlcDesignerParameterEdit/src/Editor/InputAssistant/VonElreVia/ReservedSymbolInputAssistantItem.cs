/*
 * Input-assistant entry for a fixed reserved symbol, where the symbol string is both the name and
 * the qualified name, and the type text and flag mask come from the constructor. It has no
 * children, namespace, origin, address or pre-compile context, and all instances share one keyword
 * icon. AddIntelliSenseItems adds it only at the root access path and only if no entry of that
 * name is already present.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;


namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Es ist der Eintrag einen reserviertes Symbol, der in der Input-Assistent 
    /// angezeigt wird.
    /// </summary>
    internal class ReservedSymbolInputAssistantItem : IInputAssistantItem5
    {
        private String _stType;
        private String _stSymbol;
        private ItemFlags _ifItemType;

		#region IInputAssistantItem Members
		/// <inheritdoc/>
		public bool Selectable
		{
			get { return true; }
			// Selectable is always true, and assignments are ignored.
			set { }
		}

		/// <inheritdoc/>
		public string Comment
		{
			get { return String.Empty; }
		}

        /// <inheritdoc/>
        public string HtmlDocumentation
        {
            get { return null; }
        }

		/// <inheritdoc/>
		public String Name
		{
            get { return _stSymbol; }
		}

		/// <inheritdoc/>
		public String QualifiedName
		{
            get { return _stSymbol; }
		}

		/// <inheritdoc/>
		public String Type
		{
            get
            {
                // A null type given to the constructor is reported as an empty string.
                if (_stType != null)
                    return _stType;
                else
                    return String.Empty;
            }
		}

        /// <summary>
        /// Loaded once when the type is first used and shared by every instance.
        /// </summary>
        private static Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(ReservedSymbolInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.KeywordSmall.ico");
		/// <inheritdoc/>
		public Icon Icon
		{
            get { return s_icon; }
        }

		/// <inheritdoc/>
		public String Namespace
		{
			get { return String.Empty; }
		}

		/// <inheritdoc/>
		public String Origin
		{
            get { return String.Empty; }
		}

		/// <inheritdoc/>
		public String GVLPrefix
		{
			get { return null; }
        }

        public IDirectVariable Address
        {
            get { return null; }
        }

        public IPreCompileContext PreCompileContext
        {
            get { return null; }
        }

        /// <inheritdoc/>
        public IInputAssistantItem[] GetItems()
        {
            return new IInputAssistantItem[0];
        }

        /// <inheritdoc/>
        public void AddIntelliSenseItems(String stAccessPath, Dictionary<String, IInputAssistantItem> items)
        {
            if (stAccessPath == null)
                return;
            if (stAccessPath != String.Empty && stAccessPath != ".")
                return;
        	
            // An existing entry with the same name wins, and this one is then not added.
            if (!items.ContainsKey(Name))
            {
                items[Name] = this;
            }
        }
        #endregion

        #region IInputAssistantItem3 Members
        /// <inheritdoc/>
        public bool GetFlag(ItemFlags itemFlag)
        {
            // True if any bit of the requested flag is among the stored flags. For example, a
            // combined mask matches when just one of its bits is stored here.
            if ((this._ifItemType & itemFlag) != ItemFlags.NONE)
                return true;
            return false;
        }
        #endregion

        public ReservedSymbolInputAssistantItem(string stSymbol, string stType, ItemFlags itemFlag)
        {
            // The symbol is required because Name, QualifiedName and ToString all return it, while
            // a null type is allowed.
            if (stSymbol == null)
                throw new ArgumentNullException("stSymbol");

            _stSymbol = stSymbol;
            _stType = stType;
            _ifItemType = itemFlag;
        }


        /// <inheritdoc/>
		public override string ToString()
		{
            return this.Name; // Wird bei der Eintragsanzeige verwendet
		}
    }
}
