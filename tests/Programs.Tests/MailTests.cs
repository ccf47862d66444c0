/*
 * Sends a bug report through the mail program to a minimal SMTP server that the test runs on a
 * loopback port, and checks what the program transmitted. The test writes the program's config
 * with that port and a report XML naming recipient, subject and attachment. It starts the server
 * on a background task before the program runs and reads the captured session only after the
 * program has exited. ReceiveOneMail answers every command, so the client can go through a whole
 * session, and it returns the raw lines it received.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Programs.Tests
{
    public class MailTests
    {
        [Fact]
        public void BugReportIsSentWithItsAttachmentThroughTheConfiguredMailServer()
        {
            string folder = ProgramRunner.NewFolder();
            foreach (string file in new[] { "ELREVIA.Mail.exe", "PELTELOR.ElreVia.PInvoke.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
            // Port 0 lets the system pick a free port, which is then read back from LocalEndpoint
            // and written into the config.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The mail server setting points at this machine.
            File.WriteAllText(Path.Combine(folder, "ELREVIA.Mail.exe.config"),
                "<configuration><appSettings><add key=\"MapiSmtpServer\" value=\"localhost\" /><add key=\"MapiSmtpPort\" value=\"" + port +
                "\" /><add key=\"MapiSenderAddress\" value=\"bugreport@localhost\" /></appSettings></configuration>");
            // The attachment that the report refers to by its full path.
            File.WriteAllText(Path.Combine(folder, "log.txt"), "trace of the fault");
            File.WriteAllText(Path.Combine(folder, "report.xml"),
                "<SendMailData><Name>Support</Name><Address>support@localhost</Address><Description>It stopped.</Description>" +
                "<Subject>Bug report</Subject><AttachmentName>log.txt</AttachmentName><AttachmentPath>" + Path.Combine(folder, "log.txt") + "</AttachmentPath></SendMailData>");
            // The listener is already started, so a connection made before AcceptTcpClient runs is
            // queued rather than refused.
            Task<string> received = Task.Run(() => ReceiveOneMail(listener));

            int exitCode = ProgramRunner.Run(Path.Combine(folder, "ELREVIA.Mail.exe"), "report.xml", folder, out string output);

            // Stopping the listener ends an accept that is still waiting if the program never
            // connected. received.Result then throws instead of hanging.
            listener.Stop();
            Assert.True(exitCode == 0, output);
            string mail = received.Result;
            // RCPT TO carries the address taken from the report's Address element.
            Assert.Contains("RCPT TO:<support@localhost>", mail);
            Assert.Contains("Subject: Bug report", mail);
            // The attachment name only needs to occur somewhere in the captured session.
            Assert.Contains("log.txt", mail);
        }

        /// <summary>The server side of one SMTP session; returns all that the client sent.</summary>
        private static string ReceiveOneMail(TcpListener listener)
        {
            var log = new StringBuilder();
            // Serves exactly one connection; a second one would not be accepted.
            using (TcpClient client = listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                // The server greets first, before reading any command, as SMTP has the server
                // speak first.
                writer.WriteLine("220 localhost ready");
                string line;
                // True between the DATA command and the lone dot that ends the message. Lines in
                // that span are message content and get no reply.
                bool data = false;
                // Ends when the client closes the connection, where ReadLine returns null, or
                // after QUIT.
                while ((line = reader.ReadLine()) != null)
                {
                    log.AppendLine(line);
                    if (data)
                    {
                        // Only a line holding a single dot ends the data; the 250 reply then
                        // acknowledges the whole message.
                        if (line == ".") { data = false; writer.WriteLine("250 queued"); }
                    }
                    else if (line.StartsWith("DATA")) { data = true; writer.WriteLine("354 go on"); }
                    else if (line.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
                    else writer.WriteLine("250 ok");
                }
            }
            return log.ToString();
        }
    }
}
