/*
 * Supplies input-assistant items for the variables of the signature that declares the edited
 * object's name, filtered by the configured type classes. GetItems builds an assistant scope and
 * finds the precompile context of the object's application. It then reads the declaring
 * signature's variables and wraps each one in an InputAssistantItem, sorted by name. The resulting
 * array is cached in itemsStructured and returned on every later call until SetFilter changes the
 * filter. Flags are kept as a bit set in cfFlags, which the helper's category providers set before
 * use.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant
{
    public class LanrovelDutVariableInputAssistantCategory : IVariablesInputAssistantCategory2
    {
        public LanrovelDutVariableInputAssistantCategory()
        {
            this.Name = "DUT Variables";
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            // Once built, the cached array is returned whatever the arguments are, including an
            // empty array from an earlier build that found nothing.
            if (this.itemsStructured != null)
                return this.itemsStructured;

            // The scope is created from the first call's project handle and object and is reused
            // afterwards.
            if (assistantScope == null)
                assistantScope = new Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia.InputAssistantScope(nProjectHandle, objectGuid);

            Guid applGuid = Helper.GetApplicationGuid(nProjectHandle, objectGuid);

            // Look for PrecompileContext instance belonging to application
            VonElreVia.IAPreCompileContext apcc = null;

            // apcc stays null when no context belongs to the application. In that case nothing is
            // added, and the empty result is cached.
            foreach (VonElreVia.IAPreCompileContext context in assistantScope.RelevantPreCompileContexts.Values)
            {
                if (context.PCC.ApplicationGuid == applGuid)
                {
                    apcc = context;
                    break;
                }
            }

            SortedList<string, IInputAssistantItem> itemsStructured = new SortedList<string, IInputAssistantItem>();

            try
            {
                ILanguageModelUtilities2 lmu = APEnvironment.LanguageModelUtilities;
                IEvaluationContext vc = lmu.PreCompileUtils.CreateContext(applGuid, objectGuid);
                IObjectManager om = APEnvironment.ObjectMgr;
                IMetaObjectStub mos = om.GetMetaObjectStub(nProjectHandle, objectGuid);

                if (mos != null && apcc != null && vc != null)
                {
                    Guid guidSign = lmu.PreCompileUtils.GetDeclaringSignature(vc, mos.Name);
                    ISignature sign = apcc.PCC.GetSignature(guidSign);

                    if (sign != null)
                    {
                        foreach (IVariable vari in sign.All)
                        {
                            bool isUserDefined = false;

                            // User-defined types are added without the type-class check. Any other
                            // type must be allowed by typeClasses, and only those variables get
                            // isUserDefined set to true before they are wrapped.
                            if (!(vari.Type is IUserdefType))
                            {
                                if (!InputAssistantItem.IsAllowedType(assistantScope, apcc.PCC, vari.Type, this.typeClasses))
                                    continue;

                                isUserDefined = true;
                            }


                            InputAssistantItem item = new InputAssistantItem(assistantScope, apcc, vari, vari.OrgName, vari.OrgName, isUserDefined, sign, this.typeClasses, true);
                            // When two variables share an OrgName, the first one is kept.
                            if (false == itemsStructured.ContainsKey(vari.OrgName))
                            {
                                itemsStructured.Add(vari.OrgName, item);
                            }
                        }
                    }
                }
            }
            catch
            {

            }

            // Any exception in the block above is swallowed, so the items collected up to that
            // point are cached and returned.
            this.itemsStructured = itemsStructured.Values.ToArray();
            return this.itemsStructured;
        }

        public string Name { get; set; }

        public bool EnableStructuredView { get { return true; } }

        /// <summary> Returns true if there is nothing selectable in this category </summary>
        public bool IsEmpty(int nProjectHandle, System.Guid objectGuid)
        {
            return false;
        }

        /// <summary>
        /// Sets or clears only the given bits in cfFlags. For example, clearing cfOnlyDataSources
        /// leaves every other bit unchanged.
        /// </summary>
        public void SetFlag(CategoryFlags cfFlags, bool bSetTrue)
        {
            if (bSetTrue)
                this.cfFlags |= (uint)cfFlags;
            else
                this.cfFlags &= ~(uint)cfFlags;
        }

        /// <summary>
        /// True when any bit of cfFlag is set in cfFlags.
        /// </summary>
        public bool GetFlag(CategoryFlags cfFlag)
        {
            return ((this.cfFlags & (uint)cfFlag) != 0);
        }

        public bool Sorted { get { return true; } }

        public AcceptVariableEventHandler CallbackVariable { get; set; }

        public AcceptSignatureEventHandler CallbackSignature { get; set; }

        public TypeClass[] typeClasses { get; set; }

        private uint cfFlags;

        private IInputAssistantItem[] itemsStructured;

        private VonElreVia.InputAssistantScope assistantScope;

        private Filter? filter = null;
        /// <summary>
        /// The first call always differs from the initial null. Any changed filter discards the
        /// cache so the next GetItems rebuilds it; GetItems itself does not read the filter.
        /// </summary>
        public void SetFilter(Filter filter)
        {
            if (this.filter != filter)
            {
                this.filter = filter;

                // force reload of items
                this.itemsStructured = null;
            }
        }
    }
}
