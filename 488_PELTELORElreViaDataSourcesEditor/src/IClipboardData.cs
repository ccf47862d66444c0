/*
 * Archivable clipboard content identified by a keyword string.
 */
#region USING


using PELTELOR.ElreVia.Core.Objects;

#endregion


namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal interface IClipboardData : IArchivable6
    {
        string KeyWord { get; }
    }
}
