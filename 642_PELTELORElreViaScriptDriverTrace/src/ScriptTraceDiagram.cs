/*
 * Wraps one diagram of a trace object for scripts. The diagram instance it was created with serves
 * only as a lookup key. Each read finds that instance with IndexOf in the diagram list of the
 * object's current readable record and returns the entry at that index. Each write does the same
 * lookup on a Modifyable of the trace object, applies the change and then commits. The y_axis and
 * variables properties build new wrappers on every access, and these route back through the same
 * lookups.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
	using PELTELOR.ElreVia.ScriptEngine;
	using PELTELOR.ElreVia.TraceObject;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.ScriptDriverTraceObject.Utilities;

	public class ScriptTraceDiagram
	{
		readonly ITraceDiagram traceDiagram;
		internal readonly ScriptTraceObject scriptTraceObject;

		private ScriptTraceDiagram(ScriptTraceObject scriptTraceObject, ITraceDiagram traceDiagram)
		{
			this.scriptTraceObject = scriptTraceObject;
			this.traceDiagram = traceDiagram;
		}

		internal static ScriptTraceDiagram CreateScriptTraceDiagram(ScriptTraceObject scriptTraceObject, ITraceDiagram traceDiagram)
		{
			return new ScriptTraceDiagram(scriptTraceObject, traceDiagram);
		}

		internal T GetReadable<T>() where T:ITraceDiagram
		{
			return this.GetDiagramChecked<T>(this.scriptTraceObject.GetReadable());
		}

		/// <summary>
		/// Locates the stored diagram with IndexOf on the given object's list; if the diagram is no
		/// longer present, IndexOf yields -1 and the list is then indexed with -1.
		/// </summary>
		internal T GetDiagramChecked<T>(ITraceObject6 traceObject)  where T:ITraceDiagram
		{
			var diagrams = (IList<ITraceDiagram>)(traceObject.Record as ITraceRecord6).Diagrams;
			var idx = diagrams.IndexOf(this.traceDiagram);
			// The cast throws InvalidCastException when the stored diagram does not implement the
			// requested T, for example ITraceDiagram2 for visible.
			return (T)diagrams[idx];
		}

		/// <summary>
		/// Commit is reached only if modify returns normally; if modify throws, the using block
		/// disposes the Modifyable without committing.
		/// </summary>
		internal void Modify<T, O>(Action<T, O> modify)  where T:ITraceDiagram where O:class,ITraceObject6
		{
			using (var o = new Modifyable<O>(this.scriptTraceObject))
			{
				var diagram = this.GetDiagramChecked<T>(o.Object);
				modify(diagram, o.Object);
				o.Commit();
			}
		}

		public long background_color
		{
			get
			{
				return GetReadable<ITraceDiagram>().Appearance.DiagramSettings.BgColor.FromColor();
			}

			set
			{
				Modify<ITraceDiagram, ITraceObject6>((d, o) => d.Appearance.DiagramSettings.BgColor = value.FromBigIntArgb());
			}
		}

		public long background_color_sel
		{
			get
			{
				return GetReadable<ITraceDiagram>().Appearance.DiagramSettings.BgColorSel.FromColor();
			}

			set
			{
				Modify<ITraceDiagram, ITraceObject6>((d, o) => d.Appearance.DiagramSettings.BgColorSel = value.FromBigIntArgb());
			}
		}

		/// <summary>
		/// A new axis wrapper is built on each access, and it reads and writes this diagram's
		/// YAxisDefault.
		/// </summary>
		public ScriptAxisSettings y_axis
		{
			get
			{
				return ScriptAxisSettings.CreateScriptAxisSettings(new AxisSettingsWrapperTraceDiagram(this));
			}
		}

		public ScriptTraceDiagramVariableCollection variables
		{
			get
			{
				return ScriptTraceDiagramVariableCollection.CreateScriptTraceDiagramVariableCollection(this.scriptTraceObject, this);
			}
		}

		public string name
		{
			get
			{
				return this.GetReadable<ITraceDiagram>().Name;
			}

			set
			{
				this.Modify<ITraceDiagram, ITraceObject6>((d, o)=>d.Name = value);
			}
		}

		public bool can_rename
		{
			get
			{
				return this.GetReadable<ITraceDiagram>().CanRename;
			}
		}

		public bool visible
		{
			get
			{
				return this.GetReadable<ITraceDiagram2>().Visible;
			}

			set
			{
				this.Modify<ITraceDiagram2, ITraceObject6>((d, o) => d.Visible = value);
			}
		}

		/// <summary>
		/// Adds the variable through the variables collection, then sets visible on the returned
		/// wrapper as a separate step; the default of true applies when the caller omits visible.
		/// </summary>
		public ScriptTraceDiagramVariable add_diagram_variable(ScriptTraceVariable variable, bool visible=true)
		{
			var result = this.variables.add(variable);
			result.visible = visible;
			return result;
		}
	}

	/// <summary>
	/// Adapts a diagram to IAxisSettingsContainer so that ScriptAxisSettings edits the diagram's
	/// YAxisDefault. Each change runs through the owner's Modify and is committed to the trace
	/// object.
	/// </summary>
	internal class AxisSettingsWrapperTraceDiagram : IAxisSettingsContainer
	{
		readonly ScriptTraceDiagram _owner;

		public AxisSettingsWrapperTraceDiagram(ScriptTraceDiagram owner)
		{
			_owner = owner;
		}

		public IAxisSettings2 GetReadableAxisSettings()
		{
			return _owner.GetReadable<ITraceDiagram>().Appearance.YAxisDefault;
		}

		public void ModifyAxisSettings(Action<IAxisSettings2> modifier)
		{
			_owner.Modify<ITraceDiagram, ITraceObject6>((d, o) => modifier.Invoke(d.Appearance.YAxisDefault));
		}
	}

}
