namespace DescriptionDataFunctions.i900.Contracts
{
    /// <summary>
    /// A slave device whose description is added to the merged LDP: its communication path below the
    /// controller, the LDP file it comes from and the LXD file in that LDP.
    /// </summary>
    public class SlaveLdpData
    {
        public string CommunicationPath { get; set; }

        public string FullPathToOriginalLdpFile { get; set; }

        public string NameOfOriginalLxdFile { get; set; }
    }
}
