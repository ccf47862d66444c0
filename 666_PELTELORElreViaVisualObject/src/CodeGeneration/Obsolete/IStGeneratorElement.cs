/*
 * Visitor-style generation: each element passes a visitor to Generate, and the visitor has one
 * visit overload per helper kind. Statements also report their local variables and produce ST
 * text.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    public interface IStGeneratorElement
    {
        void Generate(IStGeneratorVisitor visitor);
    }

    public interface IStGeneratorVisitor
    {
        void visit(IStStatement elem);
        void visit(MethodHelper mh);
        void visit(FbHelper fb);
        void visit(DeclarationHelper dh);
    }

    public interface IStStatement : IStGeneratorElement
    {
        IEnumerable<VarInfo> GetLocalVars();
        String GenerateST();
    }
}
