using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    [Flags]
    enum NamespaceNodeFlags : ulong
    {
        None = 0,

        //########### NODE TYPE Flags #########################
        NodeTypeMask = 0xFF,
        // BRANCH NODES ARE SYMBOLIC NAMESPACE SPECIFIC AND IN NO WAY RELATED TO THE ONLINE ONES
        NodeTypeBranchNode = 0x1,
        NodeTypeLeafNode = 0x2,
        //########### Branch Node Info      ###################
        BranchNodeInfoMask = 0xFF00,
        BranchNodeImplicitRootNode = 0x01 << 8,
        BranchNodeApplicationName = 0x01 << 9,
        BranchNodeLibraryNamespace = 0x01 << 10,
        BranchNodeExplicitNamespace = 0x01 << 11,
        BranchNodeMemberAccess = 0x01 << 12, //information for XML display only
        //########### Signature Type Flags ####################
        SigTypeNodeMask = 0xFFFF0000,
        SigTypeGvl = 0x01 << 16,
        SigTypeProgram = 0x01 << 17,
        SigTypeFB = 0x01 << 18,
        SigTypeStruct = 0x01 << 19,
        SigTypeMethod = 0x01 << 20,
        SigTypeAction = 0x01 << 21,
        SigTypeProperty = 0x01 << 22,
        SigTypeTransition = 0x01 << 23,
        SigTypeFunction = 0x01 << 24,

        //PROPERTY STLE VISIBLTY FLAGS(1111|bits are reserved)
        //########### Exported Variable Type Flags ############
        ExportedVariableTypeMask = 0xFF00000000,
        ExportedVariableFlag = 0x01UL << 32,
        ExportedStaticVariableFlag = 0x01UL << 33,
        ExportedPropertyVariableFlag = 0x01UL << 34,
        ExportedExecutableVariableFlag = 0x01UL << 35,
        //####################################################
        //IN BOGUS COMPILERS THIS CAN OCCUR ! maybe coming fixes will resolve this!
        ExportedVariableFlagBogus = 0x01UL << 40,
        ExportedStaticVariableFlagBogus = 0x01UL << 41,
        ExportedPropertyVariableFlagBogus = 0x01UL << 42,
        ExportedExecutableVariableFlagBogus = 0x01UL << 43,
        /// <summary>
        /// Combined values: an exported variable is always a leaf, so the kind flag and
        /// NodeTypeLeafNode go together.
        /// </summary>
        ExportedVariable = ExportedVariableFlag | NodeTypeLeafNode,
        ExportedStaticVariable = ExportedStaticVariableFlag | NodeTypeLeafNode,
        ExportedPropertyVariable = ExportedPropertyVariableFlag | NodeTypeLeafNode,
        ExportedExecutableVariable = ExportedExecutableVariableFlag | NodeTypeLeafNode,

        /// <summary>
        /// Example: a hidden exported variable is 0x1 &lt;&lt; 44 | 0x1 &lt;&lt; 32 | 0x2.
        /// </summary>
        NodeFlagsMask = 0xFF0000000000,
        NodeFlagHidden = 0x01UL << 44,
        NodeHasExecutableChildren = 0x01UL << 45
    }
}
