/*
 * Loads the XML file, hashes its root element's inner XML with SHA1, writes the Base64 hash back
 * as the root's Checksum attribute and saves the file in place. It returns the new checksum, or an
 * error result.
 */
using System;
using System.IO;
using System.CodeDom.Compiler;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Runtime.Versioning;

namespace Lanrovel.Commands.PackageManagement
{
	/// <summary>
	/// Command for automatically updating the checksum of 'toolhints.xml'.
	/// </summary>
	public class UpdateToolhintsChecksumCommand : Command
	{
		#region Fields

		private FileInfo toolhintsFile;
		private const int UpdateFailedError = 2500;
		private const int InvalidFileError = 2501;
		#endregion

		#region Properties

		/// <summary>
		/// Path of file 'toolhints.xml'.
		/// </summary>
		public FileInfo ToolhintsFile
		{
			get { return this.toolhintsFile; }
			set { this.toolhintsFile = value; }
		}
		#endregion

		#region Constructor

		public UpdateToolhintsChecksumCommand()
		{

		}

		public UpdateToolhintsChecksumCommand(FileInfo toolhintsFile)
		{
			this.toolhintsFile = toolhintsFile;
		}
		#endregion

		#region Command interface

		public override string DisplayName
		{
			get { return Properties.Resources.UpdateToolhintsChecksum; }
		}

		public override ExecuteResult Execute()
		{
			// Read content of toolhints
			var doc = new XmlDocument();
			// The file must be set before Execute runs. Load errors happen outside the try block,
			// so they throw instead of returning an error code.
			doc.Load(this.toolhintsFile.FullName);

			// Is there something to update?
			if (doc.DocumentElement != null)
			{
				try
				{
					// InnerXml leaves out the root's own attributes, so the Checksum written below
					// never affects its own hash.
					string checkSumInPackage = doc.DocumentElement.InnerXml;
					// ASCIIEncoding turns every non-ASCII character into '?', so texts that differ
					// only in such characters get the same hash.
					byte[] input = new ASCIIEncoding().GetBytes(checkSumInPackage);
					string checkSumCalculated = System.Convert.ToBase64String(SHA1.Create().ComputeHash(input));

					// Update document
					doc.DocumentElement.SetAttribute("Checksum", checkSumCalculated);

					// Save the updated content
					doc.Save(this.toolhintsFile.FullName);

					return new ExecuteResult(checkSumCalculated);
				}
				catch (Exception exp)
				{
					return new ExecuteResult(UpdateFailedError, exp.ToString());
				}
			}
			else
				return new ExecuteResult(InvalidFileError);
		}
		#endregion
	}
}
