using System;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    /// <summary>
    /// Values of the dwFlags input of the generated ElementCall method.
    /// </summary>
    public sealed class ArrayComplexElementCallConstants
    {
        /// <summary>
        /// These values match the CASE labels emitted by ArrayDefinitionElementInitialization.
        /// </summary>
        public const int INITIALIZE = 0;
        public const int REGISTER = 1;
        public const int UNREGISTER = 2;
        public const int UPDATE = 3;

        private ArrayComplexElementCallConstants()
        {
        }
    }
}
