using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.InputAssistant;

using PELTELOR.ElreVia.Controls;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
	/// <summary>
	/// Repräsentiert eine Element in der Input-Assistent. SignatureCollector leitet von
	/// PreCompileContextWalker ab und sammelt die gefundenen Einträge.
	///</summary>
    internal abstract class SignatureCollector : PreCompileContextWalker
	{
        #region Fields
        /// <summary>
        /// die Liste für die Einträge in der Input-Assistant unsortiert
        /// </summary>
        public LList<IInputAssistantItem> _resultListUnsorted = new LList<IInputAssistantItem>();

        /// <summary>
        /// Ob die Input-Assistant der Einträge sortiert werden sollen
        /// </summary>
        private bool _bSort;

        #endregion

        #region Constructor
        protected SignatureCollector(ISelector selector, InputAssistantScope iasScope, bool bSort) : base(selector, iasScope)
        {
            _bSort = bSort;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// übergibt die Elementen der Input-Assistant
        /// </summary>
		public IInputAssistantItem[] GetResult()
		{
            // Alphabetisch sortieren
            if (_bSort)
            {
                // The sort is ordinal-by-culture CompareTo on Name, so an entry with a null Name
                // would throw. The sort runs at most once, because _bSort is cleared afterwards.
                _resultListUnsorted.Sort(delegate(IInputAssistantItem left, IInputAssistantItem right)
                {
                    return left.Name.CompareTo(right.Name);
                });
                // Later calls return the list in its current order. Items added after the first
                // call are appended unsorted.
                _bSort = false;
            }

            // The caller gets a copy, so changing the returned array leaves the collected list as
            // it is.
            IInputAssistantItem[] result = new IInputAssistantItem[_resultListUnsorted.Count];
            _resultListUnsorted.CopyTo(result, 0);
			return result;
		}
        #endregion

        #region Protected Methods

        /// <summary>
        /// überprüft, ob der <paramref name="signature"/> dieses <paramref name="signParent"/>
        /// anzeigt werden soll.
        /// </summary>
        /// <param name="pcc">Der aktuelle <see cref="IPreCompileContext"/></param>
        /// <param name="signature">Der zu überprüfende Symbol</param>
        /// <param name="signParent">Der des <paramref name="signature"/> enthält Symbol</param>
        /// <returns></returns>
        protected bool CheckSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent)
        {
            // With no signature callback, every signature is shown.
            if (Selector.signatureCallback == null)
                return true;

            return Selector.signatureCallback(pcc, signature, signParent);
        }

        /// <summary>
        /// überprüft, ob die <paramref name="variable"/> von dieses <paramref name="signature"/>
        /// anzeigt werden soll.
        /// </summary>
        /// <param name="pcc">Der aktuelle <see cref="IPreCompileContext"/></param>
        /// <param name="signature"></param>
        /// <param name="variable">Der zu überprüfende Variable</param>
        /// <param name="signTopLevel">Der Top-Level-Symbol zu der <paramref name="variable"/>
        /// gehört</param>
        /// <returns>
        /// <see langword="false"/> falls kein Variablen-Callback gesetzt ist,
        /// sonst das Ergebnis des Callbacks
        /// </returns>
        protected bool CheckVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
        {
            // With no variable callback, every variable is hidden. The assert marks this as
            // unexpected in debug builds.
            if (Selector.variableCallback == null)
            {
                Debug.Assert(false);
                return false;
            }

            return Selector.variableCallback(pcc, signature, variable, signTopLevel);
        }

        /// <summary>
        /// Trägt den gefundenen <see cref="IInputAssistantItem"/> in der unsortierten Liste ein
        /// </summary>
        /// <param name="item"></param>
        /// <returns><see langword="true"/> falls erfolgreich -> Walker weiter
        /// <see langword="false"/> falls Fehler -> Walker kann abgebrochen werden
        /// </returns>
		protected bool AddResult(IInputAssistantItem item)
		{
			// A false result lets the walker stop early instead of passing the exception out
			// through the core and editor to their caller.
			try
			{
				_resultListUnsorted.Add(item);
			}
			catch (Exception )	// außerh. Core->Editor->Aufrufer fangen
			{
				return false;
			}
			return true;
		}
		#endregion

		#region Static Help Methods
        /// <summary>
        /// überprüft, ob der  <paramref name="pouType"/> von den folgenden ist:
        /// <ul>
        /// <li><seealso cref="Operator.SUBPROGRAM"/> (Programm)</li>
        /// <li><seealso cref="Operator.PROPERTY"/> (Eigenschaft)</li>
        /// <li><seealso cref="Operator.FB_ACTION"/> (Funktionsblockaktion)</li>
        /// <li><seealso cref="Operator.FB_METHOD"/> (Funktionsblockmethode)</li>
        /// </ul>
        /// </summary>
        /// <param name="pouType"></param>
        /// <returns></returns>
		protected static bool HasThisPointer(Operator pouType)
		{
			// These POU kinds run in an instance context, unlike FUNCTION or FUNCTION_BLOCK
			// itself.
			return (pouType == Operator.SUBPROGRAM || pouType == Operator.PROPERTY ||
				pouType == Operator.FB_ACTION || pouType == Operator.FB_METHOD);
		}

		/// <inheritdoc/>
		public override bool HasItems()
		{
			return _resultListUnsorted.Count > 0;
        }
        #endregion

        #region Methods

        internal SignatureInputAssistantItem CreateGeneratedItem(ISignature signature, bool bSelectable, string stQualifiedName, string stName, out IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider)
        {
            generatedCodeInputAssistantItemProvider = null;
            SignatureInputAssistantItem signatureItemTmp = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, signature, null, stName, stQualifiedName, bSelectable);
            bool bError = false;
            try
            {
                // The attribute holds a GUID without braces, so braces are added before parsing. A
                // malformed value throws and falls to the catch below.
                string guid = signature.GetAttributeValue("generated_intellisense_item");
                if (!string.IsNullOrEmpty(guid))
                {
                    Guid guidProvider = new Guid("{" + guid + "}");
                    generatedCodeInputAssistantItemProvider = APEnvironment.TryCreateGeneratedCodeInputAssistantItemProvider(guidProvider);
                    var giap2 = generatedCodeInputAssistantItemProvider as IGeneratedCodeInputAssistantItemProvider2;
                    // A provider that cannot be created leaves the plain signature item. giap2's
                    // documentation is applied after the HTML documentation, so it replaces it.
                    if (generatedCodeInputAssistantItemProvider != null)
                    {
                        //provide signatureItem for icon
                        signatureItemTmp.SetIcon(generatedCodeInputAssistantItemProvider.SmallIcon);
                        signatureItemTmp.SetDocumentation(generatedCodeInputAssistantItemProvider.GetHtmlDocumentation(signature.OrgName));
                        signatureItemTmp.Origin = generatedCodeInputAssistantItemProvider.Provider;
                    }
                    if (giap2 != null)
                    {
                        signatureItemTmp.SetDocumentation(giap2.GetDocumentation(signature.OrgName));
                    }
                }
            }
            catch
            {
                // Any failure here still yields a usable item, marked with the unknown-item icon.
                // The out provider may already be set at that point.
                bError = true;
            }
            if (bError)
            {
                signatureItemTmp.SetIcon(APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.UnknownItemSmall.ico"));
            }
            return signatureItemTmp;
        }
        #endregion
    }
}
