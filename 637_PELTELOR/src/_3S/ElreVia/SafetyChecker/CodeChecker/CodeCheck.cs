/*
 * Runs the checks on a compiled safety application. YellowChecks validates its inputs, checks the
 * application CRC, parses the binary into code objects using the supplied positions, and checks
 * the CRC again. When the parser's flag is set, it walks all objects through MyBinAppChecker and
 * stores an execution key in the report. MyBinAppChecker visits each object and reports or skips
 * those the parser marked as malformed or as holding unknown forward codes. For the rest it checks
 * properties, declarations, each present instruction section and useless locals. The summary over
 * objects and globals runs only when no object was skipped. Exceptions raised inside the main try
 * become a fatal message plus an aborted flag on the report, while the argument checks at the top
 * throw to the caller directly.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.SafetyChecker.MessageOutput;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Parser;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions;
using _3S.ElreVia.SafetyEditor;
using _3S.ElreVia.SafetyChecker.Test;
using Global = PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Global;


namespace _3S.ElreVia.SafetyChecker.CodeChecker
{
    [ConditionalActivateMessages("AP.Safety")]
    public static class CodeCheck
    {
        /// <summary>
        /// Returns the report for the run; after the argument checks, failures are reported through
        /// the returned object rather than thrown.
        /// </summary>
        public static IReport YellowChecks (byte[] abyAppCode,
                                           uint uiAppCrc,
                                           ApplicationPositions appPositions,
                                           ISafetyCrcCalculator crcCalculator
                                          )
        {
            if (abyAppCode == null)
            {
                throw new ArgumentNullException(nameof(abyAppCode));
            }
            if (appPositions == null)
            {
                throw new ArgumentNullException(nameof(appPositions));
            }
            if (crcCalculator == null)
            {
                throw new ArgumentNullException("crcCalculator ");
            }
            // Being non-null is not enough: the calculator must also pass
            // ExternalObjectsHandling.IsYellowCrcCalculator, and any other calculator is rejected
            // before work starts.
            if (!ExternalObjectsHandling.IsYellowCrcCalculator(crcCalculator))
            {
                throw new ArgumentOutOfRangeException(nameof(crcCalculator));
            }
    
            
            Reporter                    rep         = new Reporter();
            // A provider with no position, used for messages that concern the whole application
            // rather than one object.
            IPositionProvider           ppGlobEnv   = new PositionProvider((SCCOutputPosition)null);
    
            /*  check CRC, parse binary  */
            try
            {
                CrcHandling              crchnd             = new CrcHandling(crcCalculator);
    
            // manipulate test data
            if (TestHelper.DataManipulationManager != null)
            {
                bool b0 = false;

                bool corruptData = (bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(b0, "YellowChecks_CorruptBefore");

                if (corruptData)
                {
                    abyAppCode = TestHelper.GetCorruptedByteArray(abyAppCode);
                }
            }
                // Nothing is read back from this call, so a CRC failure can only show up as an
                // exception handled by the catch clauses below.
                crchnd.CheckApplicationCrc(abyAppCode, uiAppCrc);
    
                bool                        fAppDecodFail   = false;
                ApplicationParser           appparser       = new ApplicationParser(crchnd, rep);
                // The parser fills fAppDecodFail through the out parameter; the branch below goes
                // on with the checks only when it is true.
                List<ICodeObject>           objects         = appparser.BuildApplicationFromCode(abyAppCode, appPositions, out fAppDecodFail);

            // manipulate test data
            if (TestHelper.DataManipulationManager != null)
            {
                bool b0 = false;

                bool corruptData = (bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(b0, "YellowChecks_CorruptBetween");

                if (corruptData)
                {
                    abyAppCode = TestHelper.GetCorruptedByteArray(abyAppCode);
                }
            }
                // The CRC is checked again on the bytes as they stand after parsing and any
                // manipulation in between.
                crchnd.CheckApplicationCrc(abyAppCode, uiAppCrc);
    
                if (!fAppDecodFail)
                {   // some object(s) failed to decode, so nothing more to do until recompile
                    // Dropping the reporter makes the code after the try return a fresh report
                    // that holds only a fatal content-mismatch message.
                    rep = null;
                }
                else
                {   // all objects decoded, so now do the straightforwardly derived checks
                    // Without CheckerParams this gives 0, but the MyBinAppChecker constructor then
                    // throws on the null parameters, so Check is not reached in that case.
                    int                 nMaxNumSignificantChars = (rep.CheckerParams == null) ? 0 : rep.CheckerParams.MaxNumSignificantCharacters;
                    ObjectCursor        ocurApp                 = ObjectCursor.NewCursorAndAttributes(objects, appPositions, nMaxNumSignificantChars);
                    MyBinAppChecker     binappchk               = new MyBinAppChecker(ocurApp, rep);
                    binappchk.Check(ppGlobEnv);
                    SExecutionKey      xkey    = new SExecutionKey();
                    // The key records the CRC, the code length in bytes and the object count; for
                    // example, a 4096-byte application parsed into 12 objects gives SetData(crc,
                    // 4096, 12).
                    xkey.SetData (uiAppCrc, abyAppCode.Length, objects.Count);
                    rep.SetExecutionKey(xkey);
                }
            }
            catch (ReportedAbortException e1)
            { // fatal isn't in the WrongException message case, but abort still was signaled
                rep.SetAborted();
            }
            catch (AbstractMessageException e2)
            {
                rep.Fatal(ppGlobEnv, e2.Key, e2.GetArgs());
                rep.SetAborted();
            }
            catch (InternalLogicErrorException e3)
            {
                string  callerMethod        = ((e3.TargetSite != null) && (e3.TargetSite.Name != null)) ? e3.TargetSite.Name : "?";
                rep.Fatal(ppGlobEnv, "PSERR0_InternalLogicalErrorXY", callerMethod, e3.ErroneousCodesClass);
                rep.SetAborted();
            }
            catch (ArgumentException e4)
            {
                string  callerMethod        = ((e4.TargetSite != null) && (e4.TargetSite.Name != null)) ? e4.TargetSite.Name : "?";
                rep.Fatal(ppGlobEnv, "PSERR0_InternalLogicalErrorXY", callerMethod, e4.ParamName);
                rep.SetAborted();
            }
            catch (Exception e5)
            {
                string  callerMethod        = ((e5.TargetSite != null) && (e5.TargetSite.Name != null)) ? e5.TargetSite.Name : "?";
                string  exceptionName   = e5.GetType().Name;
                rep.Fatal(ppGlobEnv, "PSERR0_InternalLogicalErrorXY", callerMethod, exceptionName);
                rep.SetAborted();
            }
            // rep is null only through the flag branch above; every catch clause keeps the
            // reporter it was given.
            if (rep == null)
            {   // that can normally only mean some object(s) have been decoded, but their # disfits the expected # => UNREF
                Reporter    unrep   = new Reporter();
                unrep.Fatal (ppGlobEnv, "PSERR0_InternalLogicalErrorXY", "appPositions", "Content mismatch");
                unrep.SetAborted();
                return unrep;
            }
            return rep;
        }
    
    
        /*---------------------------------  MyBinAppChecker  ------------------------------------
          Allows a traversal of bin.code and checking it for correctness,
          beginning with type checking of the declarations
          --
        */
        internal class MyBinAppChecker : IAppContextProvider
        {
            /// <summary>
            /// The cursor over all application objects; AllObjects and the search method each take
            /// a new cursor from it through GetNewAll.
            /// </summary>
            private     ObjectCursor     _ocurTheApp;
            private     Reporter         _rep;
            private     CheckerParams    _chkparms;
    
            /// <summary>
            /// Fails fast with ReportAndAbortException in three cases, checked in this order:
            /// missing checker parameters, a target version that VersionHandling cannot check
            /// against, and unknown warning flags.
            /// </summary>
            internal MyBinAppChecker(ObjectCursor ocurApp, Reporter rep)
            {
                _ocurTheApp     = ocurApp;
                _rep            = rep;
                _chkparms       = rep.CheckerParams;
                if (_chkparms == null)
                {   // that normally also would mean: we cannot not have parsed a SafetyEditor section, so something more is wrong
                    throw (new ReportAndAbortException ("PSERR3_ProjStructXY", 92, 0));
                }
                if (!VersionHandling.CanCheckAgainst(_chkparms.TgtExecVersion))
                {   // Target version has been found invalid, or an unsupported version class was requested
                    throw (new ReportAndAbortException ("VER5_TgtverX_CheckNotSupported", VersionHandling.DisplayTgtExecVersion(_chkparms.TgtExecVersion)));
                }
                if (_chkparms.HasUnknownWarningFlags)
                {   // We cannot rely on seeing everything we need to check the build setting. We would have to simply
                    //	assume worst case, which is less useful than completely ignoring. So we'd better not report at all
                    throw (new ReportAndAbortException ("VER3_IncompatFwdObjectFmtXUnknownElements", _chkparms.ObjectCreatorVersion));
                }
            }
            
            public ObjectCursor     AllObjects                                                  { get { ObjectCursor    ocurApp   = _ocurTheApp.GetNewAll();            return ocurApp; } }
    
            /// <summary>
            /// Searches the whole application from a new cursor for the first object whose IEC name
            /// potentially matches stObj, including malformatted objects when asked. Returns the
            /// cursor positioned on that object, or null when nothing matches.
            /// </summary>
            public AbstractObjectProvider   FindFirstObjectAlternativeMatch (string stObj, bool bAlsoMalformatted)
            {
                ObjectCursor        ocurSearch  = _ocurTheApp.GetNewAll();
                if (ocurSearch.MoveToNextMatchingIec (Same.Potentially, stObj, bAlsoMalformatted))
                {
                    return ocurSearch;
                }
                return null;
            }
    
    
            /// <summary>
            /// Walks each object once and returns true whenever it returns normally; failures leave
            /// instead through ReportedAbortException or any exception not caught here.
            /// </summary>
            internal bool Check (IPositionProvider ppEntireApp)
            {
                int                     nNumberMalformatted     = 0;
                int                     nNumberWellformatted    = 0;
                ObjectCursor            ocurObjProc             = AllObjects;
                // MoveNext is called once before the loop so that the first object is current when
                // Valid is first tested.
                ocurObjProc.MoveNext();
                while (ocurObjProc.Valid)
                {
                    ICodeObject             tgtobj          = ocurObjProc.PObject;
                    try
                    {
                        if (tgtobj.FormatReport.ReportedMalformat)
                        {   // this object does not fit our reading scheme: report + skip
                            nNumberMalformatted++;
                        }
                        else if (tgtobj.FormatReport.EncounteredIncompatFwdNewCodes)
                        {
                            nNumberMalformatted++;
                            IPositionProvider   pp;
                            if (tgtobj.FormatReport.EncounteredFwdNew (CodesClass.Opcodes))
                            {
                                pp  = ocurObjProc.PPosImplpart;
                            }
                            else if (tgtobj.FormatReport.EncounteredFwdNew (CodesClass.ObjectProperties))
                            {
                                pp  = ocurObjProc.PPosProperties;
                            }
                            else
                            {
                                pp  = ocurObjProc.PPosDeclpart;
                            }
                            _rep.Fatal (pp, "VER3_IncompatFwdObjectFmtXUnknownElements", tgtobj.ObjectMetaInfo.CreatorDisplay);
                        }
                        else
                        {
                            nNumberWellformatted++;
                            MyCheckObject (ocurObjProc);
                        }
                    }
                    catch (ReportAndAbortException e)
                    {   // we now know this can no longer be continued, so report + immediate abort. NOT MBL: RareStatos test
                        _rep.Fatal (ocurObjProc.PPosObjectNoPosition, e.Key, e.GetArgs());
                        // The fatal message is already recorded, so YellowChecks only sets the
                        // aborted flag when it catches this.
                        throw new ReportedAbortException();
                    }
                    catch (ObjectEncodingException e)
                    {   // we now know this can no longer be continued, so report + immediate abort. 
                        _rep.Fatal (ocurObjProc.PPosObjectNoPosition, e.Key, e.GetArgs());
                        throw new ReportedAbortException();
                    }
                    // Reached only when no abort was thrown, so the walk stops at the first object
                    // that raises one.
                    ocurObjProc.MoveNext();
                }
    
                if (nNumberMalformatted > 0)
                {   // If we couldn't check all objects, don't try to check whether our globals are ok either
                }
                else
                {   // must be checked AFTER defined: if 1 or more def_name are still unlinked, 
                    //	that's an extended safety error since any use would get correctly detected as error
                    Global.Checker.CheckObjectsAndGlobalsSummary(this, ppEntireApp, _rep);
                }
    
                return true;
            }
    
            /// <summary>
            /// Checks one well-formatted object in a fixed order: properties and conflicts using
            /// the cursor's lookback, each declaration, the declaration-part summary, then Precode,
            /// Taskcode, Postcode and Callcode when present, and finally useless local
            /// declarations.
            /// </summary>
            private void MyCheckObject (ObjectCursor ocur)
            {
                ICodeObject     obj             = ocur.PObject;
                Global.Checker.CheckObjectPropertiesAndConflicts (ocur, ocur.GetLookback(), _rep);
    
                // first check the declarations, indicate wh. were used and which were never referenced
                DeclarationCursor       ocurDecls   = new DeclarationCursor(ocur);
                DeclCorrectnessChecker  dc          = new DeclCorrectnessChecker (_rep, this);
                // Both counters are filled by reference while walking the declarations, then
                // handed to the declaration-part summary check.
                int                     nNumSafetySections  = 0;
                int                     nNumAddresses       = 0;

                ocurDecls.MoveNext();
                while (ocurDecls.Valid)
                {
                    dc.CheckAndAttributeThis (ocur, ocurDecls, ref nNumAddresses, ref nNumSafetySections);
                    ocurDecls.MoveNext();
                }
    
                DeclSummaryChecker.CheckDeclarationPartSummary (ocur, nNumAddresses, nNumSafetySections, _rep, _chkparms);
    
                if (obj.Precode != null)
                {
                    // A new InstructionChecker is built for each section, so no checker instance
                    // carries over from one section to the next.
                    InstructionChecker      instrchk    = new InstructionChecker (_chkparms, ocur, _rep, this);
                    InstructionCursor       ocurInstr   = new InstructionCursor (ocur, obj.Precode, false);
    
                    ocurInstr.MoveNext();
                    while (ocurInstr.Valid)
                    {   // Check those instructions, which are permitted in PRE
                        // ocurDecls is passed as the declaration loop left it, after its last
                        // MoveNext.
                        instrchk.CheckInstruction (ocurInstr, ocurDecls);
                        ocurInstr.MoveNext();
                    }
                }
                if (obj.Taskcode != null)
                {
                    InstructionChecker      instrchk    = new InstructionChecker (_chkparms, ocur, _rep, this);
                    InstructionCursor       ocurInstr   = new InstructionCursor (ocur, obj.Taskcode, false);
    
                    ocurInstr.MoveNext();
                    while (ocurInstr.Valid)
                    {   // Check those instructions, which are permitted in main body
                        instrchk.CheckInstruction (ocurInstr, ocurDecls);
                        ocurInstr.MoveNext();
                    }
                }
                if (obj.Postcode != null)
                {
                    InstructionChecker      instrchk    = new InstructionChecker (_chkparms, ocur, _rep, this);
                    InstructionCursor       ocurInstr   = new InstructionCursor (ocur, obj.Postcode, false);
    
                    ocurInstr.MoveNext();
                    while (ocurInstr.Valid)
                    {   // Check those instructions, which are permitted in POST
                        instrchk.CheckInstruction (ocurInstr, ocurDecls);
                        ocurInstr.MoveNext();
                    }
                }
                if (obj.Callcode != null)
                {
                    InstructionChecker      instrchk    = new InstructionChecker (_chkparms, ocur, _rep, this);
                    // Only the Callcode cursor is created with true as its third argument; the
                    // other three sections pass false.
                    InstructionCursor       ocurInstr   = new InstructionCursor (ocur, obj.Callcode, true);
    
                    ocurInstr.MoveNext();
                    while (ocurInstr.Valid)
                    {   // Check the safety sequence
                        instrchk.CheckInstruction (ocurInstr, ocurDecls);
                        ocurInstr.MoveNext();
                    }
                }
                // A separate checker is made for the useless-local check, which runs after every
                // present instruction section and on a new cursor from ocurDecls.GetNew().
                InstructionChecker      icLast      = new InstructionChecker (_chkparms, ocur, _rep, this);
                DeclSummaryChecker.CheckUselessLocalDeclarations (ocurDecls.GetNew(), icLast);
            }
        }
    }
}
