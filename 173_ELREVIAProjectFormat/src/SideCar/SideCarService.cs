/*
 * Gives access to named side-car entries of a project, looked up by an int project handle. The
 * service checks, lists, reads, deletes and copies entries, and writes through transactional
 * streams. ISideCarEntry bundles the same actions for one named entry. GetEntryWithoutHandle
 * reaches an entry from a location and a storage instead of a handle.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.ProjectFormat.SideCar
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  [ReleasedInterface()]
  public interface IProjectSideCarService
  {
    Uri GetLocation(int nProjectHandle);

    bool SetLocation(int nProjectHandle, Uri projectLocation, IStorage storage);

    bool ExistsBase(int nProjectHandle);

    IEnumerable<string> GetEntries(int nProjectHandle);

    bool ExistsEntry(int nProjectHandle, string name);

    Stream OpenEntryForRead(int nProjectHandle, string name);

    ITransactionalStream OpenEntryForWrite(int nProjectHandle, string name);

    void DeleteEntry(int nProjectHandle, string name);

    void CopyEntry(int nProjectHandle, string srcName, string destName, bool overwrite);

    ISideCarEntry GetEntry(int nProjectHandle, string name);

    ISideCarEntry GetEntryWithoutHandle(Uri projectLocation, string name, IStorage storage);
  }

  [ReleasedInterface()]
  public interface ISideCarEntry
  {
    bool Exists { get; }
    bool ExistsBase { get; }

    Stream ReadFrom();

    ITransactionalStream WriteTo();

    void CopyTo(string destinationName);

    void Delete();

    ISideCarEntry CreateAnother(string name);
  }
}
