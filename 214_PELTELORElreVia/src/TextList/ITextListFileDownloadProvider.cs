/*
 * Reports, for an application Guid, whether a preferred encoding exists, and returns it through
 * the out parameter.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TextList
{
    [ReleasedInterface]
    public interface ITextListFileDownloadProvider
    {
        bool HasPreferredEncodingForApplication(Guid appGuid, out System.Text.Encoding encoding);
    }
}
