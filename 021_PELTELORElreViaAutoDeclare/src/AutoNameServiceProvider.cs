/*
 * Supplies a name-proposal service together with a default implementation that suggests instance
 * names for a box type. The provider prefers a service created from a GUID stored in the OEM
 * customization and falls back to AutoNameService. That service resolves the box type's signature
 * and gathers the variables visible to the object and those in all GVLs. It then collects the
 * numeric suffixes of names that start with the box name, and proposes the box name with the
 * lowest free number.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AutoDeclare
{
    [TypeGuid("{7D4E44DB-A645-453F-B444-6B8B29A12843}")]
    public class AutoNameServiceProvider : IAutoNameServiceProvider
    {
        public IAutoNameService AutoNameSerice
        {
            get
            {
                IAutoNameService service = null;
                // An alternative service is tried only when the customization has the
                // Autodeclare/AutonameService value; if creating that service returns null, the
                // default is used as well.
                if (APEnvironment.Engine.OEMCustomization.HasValue("Autodeclare", "AutonameService"))
                {
                    service = APEnvironment.TryCreateAutoNameService((Guid)APEnvironment.Engine.OEMCustomization.GetValue("Autodeclare", "AutonameService"));
                }
                if (service == null)
                {
                    service = new AutoNameService();
                }
                return service;
            }
        }
    }

    public class AutoNameService : IAutoNameService
    {
        /// <summary>
        /// Any failure is swallowed, so the result is at least stBoxType with suffix _0, or
        /// whatever name and number had been reached before the failure.
        /// </summary>
        public string GetNameProposal(int nProjectHandle, Guid objectGuid, string stBoxType)
        {
            int nNumber = 0;
            string stResult = stBoxType;

            try
            {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

                // Falls back to the PLC logic ancestor when the object has no application
                // ancestor.
                Guid guidApplication = Common.GetAncestorApplicationGuid(mos);
                if (guidApplication == Guid.Empty)
                {
                    guidApplication = Common.GetAncestorPlcLogicGuid(mos);
                }
                var pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication);

                var gvls = pcc.GVLSignatures;

                var signature = pcc.GetSignature(objectGuid);

                if (signature != null)
                {
                    ISignature boxSignature = null;
                    var boxSignatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, Guid.Empty, objectGuid, stBoxType);
                    // Only the first signature found by name is used. When none is found, or when
                    // the object has no signature, stBoxType itself gets suffix _0.
                    if (boxSignatures?.Length > 0)
                    {
                        boxSignature = boxSignatures[0];

                        // If we have found an ACTION we take the parent program or function block
                        if (boxSignature.POUType == Operator.POU_KIND_ACTION || boxSignature.POUType == Operator.POU_KIND_FBACTION)
                        {
                            boxSignature = APEnvironment.LanguageModelMgr.FindSignature(boxSignature.ParentObjectGuid, out var boxPCC);
                        }

                        // Get BoxName
                        stResult = boxSignature.OrgName;

                        LList<int> numbers = new LList<int>();
                        LList<IVariable> vars = new LList<IVariable>();

                        if (signature is ISignature2)
                        {
                            // Variables come from the object's full variable list and from its
                            // parent's signature; if both yield none, the object's own signature
                            // list is used instead.
                            vars.AddRange(APEnvironment.LanguageModelMgr.GetAllVariables(signature as ISignature2));
                        }

                        if (signature.ParentObjectGuid != Guid.Empty)
                        {
                            var sig = APEnvironment.LanguageModelMgr.FindSignature(signature.ParentObjectGuid, out var po);
                            if (sig != null)
                            {
                                vars.AddRange(sig.All);
                            }
                        }

                        ProcessVariables((vars == null || vars.Count == 0) ? signature.All : vars.ToArray(), objectGuid, pcc, boxSignature, numbers);

                        if (gvls != null)
                        {
                            foreach (var gvl in gvls)
                            {
                                ProcessVariables(gvl.All, objectGuid, pcc, boxSignature, numbers);
                            }
                        }

                        // The lowest free number is found by walking the sorted suffixes. For [0,
                        // 1, 3], nNumber goes from 0 to 1 to 2, then 3 is greater and ends the
                        // walk, giving _2. Duplicates are passed over, so [0, 0, 1] also gives 2.
                        numbers.Sort();

                        foreach (int number in numbers)
                        {
                            if (number > nNumber)
                            {
                                break;
                            }
                            else if (number == nNumber)
                            {
                                nNumber++;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // The proposal always takes the form name_number, for example TON_2.
            return $"{stResult}_{nNumber}"; 
        }

        /// <summary>
        /// Adds the suffix number of each variable whose name starts, case-insensitively, with the
        /// box signature's Name; leading underscores are removed before parsing. For box name TON,
        /// both TON_5 and ton5 add 5, while TONX and TON alone add nothing.
        /// </summary>
        private void ProcessVariables(IVariable[] vars, Guid objectGuid, IPreCompileContext pcc, ISignature boxSignature, IList<int> indices)
        {
            string stBoxName = boxSignature.Name;
            foreach (var var in vars)
            {
                var types = pcc.GetIdentifierInfo(objectGuid, var.Type.ToString());
                ISignature typeSignature = (types != null && types.Length > 0) ? types[0].Signature : null;

                string stVarName = var.Name;

                if (stVarName.StartsWith(stBoxName, StringComparison.OrdinalIgnoreCase) &&
                    int.TryParse(stVarName.Substring(stBoxName.Length).TrimStart('_'), out var nNr))
                {
                    indices.Add(nNr);
                }
            }
        }
    }
}
