using System.Resources;

namespace CommissioningSequence
{
    /// <summary>The texts of the commissioning sequence (in no part): read from Resource.resx, written from the names the steps read.</summary>
    public static class Resource
    {
        public static ResourceManager ResourceManager { get; } = new ResourceManager("CommissioningSequence.Resource", typeof(Resource).Assembly);

        public static string DetailProtocolForExperts => ResourceManager.GetString("DetailProtocolForExperts");

        public static string ToolTipCloseFormButtonExport => ResourceManager.GetString("ToolTipCloseFormButtonExport");
    }
}
