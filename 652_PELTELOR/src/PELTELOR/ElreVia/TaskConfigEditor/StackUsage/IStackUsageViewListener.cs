/*
 * Adds to the common view contract and the user interactions: code generation notifications, which
 * refresh the table, and source navigation for a node.
 */
using System;

using PELTELOR.ElreVia.TaskConfig.StackUsage;
using PELTELOR.ElreVia.TaskConfigEditor.Common;
using PELTELOR.ElreVia.TaskConfigEditor.TaskGroups;

namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{
	public interface IStackUsageViewListener : ITaskConfigViewListener, IStackUsageProcessingLogicTestAutomationSupport, IStackUsageUserInteractions
	{
		void AfterGenerateCode( Guid applicationGuid );
		bool ShowSourcePosition( StackUsageNode node );
		void AfterUnsuccessfulGenerateCode( Guid applicationGuid );
	}
}
