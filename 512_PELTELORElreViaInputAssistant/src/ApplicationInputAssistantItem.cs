/*
 * Represents an application node in the input assistant that has no comment, documentation, type
 * or prefix of its own and cannot be selected. Its only real work is passing IntelliSense requests
 * on to the child items the base class supplies.
 */
#define CODE_ANALYSIS

using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using Object = System.Object;
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
	#region internal class ApplicationInputAssistantItem
	internal class ApplicationInputAssistantItem : InputAssistantItemBase
	{
		public ApplicationInputAssistantItem(string stName, string stQualifiedName)
			: base(null, stName, stQualifiedName, false)
		{
		}

		public override string Comment
		{
			get { return string.Empty; }
		}

		public override string HtmlDocumentation
		{
			get { return null; }
		}

		public override Icon Icon
		{
			get { return s_icon; }
		}

		/// <summary>
		/// Loaded once, when the type is first used, and shared by every instance.
		/// </summary>
		static private Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(ApplicationInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.ApplicationSmall.ico");

		/// <summary>
		/// A null access path adds nothing. Otherwise each non-null child writes its own entries
		/// into the shared dictionary, so the children decide the keys and any overwrites.
		/// </summary>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null)
				return;

			foreach (IInputAssistantItem2 item in GetItems())
				if (item != null)
					item.AddIntelliSenseItems(stAccessPath, items);
		}

		#region IInputAssistantItem Members
		/// <summary>
		/// This attribute is kept only because CODE_ANALYSIS is defined at the top of the file. The
		/// setter discards its value, so Selectable stays false.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Blocker Code Smell", "S3237:\"value\" parameters should be used", Justification = "We do not know the usage")]
		public override bool Selectable
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public override string Type
		{
			get
			{
				return null;
			}
		}
		#endregion
        #region IInputAssistantItem2 Members

        #region FillChildren
        /// <summary>
        /// Left empty, so this node fills no children itself.
        /// </summary>
        public override void FillChildren()
		{
		}
		#endregion
		#region GetFlag
		public override bool GetFlag(ItemFlags itemFlag)
		{
			return false;
		}
		#endregion
		
		public override string GVLPrefix 
		{
			get { return null; }
		}

		#endregion
	}
	#endregion
}
