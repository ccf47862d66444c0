/*
 * Takes a project handle and a searching object Guid in Initialize, and derives the current target
 * providers as an array.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface ITargetProvidersSearcher
	{
		void Initialize(int nProjectHandle, Guid gdSearchingObject);
		IAvailableTargetProvider[] DeriveCurrentTargetProviders();
	}
}
