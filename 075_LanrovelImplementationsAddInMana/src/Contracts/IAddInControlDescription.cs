using System.Drawing;
using Lanrovel.Engineering.Security.Contracts.Model;

namespace Lanrovel.Engineering.AddInManagement.Contracts.Model
{
    /// <summary>
    /// Describes one control (a tab page) that an add-in offers: its add-in, name, text, order and
    /// how the host keeps it.
    /// </summary>
    public interface IAddInControlDescription
    {
        IAddIn AddIn { get; }

        string Text { get; }

        Image Image { get; }

        string SystemName { get; }

        int DisplayOrder { get; }

        CacheMode CacheMode { get; set; }

        object Tag { get; set; }

        UserRight RequiredUserRight { get; set; }
    }
}
