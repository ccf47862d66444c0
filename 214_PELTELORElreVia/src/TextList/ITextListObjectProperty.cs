/*
 * Declares textlist object properties as a chain of versions, each adding one setting: a read-only
 * visualization download flag, a method to set that flag, an Internal flag, and an application
 * download flag.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TextList
{
    [ReleasedInterface]
    public interface ITextListObjectProperty : IObjectProperty
    {
        bool DownloadForVisu { get; }
    }

    [ReleasedInterface]
    public interface ITextListObjectProperty2 : ITextListObjectProperty
    {
        /// <summary>
        /// This is the only way to set DownloadForVisu, because the first version exposes it
        /// read-only.
        /// </summary>
        void SetDownloadForVisu(bool bDownloadForVisu);
    }


    [ReleasedInterface]
    public interface ITextListObjectProperty3 : ITextListObjectProperty2
    {
        bool Internal { get; set; }
    }

    [ReleasedInterface]
    public interface ITextListObjectProperty4 : ITextListObjectProperty3
    {
        bool DownloadForApplication
        {
            get;
            set;
        }
    }
}
