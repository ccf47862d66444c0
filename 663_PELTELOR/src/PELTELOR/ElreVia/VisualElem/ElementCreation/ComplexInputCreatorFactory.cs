/*
 * Maps a complex-input type name to a new creator object: "Visu_ToggleInput" yields a
 * ToggleCreator, "Visu_TapInput" yields a TapCreator, and any other name fails with an
 * ArgumentException.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.ElementCreation.ComplexInputs;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation
{
    /// <summary>
    /// Factory for <see cref="IComplexInputCreator"/>.
    /// </summary>
    [TypeGuid("{A5EABA99-3712-4780-9C10-937FC16A5BDF}")]
    internal sealed class ComplexInputCreatorFactory : IComplexInputCreatorFactory
    {
        #region IComplexInputCreatorFactory Members

        /// <summary>
        /// Create creator for specific ComplexInput.
        /// </summary>
        /// <param name="stComplexInputTypeName">Type of ComplexInput.</param>
        /// <returns>Instance of creator.</returns>
        public IComplexInputCreator CreateInstance(string stComplexInputTypeName)
        {
            // The comparison is ordinal and case-sensitive. Because Equals is called on the
            // literal, a null name fails both tests and reaches the exception instead of throwing
            // earlier.
            if ("Visu_ToggleInput".Equals(stComplexInputTypeName))
            {
                return new ToggleCreator();
            }
            if ("Visu_TapInput".Equals(stComplexInputTypeName))
            {
                return new TapCreator();
            }
            // Thrown for null, empty or unknown names. Each successful call returns a new creator
            // that is not shared.
            throw new ArgumentException(Strings.InvalidComplexInput_Error);
        }

        #endregion
    }
}
