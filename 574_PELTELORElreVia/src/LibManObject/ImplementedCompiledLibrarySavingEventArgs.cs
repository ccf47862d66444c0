/*
 * Collects what listeners contribute while a compiled library is saved. Auxiliary file streams go
 * straight into the zip archive as entries, and extra object properties are grouped by object GUID
 * for later use. A progress callback is started lazily on the first auxiliary file and is ended by
 * FinishCallbackIfNeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ManagedLibraryInternal;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class ImplementedCompiledLibrarySavingEventArgs : CompiledLibrarySavingEventArgs
	{
		private readonly AuthZipArchive _zipArchive;
		/// <summary>
		/// Stays null until the first auxiliary entry; FinishCallbackIfNeeded finishes it and
		/// resets it to null.
		/// </summary>
		private IProgressCallback Callback;

		internal readonly Dictionary<Guid, List<IObjectProperty>> AdditionalProperties = new Dictionary<Guid, List<IObjectProperty>>();

		public ImplementedCompiledLibrarySavingEventArgs(AuthZipArchive zipArchive, int nProjectHandle, string stPath, bool legacyFormat, Profile profile = null, IArchiveReporter reporter = null, RSA strongName = null)
			: base(nProjectHandle, stPath, legacyFormat, profile, reporter, strongName)
		{
			this._zipArchive = zipArchive;
		}

		public override void PutAuxiliaryFileEntry(string stName, Stream readableStream)
		{
			if (readableStream == null)
			{
				throw new ArgumentNullException("readableStream");
			}
			if (!readableStream.CanRead)
			{
				throw new ArgumentException("readableStream");
			}
			if (Callback == null)
			{
				Callback = APEnvironment.Engine.StartLengthyOperation();
			}
			Callback.NextTask(stName, -1, "");
			// The entry name gets a suffix, so "data" becomes "data.auxiliary"; the stream is
			// copied from its current position to its end.
			using (Stream compressedEntryStream = this._zipArchive.CreateEntry(stName + ".auxiliary").Open())
			{
				readableStream.CopyTo(compressedEntryStream);
			}
		}

		public override void PutAdditionalObjectProperty(Guid objectGuid, IObjectProperty property)
		{
			List<IObjectProperty> properties;
			// Properties for the same GUID accumulate in call order, and duplicates are kept.
			if (!AdditionalProperties.TryGetValue(objectGuid, out properties))
			{
				properties = new List<IObjectProperty>();
				AdditionalProperties[objectGuid] = properties;
			}
			properties.Add(property);
		}

		internal void FinishCallbackIfNeeded()
		{
			if (Callback != null)
			{
				Callback.Finish();
				Callback = null;
			}
		}
	}
}
