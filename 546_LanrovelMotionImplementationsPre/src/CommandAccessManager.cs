/*
 * Decides whether the session's user role may run a given command, using per-role rules read once
 * from an XML file. Initialize stores the session and calls Configure, which parses the file into
 * CommandAccessRule objects keyed by role name. ValidateAccess then maps the session permission to
 * a role string, asks the session's ICommandManager for the command's view, and checks that view
 * and command name against the role's rule. Initialize must run before ValidateAccess, because the
 * session field stays null until then.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

using Environment = Lanrovel.Motion.Common.Environment;

using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Presenter;


namespace Lanrovel.Motion.Implementations.Presenter
{
	public class CommandAccessManager : ICommandAccessManager, IManager
	{
		private IPresenterSession session;
		private bool initialized;
		/// <summary>
		/// Role name to its rule. Only Configure fills it, so a role missing from the file has no
		/// entry and ValidateAccess returns false for it.
		/// </summary>
		private readonly Dictionary<string, CommandAccessRule> commandAccessByUserRoles = new Dictionary<string, CommandAccessRule>();
		
		public void Initialize(IPresenterSession session)
		{
			// Later calls return here and keep the first session. The flag is set only after
			// Configure returns, so if loading throws, the manager stays uninitialized.
			if (initialized)
			{
				return;
			}

			this.session = session;
			this.Configure();
			this.initialized = true;
		}

		private void Configure()
		{
			// XDocument.Load throws if this file is missing or malformed, and the exception leaves
			// Initialize.
			var configFilePath = Path.Combine(Environment.BduPath, Constants.CommandAccessConfigFileName);

			var root = XDocument.Load(configFilePath).Element(XName.Get(Constants.CommandAccessElement));

			if (root != null)
			{
				var rolesAccessCollection = root.Element(XName.Get(Constants.RolesAccessCollection));

				// A missing root, a missing collection or an empty collection leaves the map
				// empty, so every check returns false.
				if (rolesAccessCollection != null && rolesAccessCollection.HasElements)
				{
					foreach (var roleAccessElement in rolesAccessCollection.Elements())
					{
						// Searching for any Role attribute
						var roleNameAttribute = roleAccessElement.Attribute(XName.Get(Constants.RolesAccessCollectionRoleAttribute));

						if (roleNameAttribute != null)
						{
							var roleName = roleNameAttribute.Value;

							// Searching for any role access Type
							var roleAccessTypeAttribute = roleAccessElement.Attribute(XName.Get(Constants.AccessTypeAttribute));

							// A role element without a role attribute or an access type attribute
							// is skipped.
							if (roleAccessTypeAttribute != null)
							{
								// Any value other than Constants.Grant or Constants.Deny throws
								// here.
								var roleAccessType = AccessTypeConverter.StringToAccessType(roleAccessTypeAttribute.Value);
								var userRoleAccess = new CommandAccessRule(roleName, roleAccessType);

								// Searching for any Elements under Role that define AccessPolicy
								if (roleAccessElement.HasElements)
								{
									var roleAccessPolicyCollection = roleAccessElement.Element(XName.Get(Constants.RoleAccessPolicyCollection));

									// Searching for any role AccessPolis under role access and polulating cache
									if (roleAccessPolicyCollection != null)
									{
										// Searching for any access Policy
										foreach (var roleAccessPolicy in roleAccessPolicyCollection.Elements())
										{
											var viewNameAttribute = roleAccessPolicy.Attribute(XName.Get(Constants.ViewName));
											var commandAttribute = roleAccessPolicy.Attribute(XName.Get(Constants.CommandName));

											// A policy entry missing either attribute is skipped.
											// The same command listed twice under one view is
											// stored twice.
											if (viewNameAttribute != null && commandAttribute != null)
											{
												var viewName = viewNameAttribute.Value;
												var commandName = commandAttribute.Value;

												if (!userRoleAccess.CommandWithinViewByAccessType.ContainsKey(viewName))
												{
													userRoleAccess.CommandWithinViewByAccessType[viewName] = new List<string>();
												}

												userRoleAccess.CommandWithinViewByAccessType[viewName].Add(commandName);
											}
										}
									}
								}

								// Add throws if two role elements share a name. A role with no
								// policy collection is still stored, with an empty map.
								this.commandAccessByUserRoles.Add(userRoleAccess.UserRole, userRoleAccess);
							}
						}
					}
				}
			}
		}

		public bool ValidateAccess(CommandContext2 command)
		{
			var userRole = PermissionConverter.ToString(this.session.UserPermission);

			// An unknown role gives false. For a Grant role, the listed pairs are exceptions: the
			// result is true unless the command has a view, that view is listed, and its list
			// holds command.Name. A Deny role is the reverse: the result is true only when all
			// three hold. For example, with X listed under view A, Grant gives false for X in A
			// and true for Y in A, and Deny gives the opposite. A command with no registered view
			// is true under Grant and false under Deny.
			var commandManager = this.session.GetManager<ICommandManager>();
			// ReSharper disable once PossibleUnintendedReferenceComparison
			return this.commandAccessByUserRoles.ContainsKey(userRole)
				? this.commandAccessByUserRoles[userRole].AccessType2 == AccessType.Grant 
					? commandManager.GetRelatedView(command) == null || this.commandAccessByUserRoles[userRole].CommandWithinViewByAccessType.Count <= 0 || !this.commandAccessByUserRoles[userRole].CommandWithinViewByAccessType.ContainsKey(commandManager.GetRelatedView(command).ViewName) || !this.commandAccessByUserRoles[userRole].CommandWithinViewByAccessType[commandManager.GetRelatedView(command).ViewName].Contains(command.Name)
					: commandManager.GetRelatedView(command) != null && this.commandAccessByUserRoles[userRole].CommandWithinViewByAccessType.Count > 0 && this.commandAccessByUserRoles[userRole].CommandWithinViewByAccessType.ContainsKey(commandManager.GetRelatedView(command).ViewName) && this.commandAccessByUserRoles[userRole].CommandWithinViewByAccessType[commandManager.GetRelatedView(command).ViewName].Contains(command.Name)
				: false;
		}

		private enum AccessType
		{
			Grant,
			Deny
		}

		private static class AccessTypeConverter
		{
			public static string AccessTypeToString(AccessType accessType)
			{
				switch (accessType)
				{
					case AccessType.Grant:
						return Constants.Grant;

					case AccessType.Deny:
						return Constants.Deny;


					default: throw new ArgumentOutOfRangeException(accessType.ToString());
				}
			}

			/// <summary>
			/// The match is exact and case-sensitive. Any other value, including null, throws
			/// ArgumentOutOfRangeException.
			/// </summary>
			public static AccessType StringToAccessType(String value)
			{
				switch (value)
				{
					case Constants.Grant:
						return AccessType.Grant;

					case Constants.Deny:
						return AccessType.Deny;


					default: throw new ArgumentOutOfRangeException(value);
				}
			}
		}

		private class CommandAccessRule
		{
			private string userRole;
			private AccessType accessType;
			/// <summary>
			/// Maps each view name to the command names listed under it. What a listing means
			/// depends on AccessType2, as ValidateAccess shows.
			/// </summary>
			private Dictionary<string, IList<string>> commandWithinViewByAccessType;

			public string UserRole
			{
				get => this.userRole;
				private set => this.userRole = value;
			}
			public AccessType AccessType2
			{
				get => this.accessType;
				private set => this.accessType = value;
			}
			public Dictionary<string, IList<string>> CommandWithinViewByAccessType
			{
				get => this.commandWithinViewByAccessType;
				private set => this.commandWithinViewByAccessType = value;
			}


			/// <summary>
			/// Starts with an empty map so Configure can append views without null checks.
			/// </summary>
			public CommandAccessRule(string userRole, AccessType accessType)
			{
				this.UserRole = userRole;
				this.AccessType2 = accessType;
				this.CommandWithinViewByAccessType = new Dictionary<string, IList<string>>();
			}
		}
	}
}
