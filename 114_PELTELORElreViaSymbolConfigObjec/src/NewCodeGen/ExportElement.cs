/*
 * Base class for the elements written by the symbol configuration export. It holds the model, the
 * name, the comment and attribute info, and an instance base name that the model makes unique at
 * construction. Derived classes use its helpers to check namespace components, and each invalid
 * component is reported as an error message in the model. Further helpers decide which namespace a
 * signature or variable should carry, either from a "namespace" attribute or from the model's
 * default. PreferredComment merges the documentation comment and the normal comment into one
 * string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    [DebuggerStepThrough]
    internal abstract class ExportElement
    {
        /// <summary>
        /// denotes that no exported executable members exist
        /// </summary>
        internal static readonly ExportedExecutableSignature[] NO_EXECUTABLE_SIGS = new ExportedExecutableSignature[0];

        /// <summary>
        /// denotes that this function/fb/program has no interface variables
        /// </summary>
        internal static readonly ISignature[] NO_SIGNATURES = new ISignature[0];

        internal readonly SymbolConfigDataModel Model;
        internal readonly string Name;
        internal readonly string InstanceBaseName;
        internal readonly CommentAndAttributeInfo CommentsAndAttributes;

        /// <summary>
        /// The model must be non-null because the constructor asks it for a unique variable name
        /// straight away. InstanceBaseName holds whatever GetUniqueVariableName returns, which need
        /// not equal the argument passed in.
        /// </summary>
        internal ExportElement(SymbolConfigDataModel model, string name, CommentAndAttributeInfo commentsAndAttributes, string instanceBaseName)
        {
            Trace.Assert(model != null);

            this.Model = model;
            this.Name = name;
            this.InstanceBaseName = this.Model.GetUniqueVariableName(instanceBaseName);
            this.CommentsAndAttributes = commentsAndAttributes;
        }

        /// <summary>
        /// Checks every component of an already split namespace and adds one error message per
        /// invalid component, so three bad components give three messages. If the signature's
        /// original name starts with a double underscore, the components are checked in hidden
        /// mode.
        /// </summary>
        internal void VerifyNameSpaceComponents(string[] modifiedNamespace, ISignature signature)
        {
            bool bHiddenName = signature.OrgName.StartsWith("__", StringComparison.Ordinal);

            foreach (var nameSpaceComponent in modifiedNamespace)
            {
                if (!Common.IsValidNamespaceIdentifier(nameSpaceComponent, bHiddenName))
                {
                    this.Model.AddMessage(string.Format("Invalid identifier in namespace: '{0}'", nameSpaceComponent), signature,
                        Severity.Error);
                }
            }
        }

        /// <summary>
        /// Joins the documentation comment and then the normal comment with no separator, so "A"
        /// and "B" give "AB". Missing info, absent attributes or empty values add nothing, and the
        /// result is an empty string rather than null.
        /// </summary>
        internal string PreferredComment
        {
            get
            {
                var stComment = "";
                var info = this.CommentsAndAttributes;
                if (info != null)
                {
                    Attribute? attr;
                    attr = info.DocuComment;
                    if (attr != null)
                    {
                        var stDoku = attr.GetValueOrDefault().Value;
                        if (!string.IsNullOrEmpty(stDoku))
                        {
                            stComment += stDoku;
                        }
                    }

                    attr = info.NormalComment;
                    if (attr != null)
                    {
                        var stNormal = attr.GetValueOrDefault().Value;
                        if (!string.IsNullOrEmpty(stNormal))
                        {
                            stComment += stNormal;
                        }
                    }
                }
                return stComment;
            }
        }

        /// <summary>
        /// Works like the signature-only overload, but hidden mode is also switched on when the
        /// variable's name starts with a double underscore or the variable carries VarFlag.Hidden.
        /// Messages are attached to both the signature and the variable.
        /// </summary>
        internal void VerifyNameSpaceComponents(string[] modifiedNamespace, ISignature signature, IVariable variable)
        {
            bool bHiddenName = signature.OrgName.StartsWith("__", StringComparison.Ordinal);
            bHiddenName |= variable.OrgName.StartsWith("__", StringComparison.Ordinal);
            bHiddenName |= variable.HasFlag(VarFlag.Hidden);

            foreach (var nameSpaceComponent in modifiedNamespace)
            {
                if (!Common.IsValidNamespaceIdentifier(nameSpaceComponent, bHiddenName))
                {
                    this.Model.AddMessage(string.Format("Invalid identifier in namespace: '{0}'", nameSpaceComponent), signature,
                        variable, Severity.Error);
                }
            }
        }

        /// <summary>
        /// An explicit "namespace" attribute always wins, even when its value is empty. Otherwise
        /// EmptyNamespaceByDefault gives an empty string, and if neither applies the result is
        /// null, so null and empty are distinct results.
        /// </summary>
        protected static string GetNamespaceForSignature(SymbolConfigDataModel model, ISignature6 signature)
        {
            string st = null;
            if (signature.HasAttribute("namespace"))
            {
                st = signature.GetAttributeValue("namespace");
            }
            else if (model.EmptyNamespaceByDefault)
            {
                st = string.Empty;
            }
            return st;
        }

        /// <summary>
        /// Follows the same rule as for signatures, except that the empty default only applies
        /// while the compiler version is below 3.5.14.20. From that version on, a variable without
        /// the attribute gets null even when EmptyNamespaceByDefault is set.
        /// </summary>
        protected static string GetNamespaceForVariable(SymbolConfigDataModel model, IVariable4 variable)
        {
            string st = null;
            if (variable.HasAttribute("namespace"))
            {
                st = variable.GetAttributeValue("namespace");
            }
            else if (model.EmptyNamespaceByDefault
                && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 20) /*< SP14.PATCH.20 */)
            {
                st = string.Empty;
            }
            return st;
        }
    }
}
