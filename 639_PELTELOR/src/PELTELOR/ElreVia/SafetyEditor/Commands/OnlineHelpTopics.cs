/*
 * Gathers online help URLs for the platform command with a given Guid. If the command supplies its
 * own URLs, they are returned unchanged. Otherwise the URLs come from topic attributes on the
 * command's class, or failing that from default-topic attributes on the command's assembly.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.SafetyEditor.Commands
{
	internal static class OnlineHelpTopics
	{
		internal static IEnumerable<string> GetOriginalCommandOnlineHelpUrls(Guid originalCmdGuid)
		{
			ICommand originalCmd = APEnvironment.Engine.CommandManager.GetCommand(originalCmdGuid);
			List<string> helpTopics = new List<string>();

			IHasAssociatedOnlineHelpTopic2 hasAssocHelpTopic2 = originalCmd as IHasAssociatedOnlineHelpTopic2;
			if(originalCmd != null && hasAssocHelpTopic2 != null)
			{
				// The command's own list takes precedence, and no attributes are read in that
				// case.
				return hasAssocHelpTopic2.GetOnlineHelpUrls();
			}

			if(originalCmd != null)
			{
				Attribute[] attributes = Attribute.GetCustomAttributes(originalCmd.GetType(), typeof(AssociatedOnlineHelpTopicAttribute), true);
				if(attributes != null && attributes.Length != 0)
				{
					foreach(Attribute attribute in attributes)
					{
						if(attribute is AssociatedOnlineHelpTopicAttribute)
						{
							helpTopics.Add(((AssociatedOnlineHelpTopicAttribute)attribute).Url);
						} // if
					} // foreach
				}

				// The assembly-wide defaults are used only when the class carries no topic
				// attribute. An unknown Guid or a command without attributes gives an empty list.
				if(helpTopics.Count <= 0)
				{
					attributes = Attribute.GetCustomAttributes(originalCmd.GetType().Assembly, typeof(AssociatedOnlineHelpDefaultTopicAttribute));
					if(attributes != null && attributes.Length != 0)
					{
						foreach(Attribute attrib in attributes)
						{
							if(attrib is AssociatedOnlineHelpDefaultTopicAttribute)
							{
								helpTopics.Add(((AssociatedOnlineHelpDefaultTopicAttribute)attrib).Url);
							} // if
						} // foreach
					}
				}
			}

			return helpTopics;
		}
	}
}
