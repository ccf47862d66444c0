namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Drawing;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.TraceObject;
	using PELTELOR.ElreVia.Core;

	/// <summary>
	/// The TraceInputAssistantDrawSpaceItem contains the data of a specific drawspace (record) of a drawtrace.
	/// This item can be combined with TraceInputAssistantItem.
	/// </summary>
	public class TraceInputAssistantDrawSpaceItem : IInputAssistantItem
	{
		private IMetaObjectStub _mosTrace;
		private string _stQualifiedName = string.Empty;
		private string _stName = string.Empty;
		private string _stDrawSpace = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="PELTELOR.ElreVia.VisualEditor.TraceInputAssistantDrawSpaceItem"/> class.
		/// </summary>
		/// <param name="stName">The name of the associated TraceInputAssistantItem.</param>
		/// <param name="stQualifiedName">The full qualified name of the associated TraceInputAssistantItem.</param>
		/// <param name="stDrawSpace">The display name of this draw space.</param>
		/// <param name="mosTrace">The IMetaObjectStub for the trace.</param>
		/// <exception cref="System.ArgumentNullException">mosTrace is null.</exception>
		/// <exception cref="System.ArgumentException">mosTrace is not a trace object.</exception>
		public TraceInputAssistantDrawSpaceItem(string stName, string stQualifiedName, string stDrawSpace, IMetaObjectStub mosTrace)
		{
			if (mosTrace == null)
			{
				throw new ArgumentNullException("mosTrace");
			}

			// This is the same check as in TraceInputAssistantItem, so both kinds of item accept
			// the same stubs.
			if (!typeof(ITraceObject).IsAssignableFrom(mosTrace.ObjectType))
			{
				throw new ArgumentException("no trace object", "mosTrace");
			}

			_stName = stName;
			_stQualifiedName = stQualifiedName;
			_stDrawSpace = stDrawSpace;

			_mosTrace = mosTrace;
		}

		/// <summary>
		/// Gets a value indicating whether this TraceInputAssistantDrawSpaceItem is selectable.
		/// </summary>
		public bool Selectable
		{
			get { return true; }
		}

		/// <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantItemSupportsDocumentation.HtmlDocumentation"/>
		public string HtmlDocumentation
		{
			get { return null; }
		}

		/// <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantItem.GetItems"/>
		public IInputAssistantItem[] GetItems()
		{
			return null;
		}

		#region IInputAssistantItem Members

		/// <summary>
		/// Gets the name of this TraceInputAssistantDrawSpaceItem.
		/// </summary>
		public string Name
		{
			get { return _stDrawSpace; }
		}

		/// <summary>
		/// Gets the type of this TraceInputAssistantDrawSpaceItem.
		/// </summary>
		public string Type
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the icon of this TraceInputAssistantDrawSpaceItem.
		/// </summary>
		public Icon Icon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.TraceSmall.ico"); }
		}

		/// <summary>
		/// Gets the qualified name of this TraceInputAssistantDrawSpaceItem.
		/// </summary>
		public string QualifiedName
		{
			// This builds trace path, dot, record name, then "|" and the trace guid. For example
			// "T.Rec1|" followed by the guid.
			get { return _stQualifiedName + "." + _stDrawSpace + "|" + _mosTrace.ObjectGuid.ToString(); }
		}

		/// <summary>
		/// Gets the IMetaObjects for this TraceInputAssistantDrawSpaceItem (stores the appropriate trace object).
		/// </summary>
		public IMetaObjectStub TraceStub
		{
			get { return _mosTrace; }
		}
		#endregion
	}
}
