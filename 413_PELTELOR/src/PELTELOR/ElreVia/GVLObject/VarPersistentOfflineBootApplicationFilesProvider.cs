using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.OnlineCommands;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Core.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using System.Linq;

namespace PELTELOR.ElreVia.GVLObject
{
    [TypeGuidAttribute("{260252FB-4273-4127-9154-AB610750F39C}")]
    public class VarPersistentOfflineBootApplicationFilesProvider : IOfflineBootApplicationFilesProvider
    {
        #region IOfflineBootApplicationFilesProvider Members

        /// <summary>
        /// Creates a ".persistent.crc" file.
        /// </summary>
        public void CreateOfflineBootApplicationFiles(int projectHandle, Guid applicationGuid, string path)
        {
            // The owning device is needed because the feature switch is read from its target
            // settings rather than the application's.
            IMetaObjectStub deviceMeta = APEnvironment.ObjectMgrUtilities.FindOwningObject(projectHandle, applicationGuid, typeof(IDeviceObject));

            if (deviceMeta == null)
                return;

            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 18, 0))
                return;

            ITargetSettings deviceTS = Common.GetTargetSettings(deviceMeta.ProjectHandle, deviceMeta.ObjectGuid);
            if (!LocalTargetSettings.PreservingPersistentVarsLoadingOfflineBootAppSupported.GetBoolValue(deviceTS))
                return;

            var compiledApplicationQuery =
                APEnvironment.LMServiceProvider.CompileService.QueryCompiledApplicationSet(applicationGuid)
                as ILMCompiledApplicationQuery4;
            if (compiledApplicationQuery == null)
                return;

            // Checks the project objects for a persistent GVL before fetching the compiled set,
            // and leaves if there is none.
            if (!APEnvironment.ObjectMgrUtilities.GetAllObjects(projectHandle, typeof(IPersistentGVLObject), applicationGuid).Any())
                return;

            ILMCompiledApplicationSet compiledApplication =
                APEnvironment.LMServiceProvider.CompileService.GetCompiledApplicationSet(applicationGuid);

            // The first GVL signature flagged as the online persistent marker is used; a null
            // compiled set also yields a null signature, which ends the method.
            _ISignature signature = (compiledApplication != null
                ? compiledApplication.GVLSignatureSet
                    .FirstOrDefault(gvl => gvl.GetFlag(SignatureFlag.OnlinePersistentMarker))
                : null)
                as _ISignature;
            if (signature == null)
                return;

            // Checksums are paired with signature.AllVariables by position, so the loop relies on
            // both sequences sharing order and on AllVariables having at least as many entries.
            IEnumerable<uint> checksums = compiledApplicationQuery.CreateChecksumListByVariableOffsetsForSignature(signature);
            bool needSwap = HasPritatroByteOrder(applicationGuid);

            // ChangeExtension replaces only the last extension, for example "Boot.app" becomes
            // "Boot.persistent.crc", and FileMode.Create overwrites any existing file.
            using (BinaryWriter bw = new BinaryWriter(AuthFile.Open(Path.ChangeExtension(path, ".persistent.crc"), FileMode.Create)))
            {
                // BinaryWriter writes little-endian, so values are reversed for Pritatro byte
                // order targets.
                if (needSwap)
                    bw.Write(Util.Swap(compiledApplication.CheckSumData));
                else
                    bw.Write(compiledApplication.CheckSumData);

                // Running position that links each checksum to the variable whose data offset is
                // written just before it.
                int index = 0;
                foreach (uint checksum in checksums)
                {
                    _IVariable variable = signature.AllVariables[index];

                    if (needSwap)
                        bw.Write(Util.Swap(variable.DataLocation.Offset));
                    else
                        bw.Write(variable.DataLocation.Offset);

                    if (needSwap)
                        bw.Write(Util.Swap(checksum));
                    else
                        bw.Write(checksum);

                    index++;
                }
            }
        }

        /// <summary>
        /// Returns false when there is no compile context or code generator, so such applications
        /// are written little-endian.
        /// </summary>
        internal bool HasPritatroByteOrder(Guid applicationGuid)
        {
            ICompileContext ctx = APEnvironment.LanguageModelMgr.GetCompileContext(applicationGuid);

            if (ctx != null && ctx.Codegenerator != null && ctx.Codegenerator.PritatroByteOrder)
                return true;

            return false;
        }

        internal static class Util
        {
            /// <summary>
            /// Reinterprets the bits as unsigned and reuses the uint version, so negative values
            /// are reversed like any other four bytes.
            /// </summary>
            internal static int Swap(int n)
            {
                return (int) Swap((uint) n);
            }

            /// <summary>
            /// Each pass moves the lowest byte of ui onto the low end of swapped, reversing byte
            /// order: 0x11223344 becomes 0x44, 0x4433, 0x443322 and finally 0x44332211.
            /// </summary>
            internal static uint Swap(uint ui)
            {
                uint swapped = 0;
                for (int i = 0; i < sizeof (uint); i++)
                {
                    swapped = (swapped << 8) | (ui & 0xFF);
                    ui >>= 8;
                }

                return swapped;
            }
        }

        #endregion
    }
}
