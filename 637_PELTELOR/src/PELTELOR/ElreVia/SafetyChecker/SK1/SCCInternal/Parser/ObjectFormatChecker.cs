/*
 * Collects, for one object, the format findings raised during parsing. Malformed content is
 * reported as fatal through the reporter while parsing goes on, and ReportedMalformat remembers
 * that this happened; an overlong section aborts by exception. Codes newer than this reader knows
 * are tracked per class, and they count as malformed only when the section's format version
 * forbids new codes.
 */
using _3S.ElreVia.SafetyChecker.CodeChecker;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

using AP.Util;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
	[ConditionalActivateMessages("AP.Safety")]
	internal class ObjectFormatChecker : IFormatReport
	{
		private bool _bReportedMalformat = false;
		private Reporter _rep;
		private CodeObjectPositions _cop;

		private bool _bAnyIncompatFwdNewCodes = false;
		/// <summary>
		/// Indexed by the CodesClass value cast to int, so every class passed in must map to 0
		/// through 6 or the index throws.
		/// </summary>
		private bool[] _abFwdNewCodes = new bool[7];


		internal ObjectFormatChecker(Reporter rep, CodeObjectPositions cop)
		{
			_rep = rep;
			_cop = cop;
		}

		public bool ReportedMalformat { get { return _bReportedMalformat; } }

		internal void ReportMalformatAndContinue(Encode enc, string stInfo)
		{
			_rep.Fatal(new ObjGenericPosition(_cop), "PSERR2_ObjectEncodingXY", (int)enc, stInfo);
			_bReportedMalformat = true;
		}

		internal bool CheckAlternativeSectionVariant(int nSectionTag)
		{
			if (VersionHandling.SectionIsIncompatibleVariant(nSectionTag))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true when bytes remain unread in the section, so the caller skips them; such
		/// appendix data is accepted silently only where the section allows it. Returns false when
		/// the processed and expected lengths match exactly.
		/// </summary>
		internal bool CheckSectionExcess(int nSectionTag, long lProcessedLength, long lExpectedLength)
		{
			if (lProcessedLength < lExpectedLength)
			{
				if (VersionHandling.SectionMayContainAppendixData(nSectionTag))
				{
					// data just are not relevant for this version: treated as compatible
				}
				else
				{
					ReportMalformatAndContinue(Encode.ParseSectfmtverForbidsAppendix, nSectionTag.ToString());
				}
				return true;
			}
			else if (lProcessedLength > lExpectedLength)
			{
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 3);
			}

			return false;
		}

		public bool EncounteredIncompatFwdNewCodes { get { return _bAnyIncompatFwdNewCodes; } }

		public bool EncounteredFwdNew(CodesClass cc) { return _abFwdNewCodes[(int)cc]; }

		internal bool CheckExtendedCheckerParams(int nSectionTag, CheckerParams chkparms)
		{
			// Unlike ReportUnknownCodeInSection, this path never sets the overall incompatible
			// flag; on the malformed path the unknown flags are cleared instead.
			if (chkparms.HasUnknownWarningFlags)
			{
				if (VersionHandling.SectionMayContainNewCodes(nSectionTag))
				{
					// information: we encountered forward incompatible codes (development for future version?)
					_abFwdNewCodes[(int)CodesClass.WarningFlags] = true;
				}
				else
				{
					// not a known parameter at all: really malformat?
					ReportMalformatAndContinue(Encode.ParseSectfmtverForbidsNewCode, CodesClass.WarningFlags.ToString().ToLower());
					chkparms.ResetUnknownWarningFlags();
				}

				return true;
			}

			return false;
		}

		internal void ReportUnknownCodeInSection(int nSectionTag, CodesClass cc)
		{
			_bAnyIncompatFwdNewCodes = true;
			_abFwdNewCodes[(int)cc] = true;

			if (!VersionHandling.SectionMayContainNewCodes(nSectionTag))
			{
				ReportMalformatAndContinue(Encode.ParseSectfmtverForbidsNewCode, cc.ToString().ToLower());
			}
			else
			{
				// information: we encountered forward incompatible codes (development for future version?)
			}
		}
	}
}
