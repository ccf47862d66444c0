namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Drawing;

	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.TraceObject;

	/// <summary>
	/// The TraceInputAssistantItem contains all records of a certain trace.
	/// This item can be combined with TraceInputAssistantDrawSpaceItem.
	/// </summary>
	public class TraceInputAssistantItem : IInputAssistantItem
	{
		private IMetaObjectStub _mosTrace;
		private IInputAssistantItem[] _childs;
		private string _stQualifiedName = string.Empty;
		private string _stName = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="PELTELOR.ElreVia.VisualEditor.TraceInputAssistantItem"/> class.
		/// </summary>
		/// <param name="stName">The name of this trace.</param>
		/// <param name="stQualifiedName">The full qualified name of this trace.</param>
		/// <param name="mosTrace">The IMetaObjectStub for the trace.</param>
		/// <exception cref="System.ArgumentNullException">mosTrace is null.</exception>
		/// <exception cref="System.ArgumentException">mosTrace is not a trace object.</exception>
		public TraceInputAssistantItem(string stName, string stQualifiedName, IMetaObjectStub mosTrace)
		{
			// Both checks run before any field is set, so an item never holds a missing or
			// non-trace stub.
			if (mosTrace == null)
			{
				throw new ArgumentNullException("mosTrace");
			}

			if (!typeof(ITraceObject).IsAssignableFrom(mosTrace.ObjectType))
			{
				throw new ArgumentException("no trace object", "mosTrace");
			}

			_stName = stName;
			_stQualifiedName = stQualifiedName;

			_mosTrace = mosTrace;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PELTELOR.ElreVia.VisualEditor.TraceInputAssistantItem"/> class.
		/// </summary>
		/// <param name="stName">The name of this trace.</param>
		/// <param name="mosTrace">The IMetaObjectStub for the trace.</param>
		/// <exception cref="System.ArgumentNullException">mosTrace is null.</exception>
		/// <exception cref="System.ArgumentException">mosTrace is not a trace object.</exception>
		public TraceInputAssistantItem(string stName, IMetaObjectStub mosTrace)
			: this(stName, string.Empty, mosTrace)
		{
		}

		/// <summary>
		/// Gets a value indicating whether this TraceInputAssistantItem is selectable.
		/// </summary>
		public bool Selectable
		{
			get { return false; }
		}

		/// <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantItemSupportsDocumentation.HtmlDocumentation"/>
		public string HtmlDocumentation
		{
			get { return null; }
		}

		/// <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantItem.GetItems"/>
		public IInputAssistantItem[] GetItems()
		{
			// The children are built on first use and then reused. If no records were found,
			// _childs stays null and the lookup runs again on the next call.
			if (_childs == null)
			{
				IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(_mosTrace.ProjectHandle, _mosTrace.ObjectGuid);
				// ITraceObject6 is tested before ITraceObject5. An object implementing both gets
				// only the single Record entry.
				if (metaObj.Object is ITraceObject6)
				{
					ITraceObject6 traceObj = (ITraceObject6)metaObj.Object;
					// A trace with no Record gives no children at all.
					if (traceObj.Record != null)
					{
						_childs = new TraceInputAssistantDrawSpaceItem[]
							{ new TraceInputAssistantDrawSpaceItem(_stName, _stQualifiedName, traceObj.Record.stRecordName, _mosTrace) };
					}
				}
				else if (metaObj.Object is ITraceObject5)
				{
					ITraceObject5 traceObj = (ITraceObject5)metaObj.Object;
					int nCount = traceObj.RecordList.Count;
					if (nCount > 0)
					{
						_childs = new TraceInputAssistantDrawSpaceItem[nCount];
						for (int i = 0; i < nCount; i++)
						{
							_childs[i] = new TraceInputAssistantDrawSpaceItem(_stName, _stQualifiedName, traceObj.RecordList[i].stRecordName, _mosTrace);
						}
					}
				}
			}
			return _childs;
		}

		#region IInputAssistantItem Members

		/// <summary>
		/// Gets the name of this TraceInputAssistantItem.
		/// </summary>
		public string Name
		{
			// Name returns the qualified name when one is set, else _stName, so the list shows the full path.
			get { return string.IsNullOrEmpty(_stQualifiedName) ? _stName : _stQualifiedName; }
		}

		/// <summary>
		/// Gets the type of this TraceInputAssistantItem.
		/// </summary>
		public string Type
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the icon of this TraceInputAssistantItem.
		/// </summary>
		public Icon Icon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.TraceSmall.ico"); }
		}

		/// <summary>
		/// Gets the qualified name of this TraceInputAssistantItem.
		/// </summary>
		public string QualifiedName
		{
			// The object guid after the "|" tells apart traces that share a qualified name.
			get { return _stQualifiedName + "|" + _mosTrace.ObjectGuid.ToString(); }
		}

		/// <summary>
		/// Gets the IMetaObjects for this TraceInputAssistantItem (stores the appropriate trace object).
		/// </summary>
		public IMetaObjectStub TraceStub
		{
			get { return _mosTrace; }
		}

		#endregion
	}
}
