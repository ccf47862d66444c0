/*
 * Holds the element and attribute names and the fixed values that the dictionary and hash readers
 * and writers share. Because both sides use these same constants, anything written can be found
 * again by the reader.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.PackageDictionaries.Dictionary
{
    class ElementNames
    {
        public const string DateTimeAttribute = "DateTime";
        /// <summary>
        /// Appended to the full dictionary file name, so a dictionary file named packages.xml gets
        /// a hash file named packages.xml.chk in the same folder.
        /// </summary>
        public const string HashFileExtension = @".chk";
        public const string PackageDictionaryNode = "PackageDictionary";
        public const string PackageInfoNode = "PackageInfo";
        /// <summary>
        /// Written to the root of every saved dictionary. When the reader finds exactly 1.0, it
        /// fills in missing install strategy names.
        /// </summary>
        public const string SchemaVersion = @"1.1";
        public const string SchemaVersionAttribute = "SchemaVersion";

        public const string FileInfoNode = "FileInfo";
        public const string NameNode = "Filename";
        public const string PathNode = "Path";
        public const string SizeNode = "Size";
        public const string HashNode = "Hash";
        public const string HashValuesElementName = "HashValues";
        public const string AlgorithmAttribute = "Algorithm";
        public const string PackageContentHashElement = "PackageContentHash";
        public const string HashAttribute = "Hash";
    }
}
