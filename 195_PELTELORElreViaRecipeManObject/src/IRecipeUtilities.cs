using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// This interface provides helper functions for recipes and recipe valiables.
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeUtilities
    {
        /// <summary>
        /// Converts a value with ElreVia literal syntax for recipes.
        /// </summary>
        /// <param name="value">value to be converted</param>
        /// <param name="typeClass">Teyp of the value</param>
        /// <param name="conv">Converter</param>
        /// <returns>Converted literal</returns>
        string ConvertToRecipeLiteral(object value, TypeClass typeClass, IConverterToIEC conv);
    }

    /// <summary>
    /// This interface corresponds to its base interface IRecipeUtilities with additional two members.
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeUtilities2 : IRecipeUtilities
    {
        /// <summary>
        /// Determines whether the specified value of tye <see cref="TypeClass"/> is a type that is not a user defined type.
        /// </summary>
        /// <param name="aType">Type to check.</param>
        /// <returns>True if value type is not a user defined type but an elementary TypeClass value. Otherwise false.</returns>
        bool IsBaseDataType(TypeClass aType);

        /// <summary>
        /// Gets the hashed qualified type name from specified variable type.
        /// </summary>
        /// <param name="sVarName">Name of the variable. Only for error message handling.</param>
        /// <param name="ht">The hashtable with nametable. Keys are nodeid, abstract syntax and hashtable .</param>
        /// <param name="type">The type of the variable.</param>
        /// <param name="guidOwningObject">The guid of the obejct that is to add used library of the variable type if necessary.
        /// <para>If the guid is <c>Guid.Empty</c> used library functionality is disabled.</para></param>
        /// <param name="xDetermineBaseEnumType">If the type of the variable refers to an enum object then the C type name is determined.
        /// If this flag <c>xDetermineBaseEnumType</c> is <c>true</c> then the C type name of the enum type is returend. Otherwise the qualified type name is returned (which is the type name of the enum type itself).</param>
        /// <returns>Returns the type as a string outputting the qualified type name or when using user defined datetypes the type name instead of the qualified type name.</returns>
        string GetHashedQualifiedTypenameFromVariable(string sVarName, System.Collections.Hashtable ht, IType type, System.Guid guidOwningObject, bool xDetermineBaseEnumType);
    }

    /// <summary>
    /// This interface corresponds to its base interface IRecipeUtilities2 with additional member.
    /// </summary>
    [ReleasedInterface()]
    public interface IRecipeUtilities3 : IRecipeUtilities2
    {
        /// <summary>
        /// Converts a value with ElreVia literal syntax for recipes.
        /// </summary>
        /// <param name="value">value to be converted</param>
        /// <param name="typeClass">Teyp of the value</param>
        /// <param name="conv">Converter</param>
        /// <param name="convertSingleByteString">Whether or not a single byte string is converted into integer.</param>
        /// <returns>Converted literal</returns>
        string ConvertToRecipeLiteral(object value, TypeClass typeClass, IConverterToIEC conv, bool convertSingleByteString);
    }
}
