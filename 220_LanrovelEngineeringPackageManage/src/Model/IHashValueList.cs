namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    using System.IO;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;

    /// <summary>
    /// The content hashes of the package servers, one per server address, kept in a hash list file.
    /// </summary>
    public interface IHashValueList
    {
        void SetHashListFile(FileInfo file);

        void Add(string name, HashValue value);

        bool Contains(string name);

        Lanrovel.Engineering.IReadOnlyCollection<string> Names { get; }

        HashValue this[string name] { get; set; }

        void Clear();

        bool Read();

        void Write();
    }
}
