/*
 * Abstracts storage of editor data as byte arrays: Save writes bytes tagged with an int time code,
 * optionally with a required point count, Load returns bytes, and Flush is a separate call. The
 * last written checksum and time code are exposed as ints. IDataStorageHandlerWithGuid adds a Guid
 * identity.
 */
using System;
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IDataStorageHandler {
        void Save(byte[] data, int timeCode);

        void Save(byte[] data, int timeCode, int requiredPointsCount);

        byte[] Load();

        void Flush();

        int LastWrittenChecksum { get; }

        int LastWrittenTimeCode { get; }

        bool IsDataSavingAllowed { get; }

        IEditorDataObject EditorDataObject { get; }
    }

    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IDataStorageHandlerWithGuid : IDataStorageHandler {
        Guid ObjectGuid { get; }
    }
}
