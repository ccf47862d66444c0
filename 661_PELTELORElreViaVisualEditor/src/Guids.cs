/*
 * Fixed identifiers for the editor's commands, view factories, structured views and project info
 * object. It also makes a one-time choice between two property view factories, based on whether
 * APEnvironment.TryCreatePropertyView2NodeItemFactory returns an object.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Abstract and static-only, so it is never instantiated.
	/// </summary>
	internal abstract class Guids
	{
		public static readonly Guid EditUndo = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		public static readonly Guid EditRedo = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		public static readonly Guid EditCut = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		public static readonly Guid EditCopy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		public static readonly Guid EditPaste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		public static readonly Guid EditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		public static readonly Guid EditSelectAll = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

		public static readonly Guid ToolboxViewFactory = new Guid("{1C243B97-28C7-494b-BF6C-4B158342FA86}");
		public static readonly Guid TagToolboxViewFactory = new Guid("{bb2ddb9f-7490-4702-962c-e63194e7bd94}");

		public static readonly Guid VisualPropertyGuid = new Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}");
		internal static readonly Guid StructuredViewDevices =
			new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		internal static readonly Guid StructuredViewPous = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		internal static readonly Guid ProjectInfoObjectGuid = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

		/// <summary>
		/// Both factory guids are private; callers use EffectivePropertyViewFactoryGuid instead of
		/// choosing between them.
		/// </summary>
		private static readonly Guid PropertyViewFactory = new Guid("{458169A4-3ABD-4340-AB70-8B75496D76AA}");

		private static readonly Guid PropertyView2Factory = new Guid("{27714325-70fe-4311-a98c-f608f40ccebd}");

		/// <summary>
		/// Evaluated on first use and cached by Lazy&lt;T&gt; for the lifetime of the static field,
		/// so a factory that becomes creatable later is not picked up.
		/// </summary>
		private static readonly Lazy<bool> s_usingPropertyView2 = new Lazy<bool>(() => APEnvironment.TryCreatePropertyView2NodeItemFactory() != null);

		/// <summary>
		/// Depends on the cached check above: a null result gives PropertyViewFactory, and any
		/// object gives PropertyView2Factory.
		/// </summary>
		private static readonly Lazy<Guid> s_EffectivePropertyViewFactoryGuid = new Lazy<Guid>(() => s_usingPropertyView2.Value ? PropertyView2Factory : PropertyViewFactory);

		/// <summary>
		/// Gets the property view factory actually used.
		/// </summary>
		internal static Guid EffectivePropertyViewFactoryGuid
		{
			get { return s_EffectivePropertyViewFactoryGuid.Value; }
		}
	}
}
