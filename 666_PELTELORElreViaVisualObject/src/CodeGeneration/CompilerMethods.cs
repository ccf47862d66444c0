namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// All method names of the compiler.
    /// </summary>
    abstract class CompilerMethods
    {
        /// <summary>
        /// Protected constructor with abstract class: the class only serves as a holder of names.
        /// </summary>
        protected CompilerMethods()
        {
        }

        /// <summary>
        /// FB_Init method name.
        /// </summary>
        public const string Init = "FB_Init";

        /// <summary>
        /// FB_Reinit method name.
        /// </summary>
        public const string Reinit = "FB_Reinit";

        /// <summary>
        /// FB_Exit method name.
        /// </summary>
        public const string Exit = "FB_Exit";
    }
}
