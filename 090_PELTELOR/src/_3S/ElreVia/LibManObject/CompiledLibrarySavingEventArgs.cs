namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using System.IO;
	using System.Security.Cryptography;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;

	#region EventArgs / Eventhandler
	/// <summary>
	/// EventArgs for the <see cref="T:CompiledLibrarySavingEventHandler"/> event.
	/// </summary>
	[ReleasedClass]
	public abstract class CompiledLibrarySavingEventArgs : EventArgs
	{
		/// <summary>
		/// Stores the specified <paramref name="readableStream"/> in the library archive with the specified <paramref name="stName"/>.
		/// </summary>
		/// <param name="stName">Name for the file.</param>
		/// <param name="readableStream">Content of the file.</param>
		/// <exception cref="ArgumentNullException"><paramref name="stName"/> is <see langword="null"/> or an empty string, or <paramref name="readableStream"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException">A general error occured while reading from <paramref name="readableStream"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="stName"/> is not a valid archive name.</exception>
		/// <exception cref="IOException">An input output error occurred.</exception>
		/// <exception cref="InvalidOperationException">The library archive was not loaded in READWRITE mode.</exception>
		/// <exception cref="ObjectDisposedException">The library archive has beeen disposed.</exception>
		public abstract void PutAuxiliaryFileEntry(String stName, Stream readableStream);

		/// <summary>
		/// Puts the specified property to the property heap of this stored CompiledLibrary.
		/// </summary>
		/// <param name="objectGuid">The Guid of the object that the property should be stored to.</param>
		/// <param name="property">The property to put to the heap.</param>
		public abstract void PutAdditionalObjectProperty(Guid objectGuid, IObjectProperty property);

		/// <summary>
		/// Only stPath is checked; profile, reporter and strongName are stored even when null.
		/// </summary>
		protected CompiledLibrarySavingEventArgs(Int32 nProjectHandle, String stPath, Boolean bLegacyFormat, Profile profile, IArchiveReporter reporter, RSA strongName)
		{
			// An empty path is rejected with ArgumentNullException, the same way as null, and not
			// with ArgumentException.
			if (String.IsNullOrEmpty(stPath))
			{
				// This runs before any property is assigned, so a rejected path leaves no partly
				// built instance behind.
				throw new ArgumentNullException("stPath");
			}
			// Every property has a private setter, so these values are fixed for the lifetime of
			// the event args.
			ProjectHandle = nProjectHandle;
			Path = stPath;
			LegacyFormat = bLegacyFormat;
			Profile = profile;
			Reporter = reporter;
			StrongName = strongName;
		}

		/// <summary>
		/// The projecthandle.
		/// 0 if not open.
		/// </summary>
		public Int32 ProjectHandle { get; private set; }

		/// <summary>
		/// While creating the CompiledLibrary, use the old format, withouth version and archive guid.
		/// This case is assumed if the VersionAndGuid property cannot be fetched.
		/// </summary>
		public Boolean LegacyFormat { get; private set; }

		/// <summary>
		/// Where to export the library.
		/// </summary>
		public String Path { get; private set; }

		/// <summary>
		/// The target profile to use while compiling the project.
		/// </summary>
		public Profile Profile { get; private set; }

		/// <summary>
		/// Handed to the archive writer for progress and problem reports; it may be null because
		/// the constructor does not check it.
		/// </summary>
		public IArchiveReporter Reporter { get; private set; }
		
		/// <summary>
		/// Key used to strong-name the compiled library; null is accepted here.
		/// </summary>
		public RSA StrongName { get; private set; }
	}
	#endregion
}
