/*
 * Shared base for complex-input creators: each subclass reports its implementation name and writes
 * its stored settings into a ComplexInput through SetVisualElemMember.
 */
namespace PELTELOR.ElreVia.VisualElem.ElementCreation.ComplexInputs
{
    /// <summary>
    /// Base for the concrete ComplexInput creators, providing helpful methods.
    /// </summary>
    internal abstract class AbstractComplexInputCreator : IComplexInputCreator
    {
        public abstract string ImplementationName { get; }

        internal abstract void configureComplexInput(ComplexInput complexInput);

        protected void SetVisualElemMember(ComplexInput complexInput,
            string stPath, object value)
        {
            // Null values are skipped, so the member keeps what it had. The path string is turned
            // into a CRC32 key that selects the member to write.
            if (value != null)
            {
                complexInput.GetVisualElemMember(Utilities.CalculateCrc32(stPath)).Value = value;
            }
        }
    }
}
