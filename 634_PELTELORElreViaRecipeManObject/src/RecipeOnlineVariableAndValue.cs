/*
 * Pairs a recipe online variable with the value to write to it; both are fixed at construction.
 */
namespace PELTELOR.ElreVia.RecipeManObject
{
    class RecipeOnlineVariableAndValue
    {
        private readonly RecipeOnlineVariable _recipeOnlineVariable;
        private readonly object _valToWrite;

        public RecipeOnlineVariableAndValue(RecipeOnlineVariable recipeOnlineVariable, object valToWrite)
        {
            _recipeOnlineVariable = recipeOnlineVariable;
            // Stored exactly as given, with no null or type check.
            _valToWrite = valToWrite;
        }

        public RecipeOnlineVariable RecipeOnlineVariable
        {
            get { return _recipeOnlineVariable; }
        }

        public object ValToWrite
        {
            get { return _valToWrite; }
        }
    }
}
