/*
 * Supplies the theme preview with a text document: each GetTextDocument call creates a new
 * document from APEnvironment, gives it its own LocalUniqueIdGenerator and fills it with a fixed
 * declaration snippet, whatever object is passed. LocalUniqueIdGenerator re-implements
 * IUniqueIdGenerator explicitly and forwards each member to the matching DefaultUniqueIdGenerator
 * method.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    class ThemePreviewTextDocumentProvider : ITextDocumentProvider
    {
        private readonly string _stPreviewText =
            "{attribute 'qualified_only'} " + Environment.NewLine +
            "VAR_GLOBAL" + Environment.NewLine +
            "  A_Variable: INT:= 7; // Just a brief preview " + Environment.NewLine +
            "  sString : STRING := 'Demostring!';" + Environment.NewLine +
            "  pString : POINTER TO STRING := ADR(sString);" + Environment.NewLine +
            "  bDemo : BOOL := TRUE;" + Environment.NewLine +
            "  out7 : BYTE = %QB7  (* output byte 7 *);" + Environment.NewLine +
            "END_VAR";

        public ITextDocument GetTextDocument(IObject obj)
        {
            ITextDocument doc = APEnvironment.CreateTextDocument();
            // The generator is set before Text, and each document gets a new generator instance,
            // so separate preview documents never share one generator object.
            doc.SetUniqueIdGenerator(new LocalUniqueIdGenerator());
            doc.Text = _stPreviewText;

            return doc;
        }
    }

    class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
    {
        void IUniqueIdGenerator.Reset()
        {
            base.Reset();
        }
        long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
        {
            return base.GetNext(bMarkAsUsed);
        }
        void IUniqueIdGenerator.Use(long nId)
        {
            base.Use(nId);
        }
        bool IUniqueIdGenerator.IsUsed(long nId)
        {
            return base.IsUsed(nId);
        }
        void IUniqueIdGenerator.RestoreFromString(string st)
        {
            base.RestoreFromString(st);
        }
        string IUniqueIdGenerator.StoreToString()
        {
            return base.StoreToString();
        }
    }
}
