/*
 * Supplies a remembered encryption password while a file is being opened. The constructor records
 * the file name without extension and subscribes to two object manager events. When a project with
 * the same file name closes, its encryption password is captured, and later password prompts for a
 * stream of that name are answered with it. Dispose must be called to detach both handlers.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class PasswordContext : IDisposable
    {
        private readonly string _fileName;
        private string _password;

        public PasswordContext(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // Only the bare file name is compared, ignoring case, so 'C:\a\Lib.library' and a
            // stream named 'lib.project' match.
            _fileName = Path.GetFileNameWithoutExtension(path);
            APEnvironment.ObjectMgr.ProvideEncryptionPassword += OnProvideEncryptionPassword;
            APEnvironment.ObjectMgr.ProjectClosing += OnProjectClosing;
        }

        public void Dispose()
        {
            APEnvironment.ObjectMgr.ProvideEncryptionPassword -= OnProvideEncryptionPassword;
            APEnvironment.ObjectMgr.ProjectClosing -= OnProjectClosing;
        }

        /// <summary>
        /// Until OnProjectClosing has captured a password, the prompt is left unanswered here.
        /// </summary>
        private void OnProvideEncryptionPassword(object sender, PromptEncryptionPasswordEventArgs e)
        {
            string streamName = Path.GetFileNameWithoutExtension(e.StreamName ?? string.Empty);
            if (streamName != null 
                && string.Equals((_fileName), streamName, StringComparison.OrdinalIgnoreCase)
                && _password != null)
            {
                e.Proceed(_password);
            }
        }

        private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            // A handle with no known project gives an empty path, so a password is captured only
            // for a project whose file name matches the recorded one.
            var path = APEnvironment.Engine.Projects.GetProjectByHandle(e.ProjectHandle)?.Path ?? string.Empty;
            string fileName = Path.GetFileNameWithoutExtension(path);
            if (fileName != null && string.Equals((_fileName), fileName, StringComparison.OrdinalIgnoreCase))
            {
                _password = APEnvironment.ObjectMgr.GetEncryptionPassword(e.ProjectHandle);
            }
        }
    }
}
