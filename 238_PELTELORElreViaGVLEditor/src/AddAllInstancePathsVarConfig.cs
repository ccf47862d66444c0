/*
 * Adds a VAR_CONFIG entry to the focused GVL for each incompletely addressed variable in each POU
 * instance. CollectVariableDeclarations walks every POU signature of the compile context and
 * expands each one into its instance paths. It wraps each path and variable in a
 * MyVarConfigDeclaration, and the base command then declares these in the GVL. The same action is
 * reachable as the batch command var_config addallinstpaths.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.GVLEditor
{
    [TypeGuid("{6CA69045-2E11-409D-B160-81EF1D7705F8}")]
	public class AddAllInstancePathsVarConfig : CommonAddAllInstancePathsCommand
    {
        public override Guid Category
        {
              get { return GVLCommonCommands.TheGuid; }
        }
        public override string Name
        {
              get { return Strings.Command_AddAllInstancePathsVarCfg_Name; }
        }

        public override string Description
        {
              get { return Strings.Command_AddAllInstancePathsVarVfg_Desc; }
        }

        /// <summary>
        /// Persistent-variable GVLs are excluded, which makes the command disabled and hidden in
        /// their editors through Enabled and IsVisible.
        /// </summary>
        protected override bool IsValidEditor(GVLEditor editor)
        {
            return ! Common.IsPersistentObjectEditor(editor);
        }
        
        #region Batch command parsing/validation
            
        private static readonly string[] BATCH_COMMAND
            = new[] {"var_config", "addallinstpaths"};


        public override string[] BatchCommand { get { return BATCH_COMMAND; } }

        #endregion

        public override List<IVarDeclaration> CollectVariableDeclarations(
            ICompileContext comcon,
            IPreCompileContext precom,
            ISignature signGvl)
        {
            List<IVarDeclaration> res = new List<IVarDeclaration>();

            // Holds the upper-cased names already declared in the GVL, so a generated path that
            // matches one of them case-insensitively is not added again.
            LList<string> exsistingDeclarations = new LList<string>();
            foreach (IVariable item in signGvl.All)
            {
                exsistingDeclarations.Add( item.Name.ToUpper() );
            }

            // Builds a prefix such as "CFG." for a GVL named Cfg, which is used below to drop
            // paths rooted in this GVL itself.
            string stGvlPrefix = signGvl.Name.ToUpperInvariant() + ".";

            foreach (ISignature sig in comcon.AllSignatures)
            {
                if (!sig.GetFlag(SignatureFlag.POU))
                    continue;

                IVariable[] variables = sig.All;

                IVariable[] varFbs;
                ISignature[] ownerFbs;

                // use InstancePaths since InstancePath is much more expensive
                string[] paths = null;
                if (comcon is ICompileContext8)
                    paths = (comcon as ICompileContext8).InstancePaths(sig, out varFbs, out ownerFbs, true, false, true);//GVL must be included, to avoid any collisions with existing external variables
                else
                    paths = comcon.InstancePaths(sig, out varFbs, out ownerFbs);

                foreach (IVariable var in variables)
                {
                    // Only variables whose address is present but Incomplete get entries. This
                    // guarantees that MyVarConfigDeclaration.Address never reads a null address.
                    if (var.Address != null && var.Address.Incomplete)
                        for (int i = 0; i < paths.Length; i++)
                {
                        if (paths[i].ToUpperInvariant().StartsWith(stGvlPrefix))
                            continue;


                        // Example: path "PLC_PRG.fbMotor" and variable xRun give
                        // "PLC_PRG.fbMotor.xRun", which is added unless "PLC_PRG.FBMOTOR.XRUN" is
                        // already among the declared names.
                        string stName = paths[i] + "." + var.Name;
                        if ( ! exsistingDeclarations.Contains(stName.ToUpper()) )
                        res.Add(new MyVarConfigDeclaration(stName, var));
                    }
                }
            }

            return res;
        }
    }

    class MyVarConfigDeclaration : IVarDeclaration3
    {
        private readonly string _stInstancePath;
        private readonly IVariable _var;

        internal MyVarConfigDeclaration(string stInstancePath, IVariable var)
        {
            _stInstancePath = stInstancePath;
            _var = var;

        }

        #region IVarDeclaration Members

        public string[] Pragmas { get { return Array.Empty<string>(); } }

        public VarDeclarationScope Scope { get { return VarDeclarationScope.VarConfig; } }

        public string Name { get { return _stInstancePath; } }

        /// <summary>
        /// Falls back to "BOOL" when the variable carries no type; otherwise returns the type's
        /// text.
        /// </summary>
        public string Type { get { return _var.Type == null ? "BOOL" : _var.Type.ToString(); } }

        /// <summary>
        /// Returns null rather than an empty string when the variable has no initial value.
        /// </summary>
        public string InitValue { get { return _var.Initial == null ? null : _var.Initial.ToString(); } }

        public string Address { get { return _var.Address.ToString(); } }

        public string Comment
        {
            get 
            {
                // The comment text is looked up in the resources on every read, not stored per
                // declaration.
                string st = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InstPathCommentVarConfig");
                return st;
            }
        }

        public VarDeclarationFlags Flags { get { return VarDeclarationFlags.None; } }
        
        #endregion

        public bool Implicit
        {
            get
            {
                return false;
            }
        }

        public bool InstancePath
        {
            get {return true;}
        }
    
    }

}
