namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// One overload per exported signature kind; overload resolution picks the method, so a new
    /// kind needs a new Visit here.
    /// </summary>
    internal interface IExportedTypeSignatureVisitor
    {
        void Visit(ExportedInterfaceUnionSignature exportSignature);
        //if the pointer signature has elements (is FB Pointer) its type is being dumped
        void Visit(ExportedPointerSignature exportSignature);

        void Visit(ExportedSubrangeSignature exportSignature);

        //is never exported as signature, but instead will be collected in outer scope
        ////if enum is inlined it will also be exported in outer scope
        void Visit(ExportedSimpleSignature exportSignature);
        void Visit(ExportedEnumSignature exportSignature);

        void Visit(ExportedReferenceSignature exportSignature);
        void Visit(ExportedAliasTypeSignature exportSignature);

        //in runtime of V3.5.4 this could happen due to a compiler defect 
        void Visit(ExportedUserDefTypeSignature exportSignature);
        void Visit(ExportedUnionTypeSignature exportSignature);
        //if the bitfield is not modulo 8 it will be exported
        void Visit(ExportedBitFieldSignature exportSignature);

        void Visit(ExportedArraySignature exportSignature);
        void Visit(ExportedPropertySignature exportSignature);
        void Visit(ExportedByteAddressedIOArraySignature exportedOverlappingIOArraySignature);

        void Visit(ExportedExecutableSignature exportedCallableSignature);
    }
}
