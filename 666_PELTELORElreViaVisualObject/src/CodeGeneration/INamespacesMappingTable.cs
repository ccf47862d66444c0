/*
 * Contracts for mapping project namespaces. Projects are added by handle and application,
 * optionally with a namespace expression provider, and the table then yields info that can declare
 * variables into a StringBuilder.
 */
using System;
using System.Text;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    interface INamespaceExpressionProvider
    {
        String CompilerNamespaceExpression { get; }
    }

    interface INamespacesMappingTable
    {
        void AddProject(int rootProjectHandle, Guid searchApplication, int projectHandleToSearchFor, INamespaceExpressionProvider optNamespaceExprProvider);
        INamespacesLanguageModelInfo GetLMInfoForAmbigousLibs();
    }

    interface INamespacesLanguageModelInfo
    {
        bool SomethingToDeclare {get;}
        void DeclareVariables(StringBuilder sb, ILibraryIdentifiers idents);
    }
}
