using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// A configurable target language variant.
    /// </summary>
    [ReleasedInterface]
    public interface ITargetLanguageSpecials
    {
        /// <summary>
        /// C#: ":", Java: "extends"
        /// </summary>
        string Base { get; }

        /// <summary>
        /// C#: ":", Java: "extends"
        /// </summary>
        string Extends { get; }

        /// <summary>
        /// "implements"
        /// </summary>
        string Implements { get; }

        /// <summary>
        /// "implements" + implements
        /// </summary>
        string GetImplements(ISignature signature);

        /// <summary>
        /// C#: "string", Java: "String"
        /// </summary>
        string NativeStringType { get; }

        /// <summary>
        /// string.Equals, string.equals
        /// </summary>
        string StringEqualsMethod { get; }

        /// <summary>
        /// string.ToLower, string.toLower
        /// </summary>
        string StringToLowerMethod { get; }

        /// <summary>
        /// Object
        /// </summary>
        string ObjectType { get; }

        /// <summary>
        /// bool, boolean
        /// </summary>
        string BooleanType { get; }

        /// <summary>
        /// Hashtable, HashMap
        /// </summary>
        string HashtableType { get; }

        /// <summary>
        /// .ContainsKey, .containsKey
        /// </summary>
        string HashtableContainsKeyMethod { get; }

        /// <summary>
        /// [
        /// </summary>
        string HashtableAccessPrefix { get; }

        /// <summary>
        /// ]
        /// </summary>
        string HashtableAccessSuffix { get; }

        /// <summary>
        /// Returns the text of the catch clause that introduces an exception handler in the target
        /// language.
        /// </summary>
        string CatchException { get; }

        /// <summary>
        /// .printStackTrace, .printStackTrace
        /// </summary>
        string PrintStacktrace { get; }

        /// <summary>
        /// Console.WriteLine, System.out.println.
        /// </summary>
        string ConsoleWriteLine { get; }

        /// <summary>
        /// "Constant", "final static"
        /// </summary>
        string ConstantModifier { get; }

        /// <summary>
        /// "Length", "length"
        /// </summary>
        string ArrayLengthMember { get; }
    }
}
