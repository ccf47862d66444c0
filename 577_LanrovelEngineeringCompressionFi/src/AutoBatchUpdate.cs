/*
 * Calls BeginUpdate on the wrapped object when it is constructed and EndUpdate when it is
 * disposed, so a using block brackets a batch of changes.
 */
using System;

namespace Lanrovel.Engineering.Compression.FileSystem;

public class AutoBatchUpdate : IDisposable
{
    private readonly IBatchUpdateable _batchUpdateable;

    public AutoBatchUpdate(IBatchUpdateable mBatchUpdateable)
    {
        _batchUpdateable = mBatchUpdateable;
        _batchUpdateable.BeginUpdate();
    }

    public void Dispose()
    {
        if (_batchUpdateable == null) return;
        _batchUpdateable.EndUpdate();
    }
}
