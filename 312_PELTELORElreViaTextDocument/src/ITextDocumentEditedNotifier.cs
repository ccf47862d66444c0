/*
 * Declares one EventHandler event, TextDocumentEdited, that subscribers can attach to.
 */
using System;
namespace PELTELOR.ElreVia.TextDocument
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute] public interface ITextDocumentEditedNotifier
    {
        event EventHandler TextDocumentEdited;
    }
}
