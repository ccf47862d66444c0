/*
 * Builds an FBInstance element for a required library. The constructor validates and writes the FB
 * name, diagnostic name and base name. SetInitialize adds at most one Initialize child, and
 * AddCyclicCall appends any number of CyclicCall children. Each method name is syntax-checked
 * through the context before anything is written.
 */
using System;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class FBInstanceBuilder : BuilderBase, 
		IBuilderFB
	{
		NodeBuilder _xmlInitialize;

		#region IBuilderFB
		public FBInstanceBuilder(BuilderContext context, string stFBName, string stFbNameDiag, string stBasename)
			: base(context)
		{
			if (!_context.IsIdentifierSyntaxOk(stFBName, false, false, false))
				throw new ArgumentException("stFBName is not a correct IEC Identifier");
			// The base name and diagnostic name are checked with a different last flag than the FB
			// name. RequiredLibBuilder passes an empty string for whichever name is not given.
			if (!_context.IsIdentifierSyntaxOk(stBasename, false, false, true))
				throw new ArgumentException("stBasename is not a correct IEC Identifier");
			if (!_context.IsIdentifierSyntaxOk(stFbNameDiag, false, false, true))
				throw new ArgumentException("stFbNameDiag is not a correct IEC Identifier");

			_xmlElement = new NodeBuilder("FBInstance");
			// Empty or null names produce no attribute, so an instance may carry only fbnamediag.
			if (!string.IsNullOrEmpty(stFBName))
				_xmlElement.AddStringAttribute("fbname", stFBName);
			if (!string.IsNullOrEmpty(stFbNameDiag))
				_xmlElement.AddStringAttribute("fbnamediag", stFbNameDiag);
			if (stBasename != null && stBasename != "")
				_xmlElement.AddStringAttribute("basename", stBasename);

		}
		public void SetInitialize(string stMethodName)
		{
			if (!_context.IsIdentifierSyntaxOk(stMethodName, false, false, false))
				throw new ArgumentException("stMethodName is not a correct IEC Identifier");
			if (_xmlInitialize == null)
			{
				_xmlInitialize = new NodeBuilder("Initialize");
				_xmlInitialize.AddStringAttribute("methodName", stMethodName);
				// Prepending keeps Initialize before all CyclicCall children even if AddCyclicCall
				// ran first. The name check runs before the duplicate check, so a second call with
				// a bad name reports the syntax error.
				_xmlElement.PrependChild(_xmlInitialize);
			}
			else
				throw new ArgumentException("only one Initialize is allowed");
		}
		public void AddCyclicCall(string stMethodName, CallSpec whenToCall, TaskSpec task)
		{
			if (!_context.IsIdentifierSyntaxOk(stMethodName, false, false, false))
				throw new ArgumentException("stMethodName is not a correct IEC Identifier");
			string stWhenToCall;
			if (whenToCall == CallSpec.AfterReadInputs)
				stWhenToCall = "afterReadInputs";
			else if (whenToCall == CallSpec.AfterWriteOutputs)
				stWhenToCall = "afterWriteOutputs";
			else if (whenToCall == CallSpec.BeforeReadInputs)
				stWhenToCall = "beforeReadInputs";
			else if (whenToCall == CallSpec.BeforeWriteOutputs)
				stWhenToCall = "beforeWriteOutputs";
			else
				throw new ArgumentException("Unknown CallSpec");
			string stTask;
			// For example, AfterReadInputs with BusCycleTask gives whentocall afterReadInputs and
			// task #buscycletask. Unknown enum values throw before any node is built.
			if (task == TaskSpec.BusCycleTask)
				stTask = "#buscycletask";
			else if (task == TaskSpec.EachTask)
				stTask = "#eachtask";
            else if (task == TaskSpec.UserDefTask)
                stTask = "#userdeftask";
            else
				throw new ArgumentException("Unknown TaskSpec");

			NodeBuilder xmlElement = new NodeBuilder("CyclicCall");
			xmlElement.AddStringAttribute("methodname", stMethodName);
			xmlElement.AddStringAttribute("whentocall", stWhenToCall);
			xmlElement.AddStringAttribute("task", stTask);
			_xmlElement.AppendChild(xmlElement);
		}
		#endregion
	}
}
