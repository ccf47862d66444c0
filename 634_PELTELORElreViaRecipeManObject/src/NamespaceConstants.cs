namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Namespace providings to avoid multiple declaration of one and the same string constant
    /// </summary>
    public static class NamespaceConstants
    {
        /// <summary>
        /// recipe manager semantic namespace prefix
        /// </summary>
        public const string RecipeManPrefix = "Recipe_Management.";

    }
}
