/*
 * Converts IEC literal text or values into raw target bytes for an application, and answers the
 * project-tree questions this needs: which application sits under a device, which device owns an
 * object, and which code generator, byte order, target settings and runtime version apply.
 * ConvertLiteralToRaw parses text into a canonical value and gets the type for the type class,
 * then hands off to ConvertValueToRaw. ConvertValueToRaw takes the byte order from the
 * application's code generator. It first replaces a string naming a constant or init-only variable
 * with that variable's literal value, or with the implicit value of an enum member. All state is
 * read from APEnvironment and the primary project; the class holds none of its own.
 */
namespace PELTELOR.ElreVia.OnlineManager {
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
	      using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.LanguageModelUtilities;
	 using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.DeviceObject;

    internal static class TMH {
        
        public static byte[] ConvertLiteralToRaw(string stIEC, TypeClass tc, Guid gdApp) {
            Debug.Assert(stIEC != null);
            // Null is returned when no type can be built for the type class.
            IType tType = GetTypeFromClass(tc);
            if (tType == null) {
                return null;
            } else {
                object oCanonical;
                // Text the IEC converter rejects with a format or cast error is passed on
                // unchanged as a string, so ConvertValueToRaw can still try to resolve it as a
                // constant name; an out-of-range literal yields null instead.
                try {
                    ILiteralConverter cvt = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                    Debug.Assert(cvt != null);
                    cvt.GetLiteralValue(stIEC, out oCanonical, out _);
                } catch (FormatException) {
                    oCanonical = stIEC;
                } catch (InvalidCastException) {
                    oCanonical = stIEC;
                } catch (OverflowException) {
                    return null;
                }
                Debug.Assert(oCanonical != null);
                return ConvertValueToRaw(oCanonical, tType, gdApp);
            }
        }

        /// <summary>
        /// Searches the device and every object below it for the first application object whose
        /// name matches, ignoring case. If two applications share a name, the one returned depends
        /// on the walk order of AllDescendants. Returns Guid.Empty when no project is open, the
        /// device does not exist or nothing matches.
        /// </summary>
        public static Guid GetApplicationGuid(Guid gdDevObj, string stApplicationName) {
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj != null && APEnvironment.ObjectMgr.ExistsObject(proj.Handle, gdDevObj)) {
                foreach (IMetaObjectStub mos in AllDescendants(proj.Handle, gdDevObj)) {
                    if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType)
                    && string.Compare(mos.Name, stApplicationName, StringComparison.InvariantCultureIgnoreCase) == 0) {
                        return mos.ObjectGuid;
                    }
                }
            }
            return Guid.Empty;
        }
        
        private static IEnumerable<IMetaObjectStub> AllDescendants(int nProjHandle, Guid gdRoot) {
            return new EnuDescs(nProjHandle, gdRoot);
        }
        
        /// <summary>
        /// Lazy walk over a work list that starts with the root: each popped Guid is yielded and
        /// its sub-object Guids are pushed. The object manager is queried at every step, so Guids
        /// whose object no longer exists are skipped rather than failing.
        /// </summary>
        private class EnuDescs : IEnumerable<IMetaObjectStub> {
            public EnuDescs(int nProjHandle, Guid gdRoot) {
                m_nProjHandle = nProjHandle;
                m_gdRoot = gdRoot;
            }
            public IEnumerator<IMetaObjectStub> GetEnumerator() {
                LStack<Guid> stk = new LStack<Guid>();
                stk.Push(m_gdRoot);
                while (stk.Count != 0) {
                    Guid gdCurrent = stk.Pop();
                    if (APEnvironment.ObjectMgr.ExistsObject(m_nProjHandle, gdCurrent)) {
                        IMetaObjectStub mosCur = APEnvironment.ObjectMgr.GetMetaObjectStub(m_nProjHandle, gdCurrent);
                        yield return mosCur;
                        foreach (Guid gdSub in mosCur.SubObjectGuids) {
                            stk.Push(gdSub);
                        }
                    }
                }
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return GetEnumerator();
            }
            readonly int m_nProjHandle;
            Guid m_gdRoot;
        }

        /// <summary>
        /// Prefers the type service offered by a precompile service that implements
        /// ILMPreCompileService5; otherwise the type is built by parsing the type name as an IEC
        /// type declaration.
        /// </summary>
        public static ICompiledType GetTypeFromClass(TypeClass tc) {
            ILMTypeService service = GetTypeService();
            if (service == null) {
                return GetTypeFromClassLegacy(tc);
            } else {
                return service.GetType(tc);
            }
        }

        private static ILMTypeService GetTypeService() {
            // A new type service is created on each call; null means the precompile service lacks
            // this interface.
            ILMPreCompileService5 service = APEnvironment.LMServiceProvider.PreCompileService as ILMPreCompileService5;
            if (service != null) {
                return service.CreateTypeService();
            }
            return null;
        }
        
        private static ICompiledType GetTypeFromClassLegacy(TypeClass tc) {
            string stTypeName;
            // DateAndTime and TimeOfDay are spelled with underscores, e.g. TimeOfDay becomes
            // TIME_OF_DAY; every other member is parsed by its enum name as it stands.
            switch (tc) {
                case TypeClass.DateAndTime: stTypeName = "DATE_AND_TIME"; break;
                case TypeClass.TimeOfDay:   stTypeName = "TIME_OF_DAY";   break;
                default:                    stTypeName = tc.ToString();   break;
            }
            IScanner scn = APEnvironment.LanguageModelMgr.CreateScanner(stTypeName, false, false, false, false);
            IParser   p = APEnvironment.LanguageModelMgr.CreateParser(scn);
            ICompiledType tType = p.ParseTypeDeclaration();
            return tType;
        }
        
        public static ByteOrder? GetTargetByteOrderOfApp(Guid gdApp) {
            // Uses the application's reference compile context when it already holds a code
            // generator. Otherwise it walks from the application up to its root object and, if
            // that root is a device, builds a non-simulation code generator for it. Null means the
            // byte order could not be determined.
            ICodegenerator cg = null;
            ICompileContext cc = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(gdApp);
            if (cc != null && cc.Codegenerator != null) {
                cg = cc.Codegenerator;
            } else {
                IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
                if (proj != null && Exists<IApplicationObject>(proj.Handle, gdApp)) {
                    Guid gdDev = GetDeviceGuid(proj.Handle, gdApp);
                    if (gdDev != Guid.Empty) {
                        cg = CreateCodegenerator(gdDev, false);
                    }
                }
            }
            // A code generator with Pritatro byte order means most significant byte first;
            // otherwise the order is least significant byte first.
            return cg == null ? null : (ByteOrder?)(cg.PritatroByteOrder ? ByteOrder.MSB : ByteOrder.LSB);
        }

        public static ByteOrder? GetTargetByteOrderOfDevice(Guid gdDevice) {
            // A non-empty Guid that is not a device in the primary project makes
            // CreateCodegenerator throw ArgumentException, which is not caught here.
            if (gdDevice != Guid.Empty) {
                ICodegenerator cg = CreateCodegenerator(gdDevice, false);
                return  cg == null ? null : (ByteOrder?)(cg.PritatroByteOrder ? ByteOrder.MSB : ByteOrder.LSB);
            } else {
                return null;
            }
        }
        
        // Creates a new 'ICodeGenerator' object that links to a device.
        public static ICodegenerator CreateCodegenerator(Guid gdDevice, bool bSimulation) {
            Debug.Assert(gdDevice != Guid.Empty);
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            // The assert only acts in debug builds; this check also throws in release, and also
            // when no project is open or the Guid is not a device.
            if (gdDevice == Guid.Empty || proj == null || !Exists<IDeviceObject>(proj.Handle, gdDevice)) {
                throw new ArgumentException("CreateCodegenerator");
            }
            // Simulation always uses the CreateCode386 generator. Otherwise the generator named by
            // the codegenerator Guid in the target settings is created and set up. Missing
            // settings, an unparsable Guid or any failure during creation or setup fall back to
            // CreateCode386, so only the argument check above can throw.
            try {
                if (bSimulation) {
                    return APEnvironment.CreateCode386();
                } else {
                    ITargetSettings settings = GetTargetSettings(gdDevice);
                    if (settings == null) {
                        return APEnvironment.CreateCode386();
                    } else {
                        string stCgGuid = LocalTargetSettings.CodegeneratorGuid.GetStringValue(settings);
                        ICodegenerator cg = APEnvironment.CreateCodegenerator(new Guid(stCgGuid));
                        cg.Setup(settings);
                        return cg;
                    }
                }
            } catch {
                return APEnvironment.CreateCode386();
            }
        }
        
        private static Guid GetDeviceGuid(int nProj, Guid gdObj) {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
            // Empty-bodied loop: climbs parent links until it reaches an object with no parent, so
            // an object nested at any depth resolves to its top-level object; gdObj must exist.
            for (; mos.ParentObjectGuid != Guid.Empty; mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, mos.ParentObjectGuid));
            if (!typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType)) {
                return Guid.Empty;
            } else {
                return mos.ObjectGuid;
            }
        }

        /// <summary>
        /// True only if the object exists and its type implements or derives from T.
        /// </summary>
        private static bool Exists<T>(int nProj, Guid gdObj) {
            if (APEnvironment.ObjectMgr.ExistsObject(nProj, gdObj)) {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
                return typeof(T).IsAssignableFrom(mos.ObjectType);
            } else {
                return false;
            }
        }

        private static T GetObjToRead<T>(int nProj, Guid gdObj) {
            // The cast throws InvalidCastException if the object read is not a T.
            return (T)APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj).Object;
        }
        
        
        public static byte[] ConvertValueToRaw(object value, IType t, Guid gdApp) {
            // Every failure gives null: an unknown byte order, or any exception thrown while
            // resolving or converting the value.
            ByteOrder? mbo = GetTargetByteOrderOfApp(gdApp);
            if (!mbo.HasValue) {
                return null;
            }
            try {
                object oResolved = ResolveConstant(value, t, gdApp);
                return APEnvironment.LanguageModelMgr.ConvertToRaw(oResolved, t, Guid.Empty, mbo.Value);
            }  catch {
            }
            return null;
        }

        /// <summary>
        /// attempt to resolve value if value is a literal representing a constant
        /// </summary>
        private static object ResolveConstant(object v, IType t, Guid gdApp) {
            // Values that are not strings are already canonical and are converted as they are.
            string st = v as string;
            if (st == null) {
                return v;
            }
            IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp);
            if (pcc == null) {
                return v;
            }
            IPrecompileScope scpPcc = pcc.CreatePrecompileScope(Guid.Empty);
            if (scpPcc == null) {
                return v;
            }
            IScanner scn = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
            IParser2 pcs =(IParser2) APEnvironment.LanguageModelMgr.CreateParser(scn);
            IExpression expr = pcs.ParseExpression();
            if (expr == null) {
                return v;
            }
            IExpression constName;
            // For a component access such as A.B, only the right-hand part is looked up; any other
            // expression is looked up whole. Lookup uses the expression's ToString text.
            ICompoAccessExpression compExpr = expr as ICompoAccessExpression;
            if (compExpr != null) {
                constName = compExpr.Right;
            } else {
                constName = expr;
            }
            object oVal;
            if (scpPcc.FindDeclaration(constName.ToString(), out var rVar, out var rSig, out var rDeclScope) && rVar != null) {
                // Only constants and init-only variables are substituted; any other variable keeps
                // the original text.
                bool bResolve = rVar.HasFlag(VarFlag.Constant) || rVar.HasFlag(VarFlag.InitOnly);
                if(bResolve) {
                    // An enum member without initializer gets its position-derived value. A
                    // variable without initializer, or with a non-literal or unsupported literal
                    // initializer, keeps the original text.
                    if (rVar.Initial == null && rSig.GetFlag(SignatureFlag.Enum)) {
                        return GetImplicitEnumValue(rSig, rVar);
                    } else if(rVar.Initial == null) {
                        return v;
                    } else if(!rVar.Initial.IsLiteral) {
                        return v;
                    } else if(!GetLiteralValue(rVar.Initial.Literal(null), out oVal)) {
                        return v;
                    } else {
                        return oVal;
                    }
                }
            }
            return v;
        }

        private static bool GetLiteralValue(ILiteralValue litval, out object v) {
            v = null;
            // Maps the literal kind to a boxed value: signed as long and unsigned as ulong. Any
            // other kind returns false with v left null.
            switch (litval.KindOf) {
                case KindOfLiteral.Bool: v = litval.Bool; return true;
                case KindOfLiteral.Signed: v = litval.SignedLong; return true;
                case KindOfLiteral.Unsigned: v = litval.UnsignedLong; return true;
                case KindOfLiteral.Float: v = litval.Float; return true;
                case KindOfLiteral.String: v = litval.String; return true;
                default: return false;
            }
        }
        
        /// <summary>
        /// Finds the member's position by reference identity in the signature's constant list.
        /// Throws if the signature is not an enum, the member has an initializer, or the member is
        /// not in the list.
        /// </summary>
        private static object GetImplicitEnumValue(ISignature sig, IVariable var) {
            if(sig == null || var == null) {
                throw new ArgumentNullException("GetImplicitEnumValue");
            }
            if(!sig.GetFlag(SignatureFlag.Enum) || var.Initial != null) {
                throw new ArgumentException("GetImplicitEnumValue");
            }
            int idx = -1;
            IVariable[] vblist = sig.Constant;
            for(int i=0; idx == -1 && i != vblist.Length; i++) {
                if(vblist[i] == var) {
                    idx = i;
                }
            }
            if(idx == -1) {
                throw new ArgumentException("GetImplicitEnumValue");
            }
            return GetImplicitEnumValue(vblist, idx);
            
        }
        
        /// <summary>
        /// Walks back to the nearest predecessor with a literal initializer and adds one per step.
        /// For members A, B := 5, C: C is 6, and A is 0 because it comes first.
        /// </summary>
        private static object GetImplicitEnumValue(IVariable[] constants, int idx) {
            Debug.Assert(constants != null);
            Debug.Assert(0 <= idx && idx < constants.Length);
            Debug.Assert(constants[idx].Initial == null);
            if (idx == 0)
            {
                return (long)0;
            }
            else {
                IVariable prevVariable = constants[idx - 1];
                object vprev;
                if (prevVariable.Initial == null) {
                    vprev = GetImplicitEnumValue(constants, idx - 1);
                } else if(prevVariable.Initial.IsLiteral) {
                    if(!GetLiteralValue(prevVariable.Initial.Literal(null), out vprev)) {
                        throw new Exception("Invalid literal type");
                    }
                } else {
                    throw new Exception("Not a literal");
                }

                // Checked arithmetic turns a step past long.MaxValue or ulong.MaxValue into an
                // OverflowException. A predecessor value that is neither long nor ulong, such as a
                // float or string literal, throws.
                if (vprev is long) {
                    long num1 = (long)vprev;
                    checked { return 1L + num1; }
                } else if (vprev is ulong) {
                    ulong num2 = (ulong)vprev;
                    checked { return 1ul + num2; }
                } else {
                    throw new Exception("non-integral enum constant");
                }
            }
        }

        public static ITargetSettings GetTargetSettings(Guid gdDevice) {
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            Debug.Assert(proj != null && gdDevice != Guid.Empty);
            // Settings are looked up by the device identification stored on the device object; a
            // null result is handled by CreateCodegenerator as a fallback.
            IDeviceObject devobj = GetObjToRead<IDeviceObject>(proj.Handle, gdDevice);
            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devobj.DeviceIdentification);
        }
        
        public static Version GetRuntimeIdentification(Guid gdDevice) {
            ITargetSettings moNew = GetTargetSettings(gdDevice);
            string stRuntime = LocalTargetSettings.RuntimeVersion.GetStringValue(moNew);
            try {
                return new Version(stRuntime);
            } catch {
            }
            return new Version(1, 0, 0, 0);
        }
    }
}
