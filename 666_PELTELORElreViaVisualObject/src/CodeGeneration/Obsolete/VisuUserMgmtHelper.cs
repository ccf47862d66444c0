/*
 * Produces language-model XML for a user-management function block. It declares group and text-id
 * arrays sized from the group count and builds FB_Init statements that fill one entry per group.
 * Those statements also hook the instance into the library's global variables and may set custom
 * dialogs and login limits. They then call Initialize locally or report remote use as an error,
 * and for runtime-based management add runtime-version and group-mapping checks. Group properties
 * are hashed into the name of a CRC-named constant, so changing them changes the declarations. The
 * block is serialised through an XmlTextWriter into the returned string.
 */
using System;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CompilerInterface;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Simulation;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	internal class VisuUserMgmtHelper
	{
		#region public methods
		public static string GenerateLanguageModelSnippet(VisualManagerObject parent, GenericFbDescription fbDesc, string stPouName, IVisuUserManagement userManagement, bool bLocalUserMgmt, string stRemotePath, bool bIsVisualizationUsedInInternalMode, VisualManagerViewSettings viewSettings, bool bAddCodeForLoginRestriction, int iMaxAttempts, int iLockout, string NameDummyVar)
		{
		    fbDesc.FbName = stPouName;

		    bool bRtsBased = false;
		    IVisuUserManagement4 userManagement4 = null;
		    // Runtime-based mode is read only from objects implementing IVisuUserManagement4.
		    // Otherwise it stays false, which keeps the later uses of userManagement4 unreachable
		    // while it is null.
		    if (userManagement is IVisuUserManagement4)
		    {
		        userManagement4 = userManagement as IVisuUserManagement4;
		        bRtsBased = userManagement4.RtsBased;
		    }

		    FbHelper fb = new FbHelper(stPouName, true);
		    int numOfGroups = userManagement.GetNumberofGroups();
		    // The upper bound is count minus one; for example, 3 groups give ARRAY[0..2], matching
		    // the indices 0..2 filled per group below.
		    fb.Declaration.AddVariable(Operator.Public, String.Format("ARRAY[0..{0}] OF VisuUserManagement.VUM_UserGroup", numOfGroups - 1), "UserGroups");
		    fb.Declaration.AddVariable(Operator.Public, String.Format("ARRAY[0..{0}] OF DWORD", numOfGroups - 1), "UserGroupsTextIds");

		    if (bRtsBased)
		    {
		        // Initialised with the application name and passed by address to
		        // VisuCreateUserMgmtObjects in runtime-based mode.
		        fb.Declaration.AddVariable(Operator.Public, String.Format("WSTRING := \"{0}\"", parent.ApplicationName), "appName");
		    }

		    // The extra constant is declared only for a non-empty name.
		    if (NameDummyVar != String.Empty)
		    {
		        fb.Declaration.AddVariable(Operator.Constant, "BOOL", NameDummyVar);
		    }

		    // Only variables declared so far receive the no-copy attribute. The checksum constant
		    // added after the loop is not covered.
		    foreach (VarInfo vi in fb.Declaration.GetLocalVars())
		    {
		        vi.AddAttribute(CompileAttributes.ATTRIBUTE_NO_COPY);
		    }

		    // This is the main method of VisuUserMgmt.
		    MethodHelper init = new MethodHelper("FB_Init", "BOOL");
		    init.Declaration.AddVariable(Operator.Input, "BOOL", "bInitRetains");
		    init.Declaration.AddVariable(Operator.Input, "BOOL", "bInCopyCode");

		    StatementList stmts = new StatementList();

		    //invoke initialization for the user groups
		    string stStmt = String.Empty;
		    System.Text.StringBuilder sb = new System.Text.StringBuilder();
		    int i = 0;
		    // i indexes the arrays in the order GetGroups yields the groups. From 3.5.12 on, each
		    // group's fields are also concatenated into sb for the checksum, plus the mapped name
		    // in runtime-based mode.
		    foreach (IVisuGroup g in userManagement.GetGroups())
		    {
		        if (CompilerVersions.GE_V35_12)
		        {
		            sb.Append(g.Id);
		            sb.Append(g.Name);
		            sb.Append(g.AutoLogOff);
		            sb.Append(g.LogOffTimeValue);
		            sb.Append(g.LogOffTimeUnit);
		            sb.Append(g.RightToChangeUser);
		            if (bRtsBased)
		            {
		                IVisuGroup2 group2 = g as IVisuGroup2;
		                if (group2 != null)
		                {
		                    sb.Append(group2.MappedGroupName);
		                }
		            }
		        }
		        // The unit picks the TIME literal suffix; for example, a value of 5 in minutes
		        // gives T#5M. Each case sets dwFlags to 0 and then ORs in the right-to-change-user
		        // flag when that right is set. Each case also stores the group name as a
		        // double-quoted WSTRING literal and its GroupNameIndex as the text id.
		        switch (g.LogOffTimeUnit)
		        {
		            case TimeUnit.Minute:
		                stStmt = String.Format("UserGroups[{0}].dwID := {1};\r\nUserGroups[{0}].wstGroupName := {2};\r\nUserGroups[{0}].xAutoLogout := {3};\r\nUserGroups[{0}].tAutoLogout := T#{4}M;\r\nUserGroups[{0}].dwFlags := 0;\r\n{5}\r\nUserGroupsTextIds[{0}] := {6};", i, g.Id, "\"" + g.Name + "\"", g.AutoLogOff, g.LogOffTimeValue, g.RightToChangeUser ? String.Format("UserGroups[{0}].dwFlags := UserGroups[{0}].dwFlags OR VisuUserManagement.VUM_GVL_Constant.USERGROUPFLAG_RIGHT_TO_CHANGE_USER;", i) : "", g.GroupNameIndex);
		                break;
		            case TimeUnit.Second:
		                stStmt = String.Format("UserGroups[{0}].dwID := {1};\r\nUserGroups[{0}].wstGroupName := {2};\r\nUserGroups[{0}].xAutoLogout := {3};\r\nUserGroups[{0}].tAutoLogout := T#{4}S;\r\nUserGroups[{0}].dwFlags := 0;\r\n{5}\r\nUserGroupsTextIds[{0}] := {6};", i, g.Id, "\"" + g.Name + "\"", g.AutoLogOff, g.LogOffTimeValue, g.RightToChangeUser ? String.Format("UserGroups[{0}].dwFlags := UserGroups[{0}].dwFlags OR VisuUserManagement.VUM_GVL_Constant.USERGROUPFLAG_RIGHT_TO_CHANGE_USER;", i) : "", g.GroupNameIndex);
		                break;
		            case TimeUnit.Hour:
		                stStmt = String.Format("UserGroups[{0}].dwID := {1};\r\nUserGroups[{0}].wstGroupName := {2};\r\nUserGroups[{0}].xAutoLogout := {3};\r\nUserGroups[{0}].tAutoLogout := T#{4}H;\r\nUserGroups[{0}].dwFlags := 0;\r\n{5}\r\nUserGroupsTextIds[{0}] := {6};", i, g.Id, "\"" + g.Name + "\"", g.AutoLogOff, g.LogOffTimeValue, g.RightToChangeUser ? String.Format("UserGroups[{0}].dwFlags := UserGroups[{0}].dwFlags OR VisuUserManagement.VUM_GVL_Constant.USERGROUPFLAG_RIGHT_TO_CHANGE_USER;", i) : "", g.GroupNameIndex);
		                break;
		        }

		        stmts.AddStatement(stStmt);
		        i++;
		    }

		    // dummy var for consistency checking
		    var crc = new Compression.Checksums.Crc32();
		    // CRC32 over the UTF-8 bytes of the concatenated group fields. The result is embedded
		    // in the constant's name, so any change to that data renames the declaration.
		    var b = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
		    crc.Update(b);
		    var nameErrDummyVar = string.Format("s_dummyVar2_{0}", crc.Value);
		    fb.Declaration.AddVariable(Operator.Constant, "BOOL", nameErrDummyVar);
		    fb.Attributes.Add("prevent-fastonlinechange", String.Empty);

		    // The cyclic-call interface is assigned only when the visualization is not in internal
		    // mode.
		    if (!bIsVisualizationUsedInInternalMode)
		    {
		        stmts.AddStatement("VisuElems.g_itfUserMgmtCyclicCall := g_VisuUserMgmtCyclicCall;");
		    }
		    stmts.AddStatement("VisuUserManagement.VUM_GVL.g_VisuUserMgmt := g_VisuUserMgmt_Inst;");

		    if (CompilerVersions.GE_V35_6)
		    {
		        stmts.AddStatement("{IF defined(variable:VisuUserManagement.VUM_GVL.g_VisuUserMgmtIntern)}\r\n");
		        stmts.AddStatement("VisuUserManagement.VUM_GVL.g_VisuUserMgmtIntern := g_VisuUserMgmt_Inst;");
		        stmts.AddStatement("{END_IF}");
		    }

		    if (CompilerVersions.GE_V35_7)
		    {
		        stmts.AddStatement("{IF defined(variable:VisuUserManagement.VUM_GVL.g_VisuUserMgmt2)}\r\n");
		        stmts.AddStatement("VisuUserManagement.VUM_GVL.g_VisuUserMgmt2 := g_VisuUserMgmt_Inst;");
		        stmts.AddStatement("{END_IF}");
		    }

		    // set custom login dialogs
		    if (CompilerVersions.GE_V35_7)
		    {
		        // A dialog name is written only when set and different from the library default.
		        // The outer test ensures the IF/END_IF pair appears only when at least one
		        // assignment goes inside it. Names are inserted as single-quoted STRING literals.
		        if (viewSettings != null)
		        {
		            if (
		                ((!String.IsNullOrEmpty(viewSettings.LoginDialog)) && (viewSettings.LoginDialog != "VisuUserManagement.VUM_Login")) ||
		                ((!String.IsNullOrEmpty(viewSettings.ChangePasswordDialog)) && (viewSettings.ChangePasswordDialog != "VisuUserManagement.VUM_ChangePassword")) ||
		                ((!String.IsNullOrEmpty(viewSettings.ChangeConfigDialog)) && (viewSettings.ChangeConfigDialog != "VisuUserManagement.VUM_UserManagementWide"))
		               )
		            {
		                stmts.AddStatement("{IF defined(variable:VisuUserManagement.VUM_GVL.g_VisuUserMgmtLoginDialogName)}\r\n");
		                if ((!String.IsNullOrEmpty(viewSettings.LoginDialog)) && (viewSettings.LoginDialog != "VisuUserManagement.VUM_Login"))
		                {
		                    stmts.AddStatement(String.Format("VisuUserManagement.VUM_GVL.g_VisuUserMgmtLoginDialogName := '{0}';", viewSettings.LoginDialog));
		                }
		                if ((!String.IsNullOrEmpty(viewSettings.ChangePasswordDialog)) && (viewSettings.ChangePasswordDialog != "VisuUserManagement.VUM_ChangePassword"))
		                {
		                    stmts.AddStatement(String.Format("VisuUserManagement.VUM_GVL.g_VisuUserMgmtChangePasswordDialogName := '{0}';", viewSettings.ChangePasswordDialog));
		                }
		                if ((!String.IsNullOrEmpty(viewSettings.ChangeConfigDialog)) && (viewSettings.ChangeConfigDialog != "VisuUserManagement.VUM_UserManagementWide"))
		                {
		                    stmts.AddStatement(String.Format("VisuUserManagement.VUM_GVL.g_VisuUserMgmtUserManagementDialogName := '{0}';", viewSettings.ChangeConfigDialog));
		                }
		                stmts.AddStatement("{END_IF}");
		            }
		        }
		    }
            
		    // Maximum attempts and lockout time are written only when requested, and only if the
		    // library declares the attempts variable.
		    if (bAddCodeForLoginRestriction)
		    {
		        stmts.AddStatement("{IF defined(variable:VisuUserManagement.VUM_GVL.g_siLoginMaxAttempts)}\r\n");
		        stmts.AddStatement(string.Format("VisuUserManagement.VUM_GVL.g_siLoginMaxAttempts := {0};", iMaxAttempts));
		        stmts.AddStatement(string.Format("VisuUserManagement.VUM_GVL.g_iLoginLockoutTime := {0};", iLockout));
		        stmts.AddStatement("{END_IF}");
		    }


		    // Local management calls Initialize with the array addresses and group count. Remote
		    // management becomes a compile error from 3.5.12 on, and before that calls Initialize
		    // with the remote path.
		    if (bLocalUserMgmt)
		    {
		        stStmt = String.Format("g_VisuUserMgmt_Inst.Initialize(ADR(UserGroups), ADR(UserGroupsTextIds), {0});", numOfGroups);
		    }
		    else
		    {
		        // for rts-based visu there doesn't exist any control commands for remote.Initialize
		        // for rts-based visu we should generate an error to display
		        if (CompilerVersions.GE_V35_12)
		        {
		            stStmt = string.Format("{{error '{0}' show_compile}}", Strings.Error_UsingRemoteUserMgmt);
		        }
		        else
		        {
		            stStmt = String.Format("g_VisuUserMgmt_Inst.Initialize('{0}', ADR(UserGroups), ADR(UserGroupsTextIds), {1});", stRemotePath, numOfGroups);
		        }
		    }

		    stmts.AddStatement(stStmt);

		    if (bRtsBased)
		    {
		        // check for group mapping to ElreVia user groups and issue a warning if not all are mapped -> i.e. they never can be active, but error still can be activaded manually
		        // the target runtime version is relevant and if old targets do not support user mgmt we insert a message
                
		        VisualSourcePosition pos = new VisualSourcePosition();
		        // Runtime-based messages below are attached to this general manager position.
		        pos.IsVisuManagerGeneralPosition = true;
		        pos.VisuManagerGeneralPosition = 32;
		        VisualizationTargetsettings targetSettings = new VisualizationTargetsettings(Utilities.GetParentDeviceIdentification(parent.MetaObject.ProjectHandle, parent.MetaObject.ObjectGuid));
		        // A runtime older than the runtime-based version gets an error. Otherwise the
		        // group warnings and errors are followed by creation of the runtime
		        // user-management objects, all inside a check that the creating POU exists.
		        if (targetSettings.RuntimeVersion < parent.RTS_BASED_VERSION)
		        {
		            string statement =
		                string.Format(
		                    "\r\n{0}\r\n{{p {1}}}{{error '{2}' show_compile}}\r\n",
		                    parent.MessageGuidPragma, pos.Position, Strings.VisuUserMgmt_Error_Runtime);
		            stmts.AddStatement(statement);
		        }
		        else
		        {
		            stmts.AddStatement("{IF defined(pou:VisuUserManagement.VisuCreateUserMgmtObjects)}");
		            CheckGroupsError(parent, userManagement4, stmts, pos);
		            CheckUniqueMappingGroups(parent, userManagement4, stmts, pos);
		            stmts.AddStatement(string.Format("VisuUserManagement.VisuCreateUserMgmtObjects(ADR(UserGroups), {0}, ADR(appName));", numOfGroups));
		            stmts.AddStatement("{END_IF}");
		        }
		       
		    }
		    init.Statements = stmts;

		    fb.AddMethod(init);

		    // generate code
		    GenericFbGenerator.AdaptFbToDescription(fb, fbDesc);
		    // The writer is closed in finally, so its output is flushed into sw before it is
		    // returned.
		    StringWriter sw = new StringWriter();
		    XmlWriter lmWriter = null;
		    try
		    {
		        lmWriter =new XmlTextWriter(sw);
		        LanguageModelGenerator generator = new LanguageModelGenerator(lmWriter);
		        fb.Generate(generator);
		    }
		    finally
		    {
		        if (lmWriter != null)
		        {
		            lmWriter.Close();
		        }
		    }
		    return sw.ToString();
		}

        /// <summary>
        /// Checks only groups that implement IVisuGroup2. A group with no mapped name gets a
        /// warning unless it is named "None". A name over 59 UTF-8 bytes gets an error; for
        /// example, 30 two-byte characters make 60 bytes and trigger it. One group can produce both
        /// messages.
        /// </summary>
        private static void CheckGroupsError(VisualManagerObject parent, IVisuUserManagement4 visuUserManagement4,StatementList stmts, VisualSourcePosition pos)
        {
            foreach (var group in visuUserManagement4.GetGroups())
            {
                var group2 = group as IVisuGroup2;
                if (group2 != null)
                {
                    string statement;
                    if (string.IsNullOrEmpty(group2.MappedGroupName) && group2.Name != "None")
                    {
                        statement =
                            string.Format(
                                "\r\n{0}\r\n{{p {1}}}{{warning '{2}' show_compile}}\r\n",parent.MessageGuidPragma, pos.Position,string.Format(Strings.VisuUserMgmt_Warning_MapEmpty, group2.Name));
                        stmts.AddStatement(statement);
                    }
                    if (System.Text.Encoding.UTF8.GetBytes(group2.Name).Length > 59)
                    {
                        // a group name larger than 59 byte will cause trouble on several platforms
                        statement =
                            string.Format(
                                "\r\n{0}\r\n{{p {1}}}{{error '{2}' show_compile}}\r\n", parent.MessageGuidPragma, pos.Position, string.Format(Strings.VisuUserMgmt_Error_NameLen, group2.Name));
                        stmts.AddStatement(statement);
                    }
                }
            }
        }

        /// <summary>
        /// The helper's message is non-empty when mappings repeat, and is then wrapped into a
        /// single compile error.
        /// </summary>
        private static void CheckUniqueMappingGroups(VisualManagerObject parent, IVisuUserManagement4 visuUserManagement4, StatementList stmts, VisualSourcePosition pos)
        {
            string msg = Utilities.CheckUniqueMappingGroups(visuUserManagement4.GetGroups());
            if (msg != string.Empty)
            {
                var statement = string.Format(
                                "\r\n{0}\r\n{{p {1}}}{{error '{2}' show_compile}}\r\n",
                                parent.MessageGuidPragma, pos.Position, string.Format(Strings.VisuUserMgmt_Error_MappingDuplicate, msg));
                stmts.AddStatement(statement);
            }
        }

		#endregion

	}
}
