/*
 * Gives the logging code static access to the object manager, message service, user management,
 * engine and binary archive reader and writer, all taken from one DependencyBag built on first
 * use. The properties return the instance a shared provider holds, while the two Create methods
 * call their provider's Create on every call.
 */
using System;

namespace PELTELOR.ElreVia.Logging
{
	static class APEnvironment
	{
		/// <summary>
		/// Lazy defers building the bag, and so the dependency injection it runs, until a member is
		/// first read; its default mode lets only one thread run the factory.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.Objects.IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.Objects.IArchiveWriter CreateBinaryArchiveWriter()
		{
			return s_bag.Value.BinaryArchiveWriterProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateBinaryArchiveReader()
		{
			return s_bag.Value.BinaryArchiveReaderProvider.Create();
		}

		public static PELTELOR.ElreVia.UserManagement.IUserManagement UserManagement
		{
			get { return s_bag.Value.UserManagementProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}
	}
}
