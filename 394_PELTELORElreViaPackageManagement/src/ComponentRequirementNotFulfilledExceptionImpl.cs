/*
 * Exception that records, by number, which component was deselected and which component still
 * requires it within one package installation context. Its user-facing text is built from those
 * numbers only when Message is read.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class ComponentRequirementNotFulfilledExceptionImpl : ComponentRequirementNotFulfilledException
	{
		internal ComponentRequirementNotFulfilledExceptionImpl(PackageInstallationContext context, int nDeselected, int nRequiredBy)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			
			_context = context;
			_nDeselected = nDeselected;
			_nRequiredBy = nRequiredBy;
		}

		public override IPackageInstallationContext Context { get { return _context; } }
		public override int Deselected { get { return _nDeselected; } }
		public override int RequiredBy { get { return _nRequiredBy; } }
		public override string Message
		{
			get
			{
				// Both numbers are resolved through the context's package at read time. The
				// resource text receives the deselected component's localized name first and the
				// requiring component's name second.
				IComponent depComponent = _context.Package.FindComponent(_nDeselected);
				IComponent component = _context.Package.FindComponent(_nRequiredBy);
				return string.Format(
					Properties.Resources.RequirementNotFulfilled, 
					depComponent.Name.LocalizedString, 
					component.Name.LocalizedString);
			}
		}

		private PackageInstallationContext _context;
		private int _nDeselected;
		private int _nRequiredBy;
	}
}
