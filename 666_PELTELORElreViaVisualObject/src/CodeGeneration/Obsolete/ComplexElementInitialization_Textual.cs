using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    internal class ComplexElementInitialization_Textual : ComplexElementInitialization_Base
    {
        #region IComplexElementInitialization methods

        public string[] ErrorMessages
        {
            get
            {
                // Each error's Value is used as the position and its Key as the message. For
                // example, ("Bad type", 42) becomes "{p 42}{error 'Bad type' show_compile}".
                return Fun.ToArr(Fun.Map(new Fun1<KeyValuePair<string, long>, string>((KeyValuePair<string, long> error) =>
                {
                    return string.Format("{{p {0}}}{{error '{1}' show_compile}}", error.Value, error.Key);
                }), _errors));
            }
        }

        public void GetLanguageModel(XmlWriter writer, IVisualObject vo)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            // Fills _errors before generation, so ErrorMessages afterwards reflects every
            // registered provider entry.
            CheckFilled();
            foreach (KeyValuePair<Guid, VisuElementProviders> provider in _elemGuid2Providers)
            {
                VisuElementProviders provs = provider.Value;
                // The counter restarts at 0 for each element, so the GUIDs from GetLMGuids are
                // distinguished by the entry's index within its element.
                int iWhichComplexElementProviderWithinVisuElement = 0; //for pou GUID generation purposes
                foreach (ProviderEntry entry in provs.GetAllProviderEntries())
                {
                    // vo must be a VisualObject. The cast throws for other IVisualObject
                    // implementations.
                    FillLanguageModelXml(writer, (VisualObject)vo, entry, iWhichComplexElementProviderWithinVisuElement);
                    ++iWhichComplexElementProviderWithinVisuElement;
                }
            }
        }

        #endregion

        #region private methods

        private void FillLanguageModelXml(XmlWriter writer, VisualObject vo, ProviderEntry entry, int iWhichComplexElementProviderWithinVisuElement)
        {
            Debug.Assert(writer != null);
            Debug.Assert(entry != null);
            Debug.Assert(vo != null);
            IComplexElementInitializationProvider provider = entry.Provider;
            string stFb = entry.FbName;
            Debug.Assert(provider != null, "provider != null");
            Debug.Assert(stFb != null, "stFb != null");

            // Prepares the provider for the entry with the visualization's meta object before any
            // generator method is called.
            entry.AssureInitialized(vo.MetaObject, true);

            VisualSourcePosition position = VisualSourcePosition.GetCompilePositionForElement(entry.ElementIndexOrID);
            position.AnyGeneratedMethod = true;
            string expressions = string.Empty;

            String stFbDeclaration = position.PositionPragma + expressions + provider.GenerateInitFbDeclaration();

            VisualizationInterfaceInfo visuInterfaceInfos = null;
            if (CompilerVersions.GE_V33_2_0)
            {
                // From 3.3.2 on, whether the visualization is a dialog is passed on. Older
                // compilers always pass false.
                visuInterfaceInfos = VisualizationInterfaceInfo.CreateIfNeeded((IVisualObject)vo,Utilities.IsDialogVisualization(vo.MetaObject),false);
            }
            else
            {
                visuInterfaceInfos = VisualizationInterfaceInfo.CreateIfNeeded((IVisualObject)vo,false,false);
            }
            if (visuInterfaceInfos != null)
            {
                stFbDeclaration += "\r\n" + visuInterfaceInfos.InterfaceForInterfaceRedirection;
            }

            // The declaration must be generated before the implementation: some providers compute
            // a value in the declaration call that the implementation reuses.
            String stMethodDeclaration = position.PositionPragma + provider.GenerateInitFbInitializeDeclaration("ElementCall", false);
            String stMethodImplementation = position.PositionPragma + provider.GenerateInitFbInitializeImplementation("ElementCall", false);


            Guid guidFb, guidMethod;
            entry.GetLMGuids(iWhichComplexElementProviderWithinVisuElement, out guidFb, out guidMethod);

            // Only an element named exactly "Trace" sets the flag passed to the method language
            // model.
            bool bIsTrace = entry.VisuElem.ElementName == "Trace";
            // The POU is written first, and the method is attached to it through the same guidFb.
            TextualLanguageModelUtils.GeneratePouLanguagemodel(writer, stFb, guidFb, stFbDeclaration, null, vo.MessageGuidPragma);
            TextualLanguageModelUtils.GenerateMethodLanguageModel(writer, "ElementCall", guidFb, guidMethod, stMethodDeclaration, stMethodImplementation, vo.MessageGuidPragma, bIsTrace);
        }
        
        #endregion
    }
}
