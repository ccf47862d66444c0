/*
 * Describes a plain library to add, by display name and optional namespace, and converts it to and
 * from the three-entry batch record {"AddLibraryInfo", library, namespace}.
 */
using System;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
	internal class AddLibraryInfo : AbstractAddInfo
	{
		public static readonly int NUM_BATCH_ARGUMENTS = 3;

		public string Library { get; private set; }

		public AddLibraryInfo(string library, string ns) : base(ns)
		{
			Library = library;
		}

		/// <summary>
		/// Requires exactly NUM_BATCH_ARGUMENTS entries; entry 0 is the type name and is not
		/// checked here, and entries 1 and 2 give Library and Namespace.
		/// </summary>
		public AddLibraryInfo(string[] batchCommand, string[] batchArguments) : base((string)null)
		{
			if (batchArguments == null)
				throw new ArgumentNullException("batchArguments");

			if (batchArguments.Length < NUM_BATCH_ARGUMENTS)
				throw new BatchTooFewArgumentsException(batchCommand, batchArguments.Length, NUM_BATCH_ARGUMENTS);

			if (batchArguments.Length > NUM_BATCH_ARGUMENTS)
				throw new BatchTooManyArgumentsException(batchCommand, batchArguments.Length, NUM_BATCH_ARGUMENTS);

			Library = batchArguments[1];
			Namespace = batchArguments[2];
		}

		public override string[] CreateBatchArguments()
		{
			return new string[]
				       {
					       "AddLibraryInfo",
					       Library,
					       Namespace
				       };
		}
	}
}
