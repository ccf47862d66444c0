/*
 * Describes a function block as a name, a Guid, and case-insensitive tables that map method and
 * property names to Guids. It is persisted through the serialization attributes on its fields and
 * on the private SerMethods and SerProperties properties. Static factories build fixed member sets
 * for visualization, complex-element call, memory-manager init, register and inputs FBs, each with
 * freshly generated Guids. UpdateGuids keeps every name but issues new Guids, and Clear resets the
 * description to empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    [TypeGuid("{40D6DD8D-DFD0-493A-8E29-C9A35E1E6539}")]
    [StorageVersion("3.3.0.0")]
    public class GenericFbDescription : GenericObject2
    {
        [DefaultSerialization("FbName")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _fbName = null;

        [DefaultSerialization("FbGuid")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private Guid _fbGuid = Guid.Empty;

        //Hash from method name to guid
        private Hashtable _Methods = new CaseInsensitiveHashtable();
        /// <summary>
        /// Maps property names to Guids in the same way as the method table, but it is stored under
        /// a newer storage version than the other members.
        /// </summary>
        private Hashtable _Properties = new CaseInsensitiveHashtable();

        public GenericFbDescription()
        {
        }
        /// <summary>
        /// Always adds the same fourteen methods plus two properties. Version_0 adds
        /// GetClientSpecificData. A dialog adds three interface methods whose names depend on the
        /// version (none for other versions) plus GetInstance, GetResult and SetResult. For
        /// example, a Version_1 dialog ends up with twenty methods.
        /// </summary>
        internal static GenericFbDescription CreateVisuFbDescription(MajorLanguageModelVersion version, bool bForDialog)
        {
            GenericFbDescription genFB = new GenericFbDescription();
            genFB.FbName = "NotImportant"; // is changed anyway
            genFB.FbGuid = Guid.NewGuid();
            genFB.AddMethod("GetUpdateRects", Guid.NewGuid());
            genFB.AddMethod("HandleInput", Guid.NewGuid());
            genFB.AddMethod("Initialize", Guid.NewGuid());
            genFB.AddMethod("Paint", Guid.NewGuid());
            genFB.AddMethod("SetClientData", Guid.NewGuid());
            genFB.AddMethod("SetStaticState", Guid.NewGuid());
            genFB.AddMethod("Update", Guid.NewGuid());
            genFB.AddMethod("ElementInfo", Guid.NewGuid());
            genFB.AddMethod("SetVisuFlagsInternal", Guid.NewGuid());
            genFB.AddMethod("GetName", Guid.NewGuid());
            if (version == MajorLanguageModelVersion.Version_0)
            {
                genFB.AddMethod("GetClientSpecificData", Guid.NewGuid());
            }
            genFB.AddMethod("HasInputAccess", Guid.NewGuid());
            genFB.AddMethod("HasVisibilityAccess", Guid.NewGuid());
            genFB.AddMethod("GetLocalUsergroup", Guid.NewGuid());
            genFB.AddMethod("IsAntialiasingInactive", Guid.NewGuid());
            if (bForDialog)
            {
                if (version == MajorLanguageModelVersion.Version_0)
                {
                    genFB.AddMethod("GetInterface", Guid.NewGuid());
                    genFB.AddMethod("SetInterface", Guid.NewGuid());
                    genFB.AddMethod("GetInterfaceSize", Guid.NewGuid());
                }
                if (version == MajorLanguageModelVersion.Version_1)
                {
                    genFB.AddMethod("GetDialogInterface", Guid.NewGuid());
                    genFB.AddMethod("SetDialogInterface", Guid.NewGuid());
                    genFB.AddMethod("GetDialogInterfaceSize", Guid.NewGuid());
                }
                genFB.AddMethod("GetInstance", Guid.NewGuid());
                genFB.AddMethod("GetResult", Guid.NewGuid());
                genFB.AddMethod("SetResult", Guid.NewGuid());
            }

            genFB.AddProperty("__getVisu", Guid.NewGuid());
            genFB.AddProperty("__getContainer", Guid.NewGuid());

            return genFB;
        }
        internal static GenericFbDescription CreateComplexElementCallFbDescription()
        {
            GenericFbDescription genFB = new GenericFbDescription();
            genFB.FbName = "NotImportant"; // is changed anyway
            genFB.FbGuid = Guid.NewGuid();
            genFB.AddMethod("ElementCall", Guid.NewGuid());
            return genFB;
        }

        internal static GenericFbDescription CreateMemManInitPou()
        {
            GenericFbDescription genFB = new GenericFbDescription();
            genFB.FbName = "NotImportant"; // is changed anyway
            genFB.FbGuid = Guid.NewGuid();
            genFB.AddMethod("FB_Init", Guid.NewGuid());
            genFB.AddMethod("FB_Reinit", Guid.NewGuid());
            return genFB;
        }

        public static GenericFbDescription CreateVisuRegisterDescription()
        {
            GenericFbDescription genFB = new GenericFbDescription();
            genFB.FbName = "NotImportant"; // is changed anyway
            genFB.FbGuid = Guid.NewGuid();
            genFB.AddMethod("FB_Init", Guid.NewGuid());
            genFB.AddMethod("FB_Exit", Guid.NewGuid());
            genFB.AddMethod("FB_Reinit", Guid.NewGuid());
            return genFB;
        }

        /// <summary>
        /// Method names come from FunctionBlockTemplates. FB_Init, FB_Reinit and FB_Exit are added
        /// only when requested, and a non-null extra name is added last.
        /// </summary>
        internal static GenericFbDescription CreateVisuInputsDescription(bool bCreateCompilerMethods, string stOptAdditionalMethod)
        {
            GenericFbDescription genFB = new GenericFbDescription();
            genFB.FbGuid = Guid.NewGuid();
            genFB.FbName = "NotImportant"; // is changed anyway
            foreach (string name in FunctionBlockTemplates.GetAllInputMethodNames())
                genFB.AddMethod(name, Guid.NewGuid());
            if (bCreateCompilerMethods)
            {
                genFB.AddMethod("FB_Init", Guid.NewGuid());
                genFB.AddMethod("FB_Reinit", Guid.NewGuid());
                genFB.AddMethod("FB_Exit", Guid.NewGuid());
            }
            if (stOptAdditionalMethod != null)
                genFB.AddMethod(stOptAdditionalMethod, Guid.NewGuid());
            return genFB;
        }

        public string FbName
        {
            get { return _fbName; }
            set { _fbName = value; }
        }

        public Guid FbGuid
        {
            get { return _fbGuid; }
            set { _fbGuid = value; }
        }

        /// <summary>
        /// Returns the live table, so a caller that changes it changes this description.
        /// </summary>
        public Hashtable Methods
        {
            get { return _Methods; }
        }

        /// <summary>
        /// Duplicate names or Guids are caught only by the debug assertion; in release builds the
        /// indexer replaces the Guid of an existing name.
        /// </summary>
        public void AddMethod(string stName, Guid guid)
        {
            Debug.Assert(_Methods.ContainsKey(stName) == false && _Methods.ContainsValue(guid) == false);
            _Methods[stName] = guid;
        }

        public void RemoveMethod(string stName)
        {
            _Methods.Remove(stName);
        }

		public Hashtable Properties
        {
			get { return _Properties; }
		}

		public void AddProperty(string stName, Guid guid)
		{
			Debug.Assert(this.Properties.ContainsKey(stName) == false && this.Properties.ContainsValue(guid) == false);
			this.Properties[stName] = guid;
		}

		public void RemoveProperty(string stName)
		{
			this.Properties.Remove(stName);
		}

		/// <summary>
		/// Empties the existing table instances, so references obtained earlier from Methods and
		/// Properties see the change.
		/// </summary>
		public void Clear()
        {
            _fbGuid = Guid.Empty;
            _fbName = null;
            _Methods.Clear();
            this._Properties.Clear();
        }

        /// <summary>
        /// Swaps in new tables rather than editing the old ones, so a table obtained earlier from
        /// Methods or Properties keeps the old Guids. Only the keys carry over; every value is a
        /// new Guid.
        /// </summary>
        public void UpdateGuids()
        {
            _fbGuid = Guid.NewGuid();
            Hashtable ht = _Methods;
            this._Methods = new CaseInsensitiveHashtable();
            foreach (DictionaryEntry de in ht)
            {
                this._Methods[de.Key] = Guid.NewGuid();
            }

            Hashtable hh = this._Properties;
            this._Properties = new CaseInsensitiveHashtable();
            foreach (DictionaryEntry de in hh)
            {
                this._Properties[de.Key] = Guid.NewGuid();
            }
        }

        [DefaultSerialization("FbMethods")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private Hashtable SerMethods
        {
            get { return this._Methods; }
            // A case-insensitive table is adopted as it is. Any other table is copied into the
            // current one, where Add throws if two keys differ only in case.
            set
            {
                if (value is CaseInsensitiveHashtable)
                    this._Methods = (CaseInsensitiveHashtable)value;
                else
                {
                    this._Methods.Clear();
                    foreach (DictionaryEntry de in value)
                        this._Methods.Add(de.Key, de.Value);
                }
            }
        }

		[DefaultSerialization("FbProperties")]
		[StorageVersion("4.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageDefaultValue(null)]
		private Hashtable SerProperties
        {
			// Creates an empty table when the field is null, so serialization never reads null
			// here.
			get
			{
				if (this._Properties == null)
					this._Properties = new CaseInsensitiveHashtable();
				return this._Properties;
			}
			set
			{
				if (value is CaseInsensitiveHashtable)
					this._Properties = (CaseInsensitiveHashtable)value;
				else
				{
					this._Properties.Clear();
					foreach (DictionaryEntry de in value)
						this._Properties.Add(de.Key, de.Value);
				}
			}
		}
    }
}
