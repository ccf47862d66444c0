/*
 * Records file-system actions so a whole repository write can be committed or rolled back. Callers
 * pass each IUndoAction to UndoManager.DoAction, which runs Redo, or to UndoAction, which runs
 * Undo. The manager keeps an entry per action with a flag saying which direction was applied.
 * RestoreState walks the entries from newest to oldest and reverses each one, either fully or back
 * to a savepoint. Finish commits every entry, for example by deleting backups. The action classes
 * are file copy with backup, element description, icon, repository info and small text files; the
 * element-folder action nests its own steps into the same manager.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Die UndoManager Klasse.
	/// </summary>
	public class UndoManager
	{
		///<summary>Interne Eintragsklasse</summary>
		private class ListEntry
		{
			#region Members

			/// <summary>
			/// True when the entry came from DoAction, so Redo was applied. False when it came from
			/// UndoAction. Restore reverses whichever direction this records.
			/// </summary>
			private bool   _bDone;
			private IUndoAction _action;

			#endregion

			///<summary>Konstruktor</summary>
			public ListEntry(IUndoAction action,bool bDone)
			{
				_bDone = bDone;
				_action = action;
			}
			///<summary></summary>
			public IUndoAction Action
			{
				get {return _action;}
			}
			///<summary>Flag, ob die Aktion bereits (vom Undo) ausgeführt wurde</summary>
			public bool Done
			{
				get {return _bDone;}
			}
			///<summary>State wiederherstellen</summary>
			public void Restore()
			{
				// Reverses what was applied: an action that was redone is undone, and an action
				// that was undone is redone.
				if (Done)
					_action.Undo();
				else
					_action.Redo();
			}
		}


		///<summary>Interne Daten</summary>
		private ArrayList _alActions = new ArrayList();

		///<summary>Eine neue Aktion (von der Undo Queue aus) ausführen</summary>
		public void DoAction(IUndoAction action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			// Only an Exception object returned by Redo counts as a failure. Null or any other
			// object counts as success, and an exception thrown by Redo skips the recording below.
			Exception exception = action.Redo() as Exception;

			// The entry is added before the returned exception is rethrown, so a failed action is
			// still reverted by a later RestoreState.
			_alActions.Add(new UndoManager.ListEntry(action,true));

			if (exception != null)
				throw exception;
		}

		///<summary>Methode, um die Undo Queue zu finalisieren</summary>
		///<remarks>Es wird für alle ausgeführten Aktionen Finish aufgerufen-</remarks>
		public void Finish()
		{
			// Runs newest to oldest, the same order as rollback. Finish is called on every entry,
			// including those recorded through UndoAction.
			for (int i = _alActions.Count -1 ; i >= 0; --i)
			{
				((ListEntry)_alActions[i]).Action.Finish();
			}
		}
		
		///<summary>Führt die Undo Operation einer Aktion aus</summary>
		///<param name="action">Die Aktion</param>
		///<remarks>Die Aktion wird in der internen Liste abgelegt</remarks>
		public void UndoAction(IUndoAction action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			// Undo runs before recording. If it throws, no entry is added.
			action.Undo();

			_alActions.Add(new UndoManager.ListEntry(action,false));
		}

		///<summary>Legt einen Sicherungspunkt an.</summary>
		/// <returns>Das Sicherungspunktobjekt. Es muss anschließend übergeben werden.</returns>
		public object CreateSavePoint()
		{
			// A savepoint is just the current entry count, boxed as int. For example, with 3
			// entries the savepoint is 3, and RestoreState(3) later reverts only entries added
			// after it.
			return _alActions.Count;
		}

		///<summary>Stellt den gesamten aktuellen Zustand wieder her.</summary>
		/// <remarks>Dies funktioniert immer rückwärts bis zum ersten erzeugten Objekt.
		/// Will man nur auf einen Sicherungspunkt zurückgehen muss man <see cref="UndoManager::RestoreState(Object)">RestoreState(Object)</see> verwenden.</remarks>
		public void RestoreState()
		{
			// Works newest first, so later steps are reversed before the earlier steps they were
			// built on. The entries stay in the list afterwards.
			for (int i = _alActions.Count - 1; i >=0 ; i--)
			{
				((ListEntry)_alActions[i]).Restore();
			}
		}

		///<summary>Stellt den aktuellen Zustand zum gegebenen Sicherungspunkt wieder her.</summary>
		/// <remarks>Alle Aktionen nach dem gegebenen Sicherungspunkt werden rückgängig gemacht.</remarks>
		/// <param name="savePoint">Der Sicherungspunkt den man wiederherstellen will.</param>
		public void RestoreState(object savePoint)
		{
			// Only a boxed int, as returned by CreateSavePoint, is accepted. Null or any other
			// type throws ArgumentException.
			if (!(savePoint is int))
				throw new ArgumentException("savePoint");

			int i = (int) savePoint;

			// A savepoint equal to the count reverts and removes nothing.
			if (i > _alActions.Count)
				throw new ArgumentException("savePoint");

			// Example: with 5 entries and savepoint 2, entries 4, 3 and 2 are restored in that
			// order, then RemoveRange(2, 3) leaves entries 0 and 1.
			for (int j = _alActions.Count-1; j >= i; j--)
			{
				((ListEntry)_alActions[j]).Restore();
			}
			// Reverted entries are dropped so a later Finish or RestoreState does not touch them
			// again.
			_alActions.RemoveRange(i,_alActions.Count-i);
		}
	}
    
	///<summary>Datei kopieren</summary>
	public class FileCopyAction : IUndoAction
	{
		#region Props

		/// <summary>
		/// Replaces the destination's extension with "bak"; for example "icon.png" becomes
		/// "icon.bak".
		/// </summary>
		private string BackupDestinationPath
		{
			get
			{ return System.IO.Path.ChangeExtension(_stDest, "bak"); }
		}

		#endregion

		#region Privat Members

		private string _stSource;
		private string _stDest;
		/// <summary>
		/// Set only when Redo moved an existing destination aside. Undo and Finish act on the
		/// backup only if this is set.
		/// </summary>
		private bool _bBackupCreated = false;

		#endregion

		///<summary>Konstruktor</summary>
		public FileCopyAction(string stSource,string stDest)
		{
			Debug.Assert(stSource != null && stDest != null);
			_stSource = stSource;
			_stDest = stDest;
		}
		
		///<summary>Undo</summary>
		public object Undo()
		{
      // Removes the copy and, if Redo displaced an earlier file, moves that file back from its
      // backup.
      PELTELOR.ElreVia.Utilities.AuthFile.Delete(_stDest);
			if (_bBackupCreated)
				PELTELOR.ElreVia.Utilities.AuthFile.Move(BackupDestinationPath,_stDest);
			return null;
		}
		
		///<summary>Redo</summary>
		public object Redo()
		{
			// An existing destination is kept as a backup instead of being overwritten. Any
			// leftover file at the backup path is deleted first so the move has a free target.
			if (PELTELOR.ElreVia.Utilities.AuthFile.Exists(_stDest))
			{
				PELTELOR.ElreVia.Utilities.AuthFile.Delete(BackupDestinationPath); // aufräumen im Falle eines Backups
				PELTELOR.ElreVia.Utilities.AuthFile.Move(_stDest,BackupDestinationPath);
				_bBackupCreated = true;
			}
			PELTELOR.ElreVia.Utilities.AuthFile.Copy(_stSource,_stDest,true);
			return null;
		}

		///<summary>Finish</summary>
		public void Finish()
		{
			// Deleting the backup makes the copy permanent; after this the earlier destination
			// content is gone.
			if (_bBackupCreated)	
				PELTELOR.ElreVia.Utilities.AuthFile.Delete(BackupDestinationPath);
		}
	}

	///<summary>Element Konfigurationsinformationen schreiben</summary>
	public class WriteElementDescriptionAction : IUndoAction
	{
		private VisualElementIdentification _element;
		private bool                        _bWritten;

		///<summary>Konstruktor</summary>
		public WriteElementDescriptionAction(IVisualElementIdentification elem)
		{
			// Only the concrete VisualElementIdentification is accepted, because Redo needs its
			// ForPersistency object. Null or another implementation throws ArgumentException.
			_element = elem as VisualElementIdentification;
			if (_element == null)
				throw new ArgumentException("elem");
		}

		///<summary>Undo</summary>
		public object Undo()
		{
			// Deletes the description file only if Redo got past SaveObject.
			if (_bWritten)
				PELTELOR.ElreVia.Utilities.AuthFile.Delete(DescriptionFileName);
			return null;
			
		}
		///<summary>Redo</summary>
		public object Redo()
		{
			AuthFileStream stream = null;
			try
			{
				stream = new AuthFileStream(DescriptionFileName,FileMode.OpenOrCreate);
				LoadSaveHelper.SaveObject(_element.ForPersistency,stream);
				// Set only after SaveObject returns without throwing.
				_bWritten = true;
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
			return null;
		}


		/// <summary>
		/// Recomputed from the element on each access, so Redo and Undo resolve the same file name.
		/// </summary>
		private string DescriptionFileName
		{
			get { return FileSystemRepositorySourceProfileWrapper.GetDescriptionFileNameWritingOnly(_element); }
		}
	
		///<summary></summary>
		public void Finish()
		{
		}
	}

	///<summary>abstrakte Schreibaktion</summary>
	public abstract class AbstractWriteFileAction : IUndoAction
	{
		private string _stFileName;
		private bool   _bWritten;

		///<summary>Schreibt auf die entsprechende Datei</summary>
		public abstract void WriteToFile(Stream stream);

		///<summary>Konstruktor</summary>
		public AbstractWriteFileAction(string stFile)
		{
			_stFileName = stFile;
		}


		///<summary>Undo</summary>
		public object Undo()
		{
			if (_bWritten)
				PELTELOR.ElreVia.Utilities.AuthFile.Delete(_stFileName);
			return null;
		}

		///<summary>Redo</summary>
		public object Redo()
		{
			// Opens the file, marks it written, and lets the subclass's WriteToFile supply the
			// content.
			bool bException = false;
			AuthFileStream stream = null;
			try
			{
				stream = new AuthFileStream(_stFileName,FileMode.OpenOrCreate);
				// Set before writing so that Undo deletes the file even if only the open
				// succeeded.
				_bWritten = true;
				WriteToFile(stream);
			}
			catch
			{
				// Remembered so the finally block can clean up; the bare throw still passes the
				// original exception to DoAction's caller.
				bException = true;
				throw;
			}
			finally
			{
				if (stream != null)
					stream.Close();

				// After a failure the stream is closed first, then the partly written file is
				// deleted and the flag cleared, so a later Undo does not try to delete it again.
				if ( bException && PELTELOR.ElreVia.Utilities.AuthFile.Exists(_stFileName))
				{
					PELTELOR.ElreVia.Utilities.AuthFile.Delete(_stFileName);
					_bWritten = false;
				}
			}
			return null;
		}

		///<summary></summary>
		public void Finish()
		{
		}
	}

	///<summary>Ikonendatei schreiben</summary>
	public class WriteIconFileAction : AbstractWriteFileAction
	{
		private System.Drawing.Icon _icon;

		///<summary>Konstruktor</summary>
		public WriteIconFileAction(string stFile,System.Drawing.Icon icon) : base(stFile)
		{
			_icon = icon;
		}

		///<summary>WriteToFile</summary>
		public override void WriteToFile(Stream stream)
		{
			// Große Icons liegen jetzt immer in TIF-Format vor.
			_icon.ToBitmap().Save(stream, System.Drawing.Imaging.ImageFormat.Tiff);
		}
	}

	///<summary>Repository Stammdaten schreiben</summary> 
	public class WriteRepositoryInfoAction : AbstractWriteFileAction
	{
		private IRepositoryContent _content;
		/// <summary>
		/// Passed through unchanged into the persisted repository info.
		/// </summary>
		private bool _bConvertedCodeDrawingMode;

		///<summary>Konstruktor</summary>
		public WriteRepositoryInfoAction(string stFileName,IRepositoryContent content, bool bConvertedCodeDrawingMode) : base(stFileName)
		{
			_content = content;
			_bConvertedCodeDrawingMode = bConvertedCodeDrawingMode;
		}

		///<summary>WriteToFile</summary>
		public override void WriteToFile(Stream stream)
		{
			//TypesMap hat ein internal map
			RepositoryContent content = (RepositoryContent)_content;

			// The persisted info takes its maps from the concrete RepositoryContent cast above.
			// Another IRepositoryContent implementation fails the cast with InvalidCastException.
			RepositoryPersistentInfo persistentInfo = new RepositoryPersistentInfo();
			persistentInfo.TypesMap                 = content.TypesMap.InternalMap;
			persistentInfo.CategoriesMap            = content.CategoriesMap.CategoryLocalizations;
			persistentInfo.CategoriesLibraryPaths   = content.CategoriesMap.CategoriesLibraryPaths;
			persistentInfo.CategoriesLocalizationKeys = content.CategoriesMap.CategoriesLocalizationKeys;
			persistentInfo.CategoryDefaultValues	= content.CategoriesMap.CategoryDefaultLocalizations;

			ArrayList typeNames	      = new ArrayList();
			// Type names are stored in the order Elements enumerates them, then copied into a
			// string array for the index.
			foreach (IVisualElementIdentification element in _content.Elements)
				typeNames.Add(element.TypeName);

			string[] stTypeNames = new string[typeNames.Count];
			typeNames.CopyTo(stTypeNames);
			persistentInfo.ElementsIndex.RegisteredTypeNames = stTypeNames;

			persistentInfo.ConvertedCodeDrawingMode = _bConvertedCodeDrawingMode;

			LoadSaveHelper.SaveObject(persistentInfo,stream);
		}
	}

	///<summary>visu-Element Verzeichnis schreiben</summary>
	public class WriteElementFolderAction : IUndoAction
	{
		/// <summary>Ordnerverzeichnis.</summary>
		private string                  _stRootFolder;
		/// <summary></summary>
		private IVisualElementIdentification _element;
		/// <summary>UndoManager.</summary>
		private UndoManager             _undoMan;

		///<summary>Konstruktor</summary>
		public WriteElementFolderAction(string stRootFolder, IVisualElementIdentification element, UndoManager undoMan)
		{
			_element = element;
			_stRootFolder = stRootFolder;
			_undoMan = undoMan;
		}

		///<summary>Undo</summary>
		public object Undo()
		{
			// Does nothing itself, because every step Redo performs is recorded as its own entry
			// in the shared UndoManager and is reverted there.
			return null;
		}

		///<summary>Redo</summary>
		public object Redo()
		{
			// Sub-entries are added while this action's own DoAction is still running. They
			// therefore precede this action's entry in the list, and rollback reverts this no-op
			// entry first, then the icons, description and folder steps.
			string stElemFolder = ElementFolder;

			if (System.IO.Directory.Exists(stElemFolder))
			{
				// An existing element folder is deleted first so the new folder starts empty.
				_undoMan.DoAction(new DeleteFolderAction(stElemFolder));
			}
			_undoMan.DoAction(new CreateFolderAction(stElemFolder));
		
			_undoMan.DoAction(new WriteElementDescriptionAction(_element));

			int i;
			// The same index selects the icon and its file name; for example, two large icons give
			// files for indices 0 and 1.
			for (i = 0; i < _element.LargeIcons.Length; ++i)
				_undoMan.DoAction(new WriteIconFileAction(FileSystemRepositorySourceProfileWrapper.LargeIconFileNameWritingOnly(_element,i),_element.LargeIcons[i]));

			for (i = 0; i < _element.SmallIcons.Length; ++i)
				_undoMan.DoAction(new WriteIconFileAction(FileSystemRepositorySourceProfileWrapper.SmallIconFileNameWritingOnly(_element,i),_element.SmallIcons[i]));
		
			return null;
		}
	
		///<summary>Finish</summary>
		public void Finish()
		{
		}

		private string ElementFolder
		{
			get {
				// HTML5 elements get their folder from their own wrapper and ignore _stRootFolder.
				// Other elements use root plus type name; for example "Repo" and "Button" give
				// "Repo\Button".
				if(_element is IHtml5VisualElementIdentification)
					return Htlm5ControlsFileSystemRepositorySourceWrapper.GetElementFolder(_element);

				return System.IO.Path.Combine(_stRootFolder,_element.TypeName);
			}			}
	}

	///<summary>Encoded string to file</summary>
	internal abstract class WriteEncodedStringToFileAction : AbstractWriteFileAction
	{
		protected abstract string StringToWrite{ get; }

		protected WriteEncodedStringToFileAction(string stFileName) : base(stFileName)
		{
		}

		public override void WriteToFile(Stream stream)
		{
			// Encoded with the wrapper's shared ENCODING, then written in one call.
			byte[] bytes = FileSystemRepositorySourceWrapper.ENCODING.GetBytes(StringToWrite);
			stream.Write(bytes,0,bytes.Length);
		}
	}

	///<summary>Format info schreiben</summary>
	internal class WriteFormatInfoFileAction : WriteEncodedStringToFileAction
	{
		/// <summary>Versionsnummer.</summary>
		private int _iMajor;
		private int _iMinor;

		protected override string StringToWrite
		{
			get
			{
				// Example: major 3 and minor 5 give "3.5".
				return String.Format("{0}.{1}", _iMajor, _iMinor);
			}
		}

		public WriteFormatInfoFileAction(string stFileName,int iMajorVersion, int iMinorVersion) : base(stFileName)
		{
			_iMajor = iMajorVersion;
			_iMinor = iMinorVersion;
		}

	}

	///<summary>Interface Versionsinformation schreiben</summary>
	internal class WriteInterfaceVersionInfoFileAction : WriteEncodedStringToFileAction
	{
		private string _stVersion;

		protected override string StringToWrite
		{
			get
			{
				return _stVersion;
			}
		}

		public WriteInterfaceVersionInfoFileAction(string stFileName,string stVersion) : base(stFileName)
		{
			_stVersion = stVersion;
		}

	}

	///<summary>Time stamp schreiben</summary>
	internal class WriteTimeStampFileAction : WriteEncodedStringToFileAction
	{
		private long _lTimeStamp;

		protected override string StringToWrite
		{
			get
			{
				return _lTimeStamp.ToString();
			}
		}

		public WriteTimeStampFileAction(string stFileName,long lTimeStamp) : base(stFileName)
		{
			_lTimeStamp = lTimeStamp;
		}

	}

}
