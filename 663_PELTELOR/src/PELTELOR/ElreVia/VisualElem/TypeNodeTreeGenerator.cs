using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// A type node tree object represents a possible alternative or sub set of a built-in type.
    /// </summary>    
    [TypeGuid("{6CD846E5-C780-4553-8A9C-760BA8A2787E}")]
    public class TypeNodeTreeGenerator : ITypeNodeTreeGenerator3
    {
        #region ITypeNodeTreeGenerator Members

        /// <summary>
        /// Returns a type node tree according to the given <see cref="Core.LanguageModel.ISignature"/> object.
        /// Supported built-in types will be expanded, otherwise an instance of 
        /// BuiltinTypeNodeTree type which contains only itself (this) in its TypeNodes collection will be returned.  
        /// </summary>
        /// <param name="sign">Signature for which we want a type node tree.</param>
        /// <returns>The type node tree</returns>
        public ITypeNodeTree Generate(ISignature sign)
        {
            // The single-argument form builds a tree from the signature alone, without
            // sub-signature resolution.
            if (sign == null)
                throw new ArgumentNullException("sign");

            return new TypeNodeTree(sign);
        }


        /// <summary>
        /// Generates a type node tree object for the given signature. 
        /// </summary>
        /// <param name="sign">The node tree for which we want a type node tree.</param>
        /// <param name="signProvider">The signature provider required for possible sub signatures.</param>
        /// <param name="elementIdProvider">Element ID provider used to retrieve element names by name.</param>
        /// <returns>ITypeNodeTree object containing possible type nodes.</returns>
        public ITypeNodeTree Generate(ISignature sign, ISignatureProvider signProvider, IElementIdProvider elementIdProvider)
        {
            if (sign == null)
                throw new ArgumentNullException("sign");
            if (signProvider == null)
                throw new ArgumentNullException("signProvider");
            if (elementIdProvider == null)
                throw new ArgumentNullException("elementIdProvider");

            // All three arguments are required here because sub-signatures and element names are
            // resolved through the providers.
            return new TypeNodeTree(sign, signProvider, elementIdProvider);
        }


        /// <summary>
        /// Returns a type node tree object from the given hierarchical properties and additional optional informations.
        /// </summary>
        /// <param name="hierarchicalProperties">Object provider visual hierarchical properties.</param>
        /// <param name="stTypeName">Name of the type for which we want a tntObject. Required to be able to create a signature.</param>
        /// <param name="tntStandardNodes">Standard nodes, if given copies all type nodes which are not equal, regardless
        /// of whether it is possible or not to resolve the type (see BuiltinTypeNodeTree.DtNodesAreBuiltinConversionFriendly())
        /// </param>
        /// <param name="elementIdProvider">Element ID provider used to retrieve element names by IEC type name.</param>
        /// <returns>ITNTObject contains possible type nodes, null no type node exists.</returns>
        public ITypeNodeTree GenerateFromHierarchicalProperties(object hierarchicalProperties, string stTypeName,
            ITypeNodeTree tntStandardNodes, IElementIdProvider elementIdProvider)
        {
            if (hierarchicalProperties == null)
                throw new ArgumentNullException("hierarchicalProperties");
            // The parameter is typed object, so the interface is checked at runtime and a wrong
            // type is reported as ArgumentException before the cast.
            if ((hierarchicalProperties is VisualObject.IHierarchicalProperties) == false)
                throw new ArgumentException("hierarchicalProperties is not IHierarchicalProperties");

            return new TypeNodeTree(hierarchicalProperties as VisualObject.IHierarchicalProperties, stTypeName, tntStandardNodes, elementIdProvider);
        }

        #endregion

    }
}
