/*
 * Keeps a single DependencyBag, created lazily the first time s_bag is read.
 */
using System;


namespace PELTELOR.ElreVia.UndoManager
{
	static class APEnvironment
	{
		private static readonly Lazy<DependencyBag> s_bag
			= new Lazy<DependencyBag>(() => new DependencyBag());
	}
}
