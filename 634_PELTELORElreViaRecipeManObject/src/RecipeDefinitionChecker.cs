/*
 * Scans a recipe definition for variables whose type could not be resolved and posts one error
 * message for each of them to the shared message storage under the recipe message category. For
 * each such variable it asks the language model again whether a simple type exists under that
 * name. That answer only selects the wording of the message, and the variable counts as invalid
 * either way. The result is true only when no variable was reported.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    [TypeGuid("{DBF6C8D6-C40C-4161-84B3-AAE0B8211B27}")]
    public class RecipeDefinitionChecker : IRecipeDefinitionChecker
    {
        /// <summary>
        /// Throws on a null definition; an empty variable list yields true without any message.
        /// </summary>
        public bool CheckForInvalidTypesToMessageStorage(IRecipeDefinitionObject recipeDefinition)
        {
            if (recipeDefinition == null)
            {
                throw new ArgumentNullException("recipeDefinition");
            }

            bool bNoVarsWithInvalidTypes = true;

            foreach (IRecipeVariable recipeVariable in recipeDefinition.Variables)
            {
                // Only variables left with the Error type class are reported; every other type
                // class passes without a lookup.
                if (recipeVariable.Type == TypeClass.Error)
                {
                    bool simpleTypeExists = false;

                    // The second lookup needs the concrete RecipeDefinitionObject and its meta
                    // object, since the application guid comes from the primary project and the
                    // object guid; other implementations get the not-existing wording.
                    if (recipeDefinition is RecipeDefinitionObject)
                    {
                        RecipeDefinitionObject recipeDef = recipeDefinition as RecipeDefinitionObject;

                        if (recipeDef.MetaObject != null)
                        {
                            var type = LanguageModelUtilities.GetVariableType(recipeDef.MetaObject.ObjectGuid,
                                Common.GetApplicationGuid(APEnvironment.Engine.Projects.PrimaryProject.Handle,
                                    recipeDef.MetaObject.ObjectGuid), recipeVariable.VariableName);

                            if (type != null)
                            {
                                if (LanguageModelUtilities.IsSimpleType(type.Class))
                                {
                                    simpleTypeExists = true;
                                }
                            }
                        }
                    }

                    // The source position targets the variable's name, so the message leads to
                    // that entry.
                    ISourcePositionInfo posInfo = recipeDefinition.SourcePositionHelper.CreateNewPositionInfo();

                    posInfo.Variable = recipeVariable;
                    posInfo.VariableDetails = VariablePositionInfo.VariableName;

                    string msg = string.Format(Strings.InvalidVariableTypeVarNotExisting_ErrorPattern,
                        recipeVariable.VariableName);

                    // A name that resolves to a simple type switches to the existing-variable
                    // pattern; an unresolved name or a non-simple type keeps the not-existing
                    // pattern.
                    if (simpleTypeExists)
                    {
                        msg = string.Format(Strings.InvalidVariableTypeVarExisting_ErrorPattern,
                            recipeVariable.VariableName);
                    }

                    // Without a meta object the message falls back to an empty object guid and
                    // the primary project.
                    IMessage message = new RecipeMessage(Severity.Error,
                        msg,
                        recipeDefinition.MetaObject != null ? recipeDefinition.MetaObject.ObjectGuid : Guid.Empty,
                        recipeDefinition.MetaObject != null ? recipeDefinition.MetaObject.ProjectHandle
                            : APEnvironment.Engine.Projects.PrimaryProject.Handle,
                        recipeDefinition.SourcePositionHelper.GetSourcePosition(posInfo));

                    APEnvironment.MessageStorage.AddMessage(APEnvironment.RecipeMessageCategory, message);

                    // Cleared for each reported variable, so one error makes the method return
                    // false while the loop still reports all the others.
                    bNoVarsWithInvalidTypes = false;
                }
            }

            return bNoVarsWithInvalidTypes;
        }
    }
}
