/*
 * Answers recipe loading questions with yes/no prompts from the message service: one lists
 * variables that have no value in the file, and the other lists file entries that match no
 * variable. Both build their message through Prompt, and loading continues only when the user
 * answers Yes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.RecipeManObject
{
    class MessageServiceLoadCallback  : IRecipeLoadingCallback
    {
        public bool ContinueWhenVariablesMissing(IRecipeDefinitionObject recipeDefinition, IRecipe2 recipe, IEnumerable<IRecipeVariable3> missingVars)
        {
            List<string> liVars = new List<string>();
            foreach (IRecipeVariable var in missingVars)
            {
                liVars.Add(var.VariableName);
            }
            // The missing variables are shown by variable name only.
            return this.Prompt(Strings.ValuesForVariablesMissing_Prompt, "RecipeManObject_ValuesForVariablesMissing_Prompt", liVars);
        }

        public bool ContinueWhenUnknownEntries(IRecipeDefinitionObject recipeDefinition, IRecipe2 recipe, IEnumerable<string> unknownEntries)
        {
            return this.Prompt(Strings.UnknownEntriesInFile_Prompt, "RecipeManObject_UnknownEntriesInFile_Prompt", unknownEntries);
        }

        private bool Prompt(string stPrefix, string msgKey, IEnumerable<string> values)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(stPrefix);
            sb.AppendLine();
            sb.AppendLine();
            int i = 0;
            foreach (string stEntry in values)
            {
                // The post-increment lets entries at counts 0 to 10 through, so 11 names are
                // listed; with 12 or more entries, " • <...>" takes the place of the 12th and the
                // list stops.
                if (i++ > 10)
                {
                    sb.AppendLine(" • <...>");
                    break;
                }
                sb.AppendLine(string.Format(" • {0}", stEntry));
            }
            sb.AppendLine();
            sb.AppendLine(Strings.Continue_Prompt);

            // No is the preselected answer, and any result other than Yes returns false, which
            // stops loading.
            return APEnvironment.MessageService.Prompt(sb.ToString(), PromptChoice.YesNo, PromptResult.No, msgKey) == PromptResult.Yes;
        }
    }
}
