/*
 * Wraps FtpWebRequest calls that delete, probe, create, list, upload and download on an FTP
 * server. Each method builds its own request in passive mode, with a proxy that uses default
 * credentials and with the stored user and password. The only shared state is that credential
 * pair, set once in the constructor, so calls need no particular order. Failures come back as
 * false or null rather than as exceptions when the URI scheme is not ftp or a WebException is
 * thrown. ListContent reads LIST lines, guesses the Unix or Windows layout of each line, parses it
 * into a FileStruct and keeps only the entries that have a name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;

namespace Lanrovel.Engineering.StrategyLibrary.Common
{
    [System.CLSCompliant(false)]
    public class FtpHandler
    {
        /// <summary>
        /// Layout of one LIST line, as detected by GuessFileListStyle; an Unknown line produces an
        /// empty FileStruct, which ListContent then drops.
        /// </summary>
        private enum FileListStyle
        {
            UnixStyle,
            WindowsStyle,
            Unknown
        }

        /// <summary>
        /// The login pair is sent as a NetworkCredential on every request and is read-only after
        /// construction.
        /// </summary>
        private readonly string user;
        private readonly string password;

        /// <summary>
        /// Stores the credentials as given, without checks; null or empty values only matter once a
        /// request is sent.
        /// </summary>
        public FtpHandler(string user, string password)
        {
            this.user = user;
            this.password = password;
        }

        /// <summary>
        /// Sends DELE for the file named by serverUri. Returns true only when the server answers
        /// without a WebException; a non-ftp scheme returns false without contacting the server.
        /// </summary>
        public bool DeleteFileOnServer(Uri serverUri)
        {
            // The serverUri should start with the ftp:// scheme.
            if (serverUri.Scheme != Uri.UriSchemeFtp)
            {
                return false;
            }

            // Create the Proxy Request
            try
            {
                // A new proxy that uses the process's default credentials is created on each call;
                // the same request setup repeats in every request method below.
                WebProxy myProxy = new WebProxy() {UseDefaultCredentials = true};

                // Create an Request to the File Server.
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(serverUri);
                request.UsePassive = true;
                request.Method = "DELE";
                // Timeout is in milliseconds, so GetResponse has five seconds to complete.
                request.Timeout = 5000;
                request.Proxy = myProxy;

                request.Credentials = new NetworkCredential(user, password);

                FtpWebResponse response;
                try
                {
                    // Signal the File Server to delete the File identified in the WebRequest.
                    response = (FtpWebResponse) request.GetResponse();
                }
                catch (WebException)
                {
                    // If an exception occurred, the return value is false.
                    request.Abort();
                    return false;
                }

                // delete the Request.
                request.Abort();

                response.Close();
            }
            catch (WebException)
            {
                // Only WebException is caught; other exception types from the calls above reach
                // the caller.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Probes a folder by requesting its NLST name listing. A successful response means the
        /// folder exists (false), and any WebException means it is missing (true). A URI whose
        /// scheme is not ftp returns false, so it is reported as present.
        /// </summary>
        public bool CheckIfFtpFolderIsMissing(Uri serverUri)
        {
            // The serverUri should start with the ftp:// scheme.
            if (serverUri.Scheme != Uri.UriSchemeFtp)
            {
                return false;
            }

            // Create the Proxy Request
            try
            {
                WebProxy myProxy = new WebProxy() {UseDefaultCredentials = true};

                // Create an Request to the File Server.
                var request = (FtpWebRequest)WebRequest.Create(serverUri);
                request.UsePassive = true;
                // With KeepAlive false, the control connection closes after this single command
                // instead of staying pooled.
                request.KeepAlive = false;
                request.Method = "NLST";
                request.Timeout = 5000;
                request.Proxy = myProxy;

                request.Credentials = new NetworkCredential(user, password);

                try
                {
                    // Only whether a response arrives matters; the listing itself is not read.
                    request.GetResponse().Close();
                    request.Abort();
                    return false;
                }
                catch (WebException)
                {
                    // If an exception occurred, the return value is true.
                    request.Abort();
                    return true;
                }
            }
            catch (WebException)
            {
                return true;
            }
        }

        /// <summary>
        /// Sends MKD for the path in serverUri and returns true when the server accepts it. A
        /// WebException, such as one caused by the server rejecting the command, returns false, as
        /// does a non-ftp scheme.
        /// </summary>
        public bool CreateDirectory(Uri serverUri)
        {
            // The serverUri should start with the ftp:// scheme.
            if (serverUri.Scheme != Uri.UriSchemeFtp)
            {
                return false;
            }

            // Create the Proxy Request
            try
            {
                WebProxy myProxy = new WebProxy() {UseDefaultCredentials = true};

                // Create an Request to the File Server.
                var request = (FtpWebRequest)WebRequest.Create(serverUri);
                request.UsePassive = true;
                request.KeepAlive = false;
                request.Method = "MKD";
                request.Timeout = 5000;
                request.Proxy = myProxy;

                request.Credentials = new NetworkCredential(user, password);

                try
                {
                    request.GetResponse().Close();
                    request.Abort();
                    return true;
                }
                catch (WebException)
                {
                    // If an exception occurred, the return value is false.
                    request.Abort();
                    return false;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }

        /// <summary>
        /// serverUri names the directory to list, and fileName is compared against each NLST line.
        /// Returns false only when a line equals fileName ignoring case. Returns true when no line
        /// matches or the listing fails, and false for a non-ftp scheme.
        /// </summary>
        public bool CheckIfFtpFileIsMissing(Uri serverUri, string fileName)
        {
            // The serverUri should start with the ftp:// scheme.
            if (serverUri.Scheme != Uri.UriSchemeFtp)
            {
                return false;
            }

            // Create the Proxy Request
            try
            {
                WebProxy myProxy = new WebProxy() {UseDefaultCredentials = true};

                // Create an Request to the File Server.
                var request = (FtpWebRequest)WebRequest.Create(serverUri);
                request.UsePassive = true;
                request.KeepAlive = false;
                request.Method = "NLST";
                request.Timeout = 5000;
                request.Proxy = myProxy;

                request.Credentials = new NetworkCredential(user, password);

                FtpWebResponse response;
                try
                {
                    response = (FtpWebResponse) request.GetResponse();
                }
                catch (WebException)
                {
                    // If an exception occurred, the return value is true.
                    return true;
                }


                // "using" statement is added auto to close the stream object
                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    // NLST gives one name per line and each line is compared whole; fileName
                    // Report.TXT matches the line report.txt but not a line old/report.txt.
                    string items = sr.ReadLine();
                    while (items != null)
                    {
                        if (string.Compare(items, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            sr.Close();
                            response.Close();
                            request.Abort();

                            // the file was found, free the resources and return false.
                            return false;
                        }
                        items = sr.ReadLine();
                    }
                }

                // Reached only after every line has been read without a match.
                response.Close();

                request.Abort();
            }
            catch (WebException)
            {
                return true;
            }

            // No match in the listing means the file is missing.
            return true;
        }

        /// <summary>
        /// Returns null for a non-ftp scheme or a failed request. Otherwise returns a read-only
        /// list, which is empty when no line could be parsed.
        /// </summary>
        public ReadOnlyCollection<FileStruct> ListContent(Uri serverUri)
        {
            // The serverUri should start with the ftp:// scheme.
            if (serverUri.Scheme != Uri.UriSchemeFtp)
            {
                return null;
            }

            var fileStructs = new List<FileStruct>();

            try
            {
                WebProxy myProxy = new WebProxy() {UseDefaultCredentials = true};

                // Create an Request to the File Server.
                var request = (FtpWebRequest)WebRequest.Create(serverUri);
                request.UsePassive = true;
                request.KeepAlive = false;
                // LIST, unlike NLST, returns full detail lines that the parsers below split into
                // fields.
                request.Method = "LIST";
                request.Timeout = 5000;
                request.Proxy = myProxy;

                request.Credentials = new NetworkCredential(user, password);

                FtpWebResponse response;
                try
                {
                    response = (FtpWebResponse) request.GetResponse();
                }
                catch (WebException)
                {
                    // If an exception occurred, the return value is null
                    return null;
                }

                // "using" statement is added auto to close the stream object
                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    string record = sr.ReadLine();
                    while (record != null)
                    {
                        FileStruct fileStruct;
                        // The style is guessed per line, so each line is parsed by the format it
                        // matches.
                        FileListStyle fileListStyle = GuessFileListStyle(record);
                        if (fileListStyle == FileListStyle.UnixStyle)
                        {
                            fileStruct = ParseFileStructFromUnixStyleRecord(record);
                        }
                        else if (fileListStyle == FileListStyle.WindowsStyle)
                        {
                            fileStruct = ParseFileStructFromWindowsStyleRecord(record);
                        }
                        else
                        {
                            // An empty FileStruct has a null Name, so the check below skips it.
                            fileStruct = new FileStruct();
                        }
                        // This also drops a line whose parser threw before setting Name. It drops
                        // a header such as total 8 too, which matches neither pattern.
                        if (!String.IsNullOrEmpty(fileStruct.Name))
                        {
                            fileStructs.Add(fileStruct);
                        }
                        record = sr.ReadLine();
                    }
                }

                response.Close();

                request.Abort();
            }
            catch (WebException)
            {
                return null;
            }

            return new ReadOnlyCollection<FileStruct>(fileStructs);
        }

        /// <summary>
        /// Uploads a local file. Returns false if the file does not exist or if the number of bytes
        /// read differs from the length FileInfo reported; otherwise returns the result of
        /// WriteDataToFtpServer.
        /// </summary>
        public bool WriteFileToFtpServer(Uri serverUri, string filePath)
        {
            var fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists)
            {
                return false;
            }

            byte[] content = File.ReadAllBytes(filePath);
            // FileInfo holds the length read when Exists was checked, so a file whose size changed
            // before ReadAllBytes is rejected rather than uploaded.
            if (fileInfo.Length != content.Length)
            {
                return false;
            }

            return WriteDataToFtpServer(serverUri, content);
        }

        /// <summary>
        /// serverUri is the target file, and STOR stores content under that name. Returns true when
        /// the server accepts the upload. Returns false for a non-ftp scheme or for any
        /// WebException while connecting, sending or completing.
        /// </summary>
        public bool WriteDataToFtpServer(Uri serverUri, byte[] content)
        {
            // The serverUri should start with the ftp:// scheme.
            if (serverUri.Scheme != Uri.UriSchemeFtp)
            {
                return false;
            }

            // Create the Proxy Request
            try
            {
                WebProxy myProxy = new WebProxy() {UseDefaultCredentials = true};

                // Create an Request to the File Server.
                var request = (FtpWebRequest)WebRequest.Create(serverUri);
                request.UsePassive = true;
                request.Method = "STOR";
                request.Proxy = myProxy;
                request.Credentials = new NetworkCredential(user, password);
                // Timeout covers the waits for the request stream and for the response, here 50
                // seconds instead of the 5 used elsewhere.
                request.Timeout = 50000;
                request.ContentLength = content.Length;

                // All bytes are written and the stream is closed before GetResponse, because the
                // upload only finishes once the request stream is done.
                using (Stream readTransfer = request.GetRequestStream())
                {
                    readTransfer.Write(content, 0, content.Length);
                    readTransfer.Close();
                }

                FtpWebResponse response;
                try
                {
                    // Signal the File Server to upload the File identified in the WebRequest.
                    response = (FtpWebResponse) request.GetResponse();
                }
                catch (WebException)
                {
                    // If an exception occurred, the return value is false.
                    request.Abort();
                    return false;
                }

                // delete the Request.
                request.Abort();

                response.Close();
            }
            catch (WebException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Downloads the file at serverUri with RETR and writes it to the local path resultFile,
        /// returning true on success. A non-ftp scheme, a failed request or a null response stream
        /// returns false. The content passes through StreamReader and StreamWriter, so it is
        /// decoded and re-encoded as text rather than copied byte for byte.
        /// </summary>
        public bool ReadFileOnServer(Uri serverUri, string resultFile)
        {
            // The serverUri should start with the ftp:// scheme.
            if (serverUri.Scheme != Uri.UriSchemeFtp)
            {
                return false;
            }

            // Create the Proxy Request
            try
            {
                WebProxy myProxy = new WebProxy() {UseDefaultCredentials = true};

                // Create an Request to the File Server.
                var request = (FtpWebRequest)WebRequest.Create(serverUri);
                request.UsePassive = true;
                request.Method = "RETR";
                request.Timeout = 5000;
                request.Proxy = myProxy;

                request.Credentials = new NetworkCredential(user, password);

                FtpWebResponse response;
                try
                {
                    // Signal the File Server to download the File identified in the WebRequest.
                    response = (FtpWebResponse) request.GetResponse();
                }
                catch (WebException)
                {
                    // If an exception occurred, the return value is false.
                    request.Abort();
                    return false;
                }

                Stream transfer = response.GetResponseStream();
                if (transfer == null)
                {
                    response.Close();
                    request.Abort();

                    return false;
                }

                // write the result to the file
                using (StreamReader inStream = new StreamReader(transfer))
                {
                    // StreamWriter creates or overwrites resultFile, and the whole download is
                    // held in one string before writing. An IOException here is not a
                    // WebException, so it reaches the caller.
                    StreamWriter outStream = new StreamWriter(resultFile);
                    outStream.Write(inStream.ReadToEnd());
                    outStream.Close();

                    inStream.Close();
                }

                response.Close();

                // delete the Request.
                request.Abort();
            }
            catch (WebException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Byte-for-byte overload: returns the downloaded content as a read-only byte collection.
        /// Returns null for a non-ftp scheme, a failed request or a null response stream.
        /// </summary>
        public ReadOnlyCollection<byte> ReadFileOnServer(Uri serverUri)
        {
            // The serverUri should start with the ftp:// scheme.
            if (serverUri.Scheme != Uri.UriSchemeFtp)
            {
                return null;
            }

            byte[] result;
            // Create the Proxy Request
            try
            {
                WebProxy myProxy = new WebProxy() {UseDefaultCredentials = true};

                // Create an Request to the File Server.
                var request = (FtpWebRequest)WebRequest.Create(serverUri);
                request.UsePassive = true;
                request.Method = "RETR";
                request.Timeout = 5000;
                request.Proxy = myProxy;

                request.Credentials = new NetworkCredential(user, password);

                FtpWebResponse response;
                try
                {
                    // Signal the File Server to download the File identified in the WebRequest.
                    response = (FtpWebResponse) request.GetResponse();
                }
                catch (WebException)
                {
                    // If an exception occurred, the return value is null.
                    request.Abort();
                    return null;
                }

                Stream transfer = response.GetResponseStream();
                if (transfer == null)
                {
                    response.Close();
                    request.Abort();

                    return null;
                }

                // write the result into memory..
                using (MemoryStream outStream = new MemoryStream())
                {
                    int size;
                    do
                    {
                        // Reads chunks of up to 1024 bytes until Read returns 0 at the end of the
                        // stream. For a 2500-byte file the reads return 1024, 1024, 452 and then
                        // 0, and the final write of 0 bytes adds nothing.
                        byte[] buffer = new byte[1024];

                        size = transfer.Read(buffer, 0, 1024);
                        outStream.Write(buffer, 0, size);
                    } while (transfer.CanRead && size > 0);

                    // ToArray copies only the bytes written, so result has exactly the downloaded
                    // length.
                    result = outStream.ToArray();
                }

                response.Close();

                // delete the Request.
                request.Abort();
            }
            catch (WebException)
            {
                return null;
            }

            return new ReadOnlyCollection<byte>(result);
        }

        /// <summary>
        /// The Unix test runs first and applies the pattern to exactly the first ten characters,
        /// such as -rw-r--r-- or drwxr-xr-x, so all ten must match. A leading l yields Unknown. A
        /// Windows line must start with an eight-character date of two-digit groups, such as
        /// 12-25-23.
        /// </summary>
        private static FileListStyle GuessFileListStyle(string record)
        {
            if (record.Length > 10
                && Regex.IsMatch(record.Substring(0, 10), "(-|d)(-|r)(-|w)(-|x)(-|r)(-|w)(-|x)(-|r)(-|w)(-|x)"))
            {
                return FileListStyle.UnixStyle;
            }

            if (record.Length > 8 && Regex.IsMatch(record.Substring(0, 8), "[0-9][0-9]-[0-9][0-9]-[0-9][0-9]"))
            {
                return FileListStyle.WindowsStyle;
            }

            return FileListStyle.Unknown;
        }

        /// <summary>
        /// Parses a line such as 12-25-23  03:45PM       &lt;DIR&gt;          Docs. It cuts a fixed
        /// eight-character date and a seven-character time, then reads either a &lt;DIR&gt; marker
        /// or a size followed by the name. Any exception returns the FileStruct as filled so far,
        /// with Name still null.
        /// </summary>
        private static FileStruct ParseFileStructFromWindowsStyleRecord(string record)
        {
            FileStruct f = new FileStruct();
            try
            {
                string processstr = record.Trim();
                string dateStr = processstr.Substring(0, 8);
                processstr = (processstr.Substring(8, processstr.Length - 8)).Trim();
                // Seven characters fit a time such as 03:45PM.
                string timeStr = processstr.Substring(0, 7);
                processstr = (processstr.Substring(7, processstr.Length - 7)).Trim();
                f.CreateTime = DateTime.Parse(dateStr + " " + timeStr, CultureInfo.InvariantCulture);
                if (processstr.Substring(0, 5) == "<DIR>")
                {
                    f.IsDirectory = true;
                    processstr = (processstr.Substring(5, processstr.Length - 5)).Trim();
                }
                else
                {
                    // For the text 1024 my file.txt, the split gives 1024 and my file.txt. A line
                    // with no space after the size has no strs[1], so indexing it throws and Name
                    // stays null.
                    string[] strs = processstr.Split(new[] {' '}, 2);

                    // Everything after the size is kept, so names containing spaces stay whole.
                    processstr = strs[1].Trim();
                    f.IsDirectory = false;
                }

                f.Name = processstr;

                return f;
            }
            catch (Exception)
            {
                return f;
            }
        }

        /// <summary>
        /// Parses a line such as drwxr-xr-x  2 owner group  4096 Jan 10 12:34 docs. The type comes
        /// from the first character. Fields are then cut off at spaces: link count (skipped),
        /// owner, group, size (skipped) and the date text, and the rest is the name. Any exception
        /// returns what has been set so far, with Name null.
        /// </summary>
        private static FileStruct ParseFileStructFromUnixStyleRecord(string record)
        {
            var f = new FileStruct();
            try
            {
                string processstr = record.Trim();
                // Flg keeps nine characters, drwxr-xr- in the example, and only its first
                // character decides IsDirectory.
                f.Flg = processstr.Substring(0, 9);
                f.IsDirectory = (f.Flg[0] == 'd');
                // Skipping eleven characters passes the permission string and one separator; Trim
                // removes any further padding before the link count.
                processstr = (processstr.Substring(11)).Trim();
                CutSubstringFromStringWithTrim(ref processstr, ' ', 0); //跳过一部分
                f.Owner = CutSubstringFromStringWithTrim(ref processstr, ' ', 0);
                f.Group = CutSubstringFromStringWithTrim(ref processstr, ' ', 0);
                CutSubstringFromStringWithTrim(ref processstr, ' ', 0); //跳过一部分
                // The space search starts at index 8, past the spaces inside the month and day.
                // For Jan 10 12:34 docs the cut ends at index 12, so Jan 10 12:34 is parsed as the
                // date and docs is left as the name.
                f.CreateTime = DateTime.Parse(CutSubstringFromStringWithTrim(ref processstr, ' ', 8), CultureInfo.InvariantCulture);
                f.Name = processstr; //最后就是名称

                return f;
            }
            catch (Exception)
            {
                return f;
            }
        }

        /// <summary>
        /// Returns the text of s before the first c at or after startIndex and replaces s with the
        /// trimmed remainder; for example, owner group 4096 gives owner and leaves group 4096. When
        /// c is absent, IndexOf gives -1 and Substring throws ArgumentOutOfRangeException. The
        /// parsers' catch then returns an unfinished FileStruct.
        /// </summary>
        private static string CutSubstringFromStringWithTrim(ref string s, char c, int startIndex)
        {
            int pos1 = s.IndexOf(c, startIndex);
            string retString = s.Substring(0, pos1);
            s = (s.Substring(pos1)).Trim();
            return retString;
        }
    }

    /// <summary>
    /// Result record for one listing line. Windows-style lines fill only IsDirectory, CreateTime
    /// and Name, while Unix-style lines also fill Flg, Owner and Group.
    /// </summary>
    public class FileStruct
    {
        public string Flg { get; set; }

        public string Owner { get; set; }

        public string Group { get; set; }

        public bool IsDirectory { get; set; }

        /// <summary>
        /// Stays at the default DateTime.MinValue when parsing stopped before the date.
        /// </summary>
        public DateTime CreateTime { get; set; }

        public string Name { get; set; }
    }
}
