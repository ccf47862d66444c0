/*
 * Presents the diagram list in a trace object's record to scripts as an indexable, enumerable
 * collection, with Python-style __len__ and __contains__. Reads go to the current readable record.
 * Every change runs against a Modifyable of the trace object and is then committed. Items are
 * ScriptTraceDiagram wrappers created on demand, and they find their underlying diagram again by
 * lookup each time they are used. For that reason the indexer setter accepts only wrappers that
 * belong to this same trace object.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
	using PELTELOR.ElreVia.ScriptEngine;
	using PELTELOR.ElreVia.TraceObject;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using PELTELOR.ElreVia.ScriptDriverTraceObject.Utilities;

	public class ScriptTraceDiagramCollection : IEnumerable<ScriptTraceDiagram>
	{
		readonly ScriptTraceObject scriptTraceObject;

		private ScriptTraceDiagramCollection(ScriptTraceObject scriptTraceObject)
		{
			this.scriptTraceObject = scriptTraceObject;
		}

		internal static ScriptTraceDiagramCollection CreateScriptTraceDiagramCollection(ScriptTraceObject scriptTraceObject)
		{
			return new ScriptTraceDiagramCollection(scriptTraceObject);
		}

		/// <summary>
		/// Because this is an iterator, the diagram list is fetched on the first MoveNext, not when
		/// GetEnumerator is called. A new wrapper is created for each entry.
		/// </summary>
		public IEnumerator<ScriptTraceDiagram> GetEnumerator()
		{
			var diagrams = (this.scriptTraceObject.GetReadable().Record as ITraceRecord6).Diagrams;
			foreach (ITraceDiagram diagram in diagrams)
			{
				yield return ScriptTraceDiagram.CreateScriptTraceDiagram(this.scriptTraceObject, diagram);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		void Modify<O>(Action<ITraceDiagramCollection, O> modify) where O : class, ITraceObject6
		{
			using (var o = new Modifyable<O>(this.scriptTraceObject))
			{
				modify((o.Object.Record as ITraceRecord6).Diagrams, o.Object);
				o.Commit();
			}
		}

		ITraceDiagramCollection GetReadable()
		{
			return (this.scriptTraceObject.GetReadable().Record as ITraceRecord6).Diagrams;
		}

		public ScriptTraceDiagram this[int index] {
			get
			{
				var legacyDiagram = this.GetReadable();
				return ScriptTraceDiagram.CreateScriptTraceDiagram(this.scriptTraceObject, legacyDiagram[index]);
			}

			set
			{
				// If the legacy diagram object was not created by this DiagramCollection, then index is meaningless and the RemoveAt below would crash or create arbitrary inconsistent states.
				if (value.scriptTraceObject.objectGuid == this.scriptTraceObject.objectGuid && value.scriptTraceObject.projectHandle == this.scriptTraceObject.projectHandle)
				{
					// The incoming wrapper's diagram is resolved against the object being
					// modified, so the entry stored at index is the instance from that object.
					this.Modify<ITraceObject6>((l, o) => l[index] = value.GetDiagramChecked<ITraceDiagram>(o));
				}
				else
				{
					throw new InvalidOperationException("ScriptTraceDiagram could not be inserted into ScriptTraceDiagramCollection, because it was not created as part of this TraceObject.");
				}
			}
		}

		public ScriptTraceDiagram add()
		{
			// This check runs before any Modifyable is opened.
			scriptTraceObject.CheckApplicationtraceonlyAction();
			using (var o = new Modifyable<ITraceObject7>(this.scriptTraceObject))
			{
				// The new diagram is added to the record of the object being modified; the
				// returned wrapper keeps that same instance as its lookup key.
				var diagram = APEnvironment.CreateTraceDiagram();

				(o.Object.Record as ITraceRecord6).Diagrams.Add(diagram);
				o.Commit();
				// Returning from inside the using block still disposes the Modifyable, which
				// happens after Commit.
				return ScriptTraceDiagram.CreateScriptTraceDiagram(scriptTraceObject, diagram);
			}
		}

		public int __len__()
		{
			return this.GetReadable().Count;
		}

		public void remove(int index)
		{
			// If RemoveAt throws, for example on an out-of-range index, Commit is skipped.
			this.Modify<ITraceObject6>((l, o) => l.RemoveAt(index));
		}

		public void remove(ScriptTraceDiagram diagram)
		{
			// The diagram is resolved against the object being modified, so Remove receives the
			// instance actually held in that list.
			this.Modify<ITraceObject6>((l, o) => l.Remove(diagram.GetDiagramChecked<ITraceDiagram>(o)));
		}

		public void clear()
		{
			this.Modify<ITraceObject6>((l, o) => l.Clear());
		}

		/// <summary>
		/// The wrapper's diagram is first resolved from the readable record, so a wrapper whose
		/// diagram is no longer present fails in that lookup rather than reaching IndexOf here.
		/// </summary>
		public int index_of(ScriptTraceDiagram diagram)
		{
			return this.GetReadable().IndexOf(diagram.GetReadable<ITraceDiagram>());
		}

		public bool __contains__(ScriptTraceDiagram diagram)
		{
			return this.contains(diagram);
		}

		public bool contains(ScriptTraceDiagram diagram)
		{
			return this.GetReadable().Contains(diagram.GetReadable<ITraceDiagram>());
		}
	}
}
