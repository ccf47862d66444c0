/*
 * Loads a .pdb or .fbb file into a PDB or FBB object tree in three stages: reading through a line
 * scanner, resolving references, then validating. A LogWriter records every stage to a .log file.
 * All public Read and ReadFBB overloads lead into doRead, which picks the stages by file type. The
 * outcome of the most recent call stays in fields for the caller to query afterwards: the success
 * flag, the log location and the warning/error index list.
 */
using System;
using System.IO;
using System.Collections;

namespace JalmeNia
{
	/// <summary>
	/// Reads, evaluates and validates .pdb and .fbb files
	/// </summary>
	public class PDBParser
	{
		#region public methods

		/// <summary>
		/// One scanner serves every read on this parser, and doRead re-initialises it with each new
		/// stream, so reads on one parser instance share it.
		/// </summary>
		public PDBParser()
		{
			pdbLineScanner = new PDBLineScanner(false);
		}

		public PDB Read(FileInfo pdbFileInfo, ILogExtension logExtension)
		{
			return Read(pdbFileInfo, logExtension, null);
		}

		public PDB Read(FileInfo pdbFileInfo, ILogExtension logExtension, string logFileDirectory)
		{
			// A failed read can still return a partly filled PDB, so callers check
			// LastParsingSuccessful rather than testing the result for null.
			return doRead(pdbFileInfo, logExtension, FileTypeEnum.PDB, null, logFileDirectory) as PDB;
		}

		public PDB Read(FileInfo pdbFileInfo, string logFileDirectory)
		{
			return Read(pdbFileInfo, null, logFileDirectory);
		}

		public FBB ReadFBB(FileInfo pdbFileInfo, ILogExtension logExtension, PDB pdb)
		{
			return ReadFBB(pdbFileInfo, logExtension, pdb, null);
		}

		public FBB ReadFBB(FileInfo pdbFileInfo, ILogExtension logExtension, PDB pdb, string logFileDirectory)
		{
			// An FBB is read against the PDB it belongs to; this check throws before any log file
			// is opened.
			if (pdb == null)
			{
				throw new ApplicationException("Reading FBB requires instance of corresponding PDB");
			}
			return doRead(pdbFileInfo, logExtension, FileTypeEnum.FBB, pdb, logFileDirectory) as FBB;
		}
		#endregion

		#region private methods
		
		/// <summary>
		/// Exceptions from reading, evaluation or validation are caught and logged, never rethrown,
		/// so failure shows only through LastParsingSuccessful and the log. The returned object is
		/// whatever was built before the failure, or null if its constructor was never reached.
		/// </summary>
		private PDBSegment doRead(FileInfo pdbFileInfo, ILogExtension logExtension, FileTypeEnum fileType, PDB pdb, string logFileDirectory)
		{
			FileStream str = null;
			PDB pdbValue = null;
			FBB fbbValue = null;
			// Reset first so that an exception anywhere below leaves the flag false.
			lastParsingSuccessful = false;
			bool logOpened = false;

			LogWriter lwLogWriter = new LogWriter();

			currentWarningOrErrorIndexListOfLogWriter = new ArrayList();

			// For C:\data\level1.pdb and no usable logFileDirectory, the log becomes
			// C:\data\level1.log; a .pdb and a .fbb with the same base name therefore get the same
			// log file name.
			if (string.IsNullOrEmpty(logFileDirectory) == false && Directory.Exists(logFileDirectory))
			{
				pathOfLastLogFile = logFileDirectory;
			}
			else
			{
				pathOfLastLogFile = Path.GetDirectoryName(pdbFileInfo.FullName);
				if (string.IsNullOrEmpty(pathOfLastLogFile) || (Directory.Exists(pathOfLastLogFile) == false))
				{
					// Fallback for when the file path yields no existing directory.
					pathOfLastLogFile = "c:";
				}
			}
			nameOfLastLogFile = Path.GetFileNameWithoutExtension(pdbFileInfo.FullName) + ".log";

			lwLogWriter.Open(pathOfLastLogFile, nameOfLastLogFile);

			if (logExtension != null)
			{
				lwLogWriter.AssignExternalLogger(logExtension);
			}
			
			lwLogWriter.EmptyLine();
			lwLogWriter.Log(LogWriter.VerbosenessEnum.Minimal, "Parsing of " + pdbFileInfo.FullName);

			try
			{
				str = new FileStream(pdbFileInfo.FullName, FileMode.Open, FileAccess.Read);
				// Set only once the FileStream exists, so the cleanup below closes the stream and
				// the LogWriter only after the file was actually opened.
				logOpened = true;

				pdbLineScanner.Init(str, lwLogWriter);

				if (logExtension != null)
				{
					logExtension.LogStatus("Reading " + pdbFileInfo.FullName);
				}
				if (fileType == FileTypeEnum.PDB)
				{
					pdbValue = new PDB(lwLogWriter, pdbFileInfo);
					// Multiple PDB.Read() need reset of menue item counter
					PDBSegment_MenueItem.HyphenatedMenueItemCounter = 0;
					pdbValue.ReadFrom(pdbLineScanner);
				}
				// FBB files are only read; reference evaluation and validation further down run
				// for PDB files only.
				if (fileType == FileTypeEnum.FBB)
				{
					fbbValue = new FBB(lwLogWriter, pdbFileInfo, pdb);
					fbbValue.ReadFrom(pdbLineScanner);
				}

				pdbLineScanner.Close();

				lwLogWriter.Log(LogWriter.VerbosenessEnum.Minimal, "Reading of " + pdbFileInfo.FullName + " finished");


				lwLogWriter.EmptyLine();
				lwLogWriter.Log(LogWriter.VerbosenessEnum.Minimal, "Start to evaluate references ... ");

				if (fileType == FileTypeEnum.PDB)
				{
					pdbValue.EvaluateReferences();
				}

				lwLogWriter.Log(LogWriter.VerbosenessEnum.Minimal, "Evaluation of references finished.");

				lwLogWriter.EmptyLine();
				lwLogWriter.Log(LogWriter.VerbosenessEnum.Minimal, "Start validation of " + pdbFileInfo.FullName);

				if (logExtension != null)
				{
					logExtension.LogStatus("Validating " + pdbFileInfo.FullName);
				}
				if (fileType == FileTypeEnum.PDB)
				{
					pdbValue.Validate();
				}
				lwLogWriter.Log(LogWriter.VerbosenessEnum.Minimal, "Validation of " + pdbFileInfo.FullName + " finished.");
				// Reached only if every stage returned without throwing.
				lastParsingSuccessful = true;
			}
			catch (Exception ex)
			{
				lwLogWriter.Log(LogWriter.VerbosenessEnum.Exception, ex.Message + "\n \n" + ex.StackTrace);
			}
			
			if (logOpened == true)
			{
				str.Close();
				lwLogWriter.EmptyLine();
				lwLogWriter.Log(LogWriter.VerbosenessEnum.Minimal, "PDB stream for " + pdbFileInfo.FullName + " closed");
				lwLogWriter.Close();
			}
			if (logExtension != null)
			{
				logExtension.LogStatus("Loading of " + pdbFileInfo.FullName + " finished.");
			}

			// keep the warning and error indices of the log writer
			currentWarningOrErrorIndexListOfLogWriter = lwLogWriter.WarningOrErrorIndexList;

			if (fileType == FileTypeEnum.PDB)
			{
				return pdbValue;
			}
			if (fileType == FileTypeEnum.FBB)
			{
				return fbbValue;
			}
			return null;
		}

		#endregion
	
		#region properties

		public bool LastParsingSuccessful
		{
			get
			{
				return lastParsingSuccessful;
			}
		}

		public string PathOfLastLogFile
		{
			get
			{
				return pathOfLastLogFile;
			}
		}

		public string NameOfLastLogFile
		{
			get
			{
				return nameOfLastLogFile;
			}
		}

		public ArrayList CurrentWarningOrErrorIndexListOfLogWriter
		{
			get
			{
				return currentWarningOrErrorIndexListOfLogWriter;
				// returns the current index list of the log writer, 
				// if Read* was used right before. Otherwise, most
				// probably null
			}
		}

		#endregion

		#region attributes
		private readonly PDBLineScanner pdbLineScanner;
		private bool lastParsingSuccessful;
		private string nameOfLastLogFile;
		private string pathOfLastLogFile;
		private ArrayList currentWarningOrErrorIndexListOfLogWriter;
		#endregion

		/// <summary>
		/// Selects the reading path inside doRead.
		/// </summary>
		enum FileTypeEnum { PDB, FBB } // used on internal methods
	}
}
