namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Interface for the codewirter, which generates code sections usable for code checker.
    /// </summary>
    public interface ISafetyCodeWriter
    {
        /// <summary>
        /// Generates the code.
        /// </summary>
        /// <returns>a byte array, which contains the code, that can be read with the code reader.</returns>
        byte[] GenerateCode();
    }
}
