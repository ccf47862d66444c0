/*
 * Turns a library picked in the library browser into a description of what to add to a project,
 * and converts such descriptions to and from flat string arrays for batch commands. CreateAddInfo
 * picks a placeholder entry or a plain library entry. It checks, in order, the library's own
 * placeholder value, its container and interface flags, and a placeholder defined by the target
 * settings of the device above the object. ParseBatchArgumentsList cuts a flat argument array into
 * records, each starting with a type name that fixes its length, and ParseBatchArguments builds
 * one object per record; CreateBatchArguments on a subclass produces such a record again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ProjectInfoObject;


namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
	public abstract class AbstractAddInfo
	{
		public string Namespace { get; protected set; }

		protected AbstractAddInfo(string ns)
		{
			Namespace = ns;
		}

		/// <summary>
		/// Maps both null and "" to null, so a blank batch entry reads the same as a missing one.
		/// </summary>
		private static string ReplaceEmptyWithNull(string input)
		{
			if (string.IsNullOrEmpty(input))
				return null;
			return input;
		}

		/// <summary>
		/// Always returns a new AddPlaceholderInfo or AddLibraryInfo; the first rule that matches
		/// wins.
		/// </summary>
		public static AbstractAddInfo CreateAddInfo(int projectHandle, Guid objectGuid, 
			LibrarySelectionInfo selectionInfo)
		{
			string stName;
			string stNamespace;
			string stPlaceholder;
			string stTarget;
			string stPlaceholderDefinition;
			
			Common.ParseDisplayName(selectionInfo.LibraryDisplayName, out stName, out ILibraryVersion _ , out stNamespace);
			// Name used for placeholder and interface entries, with the version replaced by a
			// wildcard: name "Util" and namespace "ut" give "Util, * (ut)".
			string stPlaceholderLibraryName = string.Format("{0}, * ({1})", stName, stNamespace);

            IProjectInfoObject pio = selectionInfo.Library.ProjectInfo;
            // A null ProjectInfo leaves stPlaceholder null, and the IsBoolFlagSet calls below then
            // return false, so such a library falls through to the device checks.
            stPlaceholder = pio?.GetValue("Placeholder") as string;
			if (stPlaceholder != null)
			{
				// The concrete library name is passed only when the placeholder does not yet
				// resolve in the owning application; a placeholder that already resolves is added
				// without naming a library.
				return new AddPlaceholderInfo(stPlaceholder, stPlaceholderLibraryName, 
					IsPlaceholderDefined(projectHandle, objectGuid, stPlaceholder)
						? null : selectionInfo.LibraryDisplayName, null);
			}

			if(pio.IsBoolFlagSet("IsContainerLibrary"))
			{
				return new AddLibraryInfo(selectionInfo.LibraryDisplayName, null);
			}

			if(pio.IsBoolFlagSet("IsInterfaceLibrary"))
			{
				return new AddLibraryInfo(stPlaceholderLibraryName, null);
			}

			// Each step accepts a null from the one before, so an object that is not under a
			// device ends with devSettings null, which is passed on as is.
			IMetaObjectStub parentObjectOfDevice = Common.GetParentDeviceObject(projectHandle, objectGuid);
			IDeviceIdentification devIdent =
				parentObjectOfDevice != null ? Common.GetDeviceIdentification(parentObjectOfDevice) : null;
			ITargetSettings devSettings = 
				devIdent != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent) : null;

			if(Common.FindPlaceholderForLibrary(devSettings, selectionInfo.LibraryDisplayName, 
				out stTarget, out stPlaceholderDefinition, out stNamespace))
			{
				// stNamespace now holds the namespace found with the placeholder, while
				// stPlaceholderLibraryName was already built from the namespace parsed out of the
				// display name.
				return new AddPlaceholderInfo(stTarget, stPlaceholderLibraryName, null, stNamespace);
			}

			return new AddLibraryInfo(selectionInfo.LibraryDisplayName, null);

		}

		/// <summary>
		/// True when the library loader resolves the placeholder for the application that owns the
		/// object; with no owning application it resolves against Guid.Empty.
		/// </summary>
		private static bool IsPlaceholderDefined(int projectHandle, Guid objectGuid, string placeholder)
		{
			IMetaObjectStub app = APEnvironment.ObjectMgrUtilities.FindOwningObject(projectHandle,
				objectGuid, typeof(IApplicationObject));

			string stPlaceholderType;
			bool bNeedsResolution;

			return APEnvironment.LibraryLoader.ResolvePlaceholderLibrary(projectHandle,
                app != null ? app.ObjectGuid : Guid.Empty, placeholder, null, true,
				APEnvironment.LibraryLoader.DefaultPlaceholderResolverTypeGuid, out stPlaceholderType,
				out bNeedsResolution) != null;
		}

		/// <summary>
		/// Example: {"AddLibraryInfo","A","ns","AddLibraryInfo","B",""} yields two AddLibraryInfo
		/// records, the second with a null namespace. An empty array or an unknown first entry
		/// gives null, but an unknown type name later on throws.
		/// </summary>
		public static IEnumerable<AbstractAddInfo> ParseBatchArgumentsList(string[] batchCommand, string[] batchArguments)
		{
			if (batchArguments == null)
				throw new ArgumentNullException("batchArguments");

			if (batchArguments.Length == 0)
				return null;

			if (batchArguments.Length >= 1 && GetNumberOfBatchArguments(batchArguments[0]) == 0)
				return null;

			var res = new List<AbstractAddInfo>();
			var lst = batchArguments.Select(ReplaceEmptyWithNull).ToList();
			try
			{
				while (lst.Count > 0)
				{
					int n = GetNumberOfBatchArguments(lst[0]);
					if (n == 0)
						throw new ArgumentException("Unknown batch command '" + lst[0] + "'");


					// GetRange throws ArgumentOutOfRangeException when fewer than n entries
					// remain; the catch below reports that as an ArgumentException.
					var args = lst.GetRange(0, n).ToArray();
					AbstractAddInfo info = ParseBatchArguments(batchCommand, args);
					res.Add(info);
					lst.RemoveRange(0, n);
				}
			}
			catch(ArgumentOutOfRangeException)
			{
				throw new ArgumentException("batchArguments");
			}
			return res;
		}

		/// <summary>
		/// Record length for each known type name; 0 marks an unknown name.
		/// </summary>
		private static int GetNumberOfBatchArguments(string batchCommand)
		{
			switch (batchCommand)
			{
				case ("AddPlaceholderInfo"):
					return AddPlaceholderInfo.NUM_BATCH_ARGUMENTS;
				case ("AddLibraryInfo"):
					return AddLibraryInfo.NUM_BATCH_ARGUMENTS;
				default:
					return 0;
			}
		}
		/// <summary>
		/// Dispatches on the first entry, and the subclass constructor checks the count and reads
		/// the rest; an unknown name gives null.
		/// </summary>
		public static AbstractAddInfo ParseBatchArguments(string[] batchCommand, string[] batchArguments)
		{
			if (batchArguments == null)
				throw new ArgumentNullException("batchArguments");

			if (batchArguments.Length == 0)
				return null;

			switch (batchArguments[0])
			{
				case ("AddPlaceholderInfo"):
					return new AddPlaceholderInfo(batchCommand, batchArguments);
				case ("AddLibraryInfo"):
					return new AddLibraryInfo(batchCommand, batchArguments);
				default:
					return null;
			}
		}

		public abstract string[] CreateBatchArguments();
	}

    public static class ProjectInfoExtensions
    {
        /// <summary>
        /// True only for a boxed bool true; a null object, a missing value or a value of another
        /// type counts as unset.
        /// </summary>
        public static bool IsBoolFlagSet(this IProjectInfoObject pio, string stFlagName)
        {
            var o = pio?.GetValue(stFlagName);
            return o is bool f && f;
        }
    }
}
