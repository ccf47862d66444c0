/*
 * Bundles the storage settings for one serializable member into a single record: its tag name,
 * version attribute, ignorable flag, default-value attribute, three save-format attributes, its
 * type, and its getter and setter delegates. Each field is readonly and assigned once in the
 * constructor, so an instance cannot change after it is built.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal sealed class SerializableMemberAccess
	{
		public readonly string TagName;
		public readonly StorageVersionAttribute StorageVersion;
		public readonly bool Ignorable;
		public readonly StorageDefaultValueBaseAttribute DefaultValue;
		public readonly StorageSaveAsArrayAttribute SaveAsArray;
		public readonly StorageSaveAsNonGenericCollectionAttribute SaveAsNonGenericCollection;
		public readonly StorageSaveAsLegacyGenericCollectionAttribute SaveAsLegacyGenericCollection;
		public readonly Type Type;
		public readonly GetterDelegate Getter;
		public readonly SetterDelegate Setter;


		/// <summary>
		/// Every argument is stored as passed, with no null checks, so code reading the attribute
		/// fields must allow for null values.
		/// </summary>
		public SerializableMemberAccess(string stTagName, StorageVersionAttribute storageVersion, bool bIgnorable,
			StorageDefaultValueBaseAttribute defaultValue,
			StorageSaveAsArrayAttribute saveAsArray,
			StorageSaveAsNonGenericCollectionAttribute saveAsNonGenericCollection,
			StorageSaveAsLegacyGenericCollectionAttribute saveAsLegacyGenericCollection,
			Type type, GetterDelegate getter, SetterDelegate setter)
		{
			TagName = stTagName;
			StorageVersion = storageVersion;
			Ignorable = bIgnorable;
			DefaultValue = defaultValue;
			SaveAsArray = saveAsArray;
			SaveAsNonGenericCollection = saveAsNonGenericCollection;
			SaveAsLegacyGenericCollection = saveAsLegacyGenericCollection;
			Type = type;
			Getter = getter;
			Setter = setter;
		}
	}
}
