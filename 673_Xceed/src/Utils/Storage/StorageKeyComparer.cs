/*
 * Orders storage keys by disk number and then by offset. The IComparer implementations pass adding
 * as true, which adds checks for null keys and overlapping extents and breaks ties at the same
 * position. The static two-argument Compare and the StorageKey operators pass false and report
 * keys at the same position as equal. Each exception thrown inside Compare, including its own
 * overlap errors, is caught by the outer catch, and 0 is returned instead.
 */
using System.Collections;
using System.Collections.Generic;

using Xceed.FileSystem;
using Xceed.GZip.Format;
using Xceed.Utils.Collections;

namespace Xceed.Utils.Storage
{
  internal class StorageKeyComparer : IComparer, IComparer<StorageKey>
  {
    #region Constructors

    public StorageKeyComparer()
    {
    }

    #endregion Constructors

    #region IComparer Members

    int IComparer.Compare( object x, object y )
    {
      StorageKey leftKey = x as StorageKey;
      StorageKey rightKey = y as StorageKey;
      return Compare( leftKey, rightKey, true );
    }

    #endregion IComparer Members

    #region IComparer<StorageKey> Members

    int IComparer<StorageKey>.Compare( StorageKey leftKey, StorageKey rightKey )
    {
      return Compare( leftKey, rightKey, true );
    }

    #endregion IComparer<StorageKey> Members

    /// <summary>
    /// Compares two storage keys according to their disk and offset.
    /// </summary>
    public static int Compare( StorageKey leftKey, StorageKey rightKey )
    {
      return Compare( leftKey, rightKey, false );
    }

    public static int Compare( StorageKey leftKey, StorageKey rightKey, bool adding )
    {
      try
      {
        if( leftKey == null || rightKey == null )
        {
          if( adding )
            throw new FileSystemInternalException( "Invalid item comparison." );
          // Otherwise, silently fail.

          return 0;
        }

        // StorageKey defines no == operator, so this is a reference check.
        if( leftKey == rightKey )
          return 0;

        if( leftKey.DiskNumber != rightKey.DiskNumber )
        {
          if( leftKey.DiskNumber < rightKey.DiskNumber )
            return -1;
          else
            return 1;
        }

        if( leftKey.Offset < rightKey.Offset )
        {
          // Example in adding mode: a left key at offset 100 with total 50 against a right key at
          // 120 overlaps, since 150 > 120; with the right key at 150 they only touch, and the left
          // one sorts first.
          if( adding && ( leftKey.Offset + leftKey.TotalSize > rightKey.Offset ) )
          {
            // Overlapping. Programming error.
            throw new FileSystemInternalException( "Overlapping storage keys." );
          }
          else
            return -1;
        }
        else if( leftKey.Offset > rightKey.Offset )
        {
          if( adding && ( rightKey.Offset + rightKey.TotalSize > leftKey.Offset ) )
          {
            // Overlapping. Programming error.
            throw new FileSystemInternalException( "Overlapping storage keys." );
          }
          else
            return 1;
        }

        // Same disk and offset in adding mode: at most one key may be non-empty, an empty key
        // sorts before a non-empty one, and two empty keys are ordered by hash code, with equal
        // hashes giving 1.
        if( adding )
        {
          if( leftKey.TotalSize > 0 && rightKey.TotalSize > 0 )
          {
            // items are not empty yet overlapping: this is an error.
            throw new FileSystemInternalException( "Overlapping storage keys." );
          }

          if( leftKey.TotalSize + rightKey.TotalSize > 0 )
          {
            return ( leftKey.TotalSize == 0 ? -1 : 1 );
          }

          // both items are empty: compare their memory hashcode instead.
          int leftHash;
          int rightHash;

          leftHash = leftKey.GetHashCode();
          rightHash = rightKey.GetHashCode();

          return ( leftHash < rightHash ? -1 : 1 );
        }

        // In non-adding mode, keys at the same disk and offset count as equal whatever their
        // sizes.
        return 0;
      }
      catch
      {
        return 0;
      }
    }
  }
}
