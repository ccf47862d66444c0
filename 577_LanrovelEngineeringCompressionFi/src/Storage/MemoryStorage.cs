/*
 * A process-wide static registry that maps names to in-memory folders and files, kept in two
 * separate thread-safe dictionaries whose keys compare case-insensitively, so "A" and "a" name the
 * same entry. Lookups and removals ignore null or blank names, and registration replaces any
 * earlier entry with the same name.
 */
using System;
using System.Collections.Concurrent;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.FileSystem.File;

namespace Lanrovel.Engineering.Compression.FileSystem.Storage
{
    public static class MemoryStorage
    {
        /// <summary>
        /// OrdinalIgnoreCase compares without culture rules, so keys match the same way under every
        /// current culture.
        /// </summary>
        private static readonly ConcurrentDictionary<string, MemoryFolder> _folders =
            new(StringComparer.OrdinalIgnoreCase);

        private static readonly ConcurrentDictionary<string, MemoryFile> _files =
            new(StringComparer.OrdinalIgnoreCase);

        public static MemoryFolder? TryGetFolder(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return null;
            // On a miss TryGetValue leaves the out value null, so an unknown name returns null.
            _folders.TryGetValue(name, out var folder);
            return folder;
        }

        public static void RegisterFolder(string name, MemoryFolder folder)
        {
            _folders[name] = folder;
        }

        public static void RemoveFolder(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return;
            _folders.TryRemove(name, out _);
        }

        public static MemoryFile? TryGetFile(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return null;
            _files.TryGetValue(name, out var file);
            return file;
        }

        public static void RegisterFile(string name, MemoryFile file)
        {
            _files[name] = file;
        }

        public static void RemoveFile(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return;
            _files.TryRemove(name, out _);
        }
    }
}
