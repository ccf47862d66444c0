namespace PELTELOR.ElreVia.VisuGenerated
{
    public static class TypeNodeAttributes
    {
        public const string ExpressionAllowed = "ExpressionAllowed";
        public const string ExactType = "ExactType";
        public const string VisuTypeString = "Visu_TypeString";
        /// <summary>
        /// Attribute name written in lower case; lookups must use this exact text.
        /// </summary>
        public const string ComplexElementInitProvider = "visucodeconversion_complexelement_initprovider";
        public const string ParameterStringOf = "ParameterStringOf";

        /// <summary>Attribute of a member that refers to a frame. Used in code generation to include the corresponding data to the VisualElement class</summary>
        public const string FrameReferences = "FrameReferences";

        /// <summary>Typenode attribute All access to the referenced variable must be done by .@varname etc.</summary>
        public const string OnlyVarAccess = "OnlyVarAccess";

        /// <summary> typenode attribute: member is string(any type) typenode </summary>
        public const string StringAllowAnyType = "StringAllowAnyType";

        /// <summary> VisuElem member attribute containing the value of the local name </summary>
        public const string VariableNameToGenerate = "VariableNameToGenerate";
    }
}
