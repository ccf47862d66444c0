/*
 * Decides for the license check which compiled code counts as user code: code whose signature, or
 * any ancestor signature, belongs to a task object in the primary project is excluded.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskObject
{
	[TypeGuidAttribute("{BB211190-67F1-4723-8C38-6701C0CC6D82}")]
	public class TaskObjectLicensedCodeExclusionFilter : ILicensedCodeExclusionFilter
	{
        public TaskObjectLicensedCodeExclusionFilter()
        {
        }

		/// <summary>
		/// Walks up the signature chain recursively: a MessageGuid naming an existing object whose
		/// type implements ITaskObject ends it with true, while a ParentSignatureId of -1 or a
		/// parent the compiled set cannot find ends it with false.
		/// </summary>
		private bool IsCodeFromTaskConfiguration(ISignature sign, ILMCompiledApplicationSet comcon)
		{
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (sign.MessageGuid != System.Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(projectHandle, sign.MessageGuid))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, sign.MessageGuid);
                if (typeof(ITaskObject).IsAssignableFrom(mos.ObjectType))
                {
                    return true;
                }
            }
			if (sign.ParentSignatureId != -1)
			{
				ISignature parent = comcon.GetSignatureById(sign.ParentSignatureId);
				if (parent != null && IsCodeFromTaskConfiguration(parent, comcon))
				{
					return true;
				}
			}
			return false;
		}

		public bool IsUserCode(ISignature sign, ICompiledPOU pou, ILMCompiledApplicationSet comcon)
		{
			return !IsCodeFromTaskConfiguration(sign, comcon);
		}
	}
}
