/*
 * Turns the initialization providers collected per visual element into function blocks and adds
 * them to the language model, and turns collected errors into message statements. PutCode runs
 * CheckFilled, then walks every element's provider entries in order and passes each one, with its
 * position inside the element, to CreateElementProviderCode. That method lets the provider emit
 * declaration and implementation text and parses it into a function block with one ElementCall
 * method. It then assigns the GUIDs, names and message owner. An exception while building one
 * block yields a block that reports an internal error, so generation goes on.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    class ComplexElementInitialization : ComplexElementInitialization_Base
    {
        
        /// <summary>
        /// Wraps one error message statement per entry of _errors into a single sequence, passing
        /// each entry's key and value to CreateMessageStatement; with no errors the sequence is
        /// empty.
        /// </summary>
        internal IStatement ErrorStatements(LanguageModelHelper lmHelp)
        {
            Debug.Assert(lmHelp != null, "lmHelp != null");
            var statements = lmHelp.Builder.CreateSequenceStatement(null);
            foreach (var error in _errors)
            {
                statements.AddStatement(lmHelp.CreateMessageStatement(error.Key, Severity.Error, error.Value, true));
            }
            return statements;
        }

        public void PutCode(CodeGenContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            
            CheckFilled();

            foreach (var provGuidProvArrsPair in _elemGuid2Providers)
            {
                VisuElementProviders providers = provGuidProvArrsPair.Value;
                // The index restarts at zero for every element, so it counts providers within one
                // element; an element with three providers yields 0, 1 and 2, which GetLMGuids
                // uses to pick each block's GUIDs.
                int elementProvIndex = 0;
                foreach (ProviderEntry pentry in providers.GetAllProviderEntries())
                {
                    CreateElementProviderCode(context, pentry, elementProvIndex).AddToLanguageModel(context.LMHelp.Builder, context.LMHelp.LanguageModel, context.OmitUpToDateCheck);
                    elementProvIndex++;
                }
            }
        }

        private FunctionBlock CreateElementProviderCode(CodeGenContext context, ProviderEntry entry, int iWhichComplexElementProviderWithinVisuElement)
        {
            Debug.Assert(context != null, "context != null");
            Debug.Assert(entry != null, "entry != null");
            try
            {
                IComplexElementInitializationProvider provider = entry.Provider;
                IComplexElementInitializationProvider2 provider2 = provider as IComplexElementInitializationProvider2;
                string stFb = entry.FbName;
                Debug.Assert(provider != null, "provider != null");
                Debug.Assert(stFb != null, "stFb != null");

                // The provider initialization code will be generated here; therefore, all element parameter values are available
                entry.AssureInitialized(context.VisualObject.MetaObject, true);
                // make sure that pragmas are put to each statement/place in the code that might issue compiler errors
                VisualSourcePosition compilePosition = VisualSourcePosition.GetCompilePositionForElement(entry.ElementIndexOrID);
                compilePosition.AnyGeneratedMethod = true;

                // The third interface is tested on provider2, so it is only used when the provider
                // also implements IComplexElementInitializationProvider2; both setters run before
                // the Generate calls below, so the generated text can use the builder and source
                // position.
                IComplexElementInitializationProvider3 provider3_newStuff = null;
                if (provider2 is IComplexElementInitializationProvider3)
                {
                    provider3_newStuff = provider2 as IComplexElementInitializationProvider3;
                    provider3_newStuff.SetLmBuilder(context.LMHelp.Builder);
                }
                if (provider2 != null)
                {
                    provider2.SetSourcePosition(compilePosition.Position);
                }

                // The cast throws if the provider's declaration text does not yield a function
                // block; the catch below turns that into an error block.
                string stFbDecl = provider.GenerateInitFbDeclaration();
                FunctionBlock func = (FunctionBlock)POUFactory.CreatePOUFromDeclarationSnippet(context.LMHelp.Builder, stFbDecl, false);

                if (context.InterfaceInfo != null)
                {
                    func.DeclareVariables(context.InterfaceInfo.VariablesForInterfaceRedirection);
                }

                string stInitMethodsDecl = provider.GenerateInitFbInitializeDeclaration(/* GenerateInitFbInitializeDeclaration will only consider the pou name, not the full qualified pou name */ "ElementCall", /* never generate FbFast version */ false);
                Method mInit = (Method)POUFactory.CreatePOUFromDeclarationSnippet(context.LMHelp.Builder, stInitMethodsDecl, true);
                Debug.Assert(mInit != null, "mInit != null");
                mInit.PreventRecursionWarning();
                // Warning 394 is disabled in the method only for GE_V35_15 compilers.
                if (CompilerVersions.GE_V35_15)
                    mInit.DisableWarning(394);

                string stInitMethodsImp = string.Concat(compilePosition.PositionPragma, provider.GenerateInitFbInitializeImplementation(/* GenerateInitFbInitializeImplementation will only consider the pou name, not the full qualified pou name */ "ElementCall", /* never generate FbFast version */ false));
                ISequenceStatement2 initFbImp = (ISequenceStatement2)context.LMHelp.Builder.ParseSTSnippet(stInitMethodsImp, true);


                // Three extra locals are declared on the block only when the provider reports an
                // input action with a unit conversion variable.
                if (provider3_newStuff != null && provider3_newStuff.HasInputActionWithUnitConversionVariable)
                {
                    var varInfo = VarInfo.Create("Conversion", "VisuElems.ExtensionData");
                    func.DeclareVariable(varInfo);

                    varInfo = VarInfo.Create("extVarData", "VisuElems.PointerVarExtension");
                    func.DeclareVariable(varInfo);

                    varInfo = VarInfo.Create("tempFlag", "DWORD");
                    func.DeclareVariable(varInfo);
                }

                Guid pouGuid, methodGuid;
                entry.GetLMGuids(iWhichComplexElementProviderWithinVisuElement, out pouGuid, out methodGuid);

                // The snippets' own names are overwritten: the block gets the entry's FB name and
                // the method gets ElementCall, the same name handed to the generators; messages of
                // both are attached to the visual object's GUID.
                func.LanguageModelGuid = pouGuid;
                func.MessageGuid = context.VisualObject.MetaObject.ObjectGuid;
                func.Name = stFb;

                mInit.LanguageModelGuid = methodGuid;
                mInit.MessageGuid = context.VisualObject.MetaObject.ObjectGuid;
                mInit.Name = "ElementCall";
                mInit.Implementation = initFbImp;

                func.AddMethod(mInit);

                if (!CompilerVersions.GE_V35_6)
                {
                    // always prevent Online Change for trace
                    func.InhibitOnlineChange = entry.VisuElem.ElementName == "Trace";
                }

                return func;
            }
            catch (Exception ex)
            {
                Guid pouGuid, methodGuid;
                entry.GetLMGuids(iWhichComplexElementProviderWithinVisuElement, out pouGuid, out methodGuid);

                // Any failure above yields a block with the entry's FB name whose only statement
                // is an error message prefixed with the internal error text, so PutCode can still
                // add it and continue.
                FunctionBlock func = new FunctionBlock(entry.FbName);
                func.AssureImplementation(context.LMHelp.Builder);
                func.Implementation.AddStatement(context.LMHelp.CreateMessageStatement("Internal Error (ComplexElemInit): " + ex.Message, Severity.Error, false));
                return func;
            }
        
        }
    }
}
