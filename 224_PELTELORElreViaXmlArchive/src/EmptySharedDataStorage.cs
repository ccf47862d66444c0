/*
 * Supplies one shared ISharedDataStorage instance whose Save and Load ignore both streams, so
 * nothing is written or read.
 */
using System.IO;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.XmlArchive
{
	internal class EmptySharedDataStorage : ISharedDataStorage
	{
		internal static readonly ISharedDataStorage Singleton = new EmptySharedDataStorage();

		public void Save(Stream stringTableStream, Stream schemaTableStream)
		{
		}

		public void Load(Stream stringTableStream, Stream schemaTableStream)
		{
		}
	}
}
