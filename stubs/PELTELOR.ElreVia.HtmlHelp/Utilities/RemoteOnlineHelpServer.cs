// Stand-in for the platform's remote online help server: the help window's end of the link through
// which the IDE (the host process) asks it to show contents, index, search or topics. Under X11 no
// window messages reach it from another process, so the host hands its requests over as files in
// the request folder of its process id (GetRequestFolder): one file "*.request" a request, written
// under another name and then renamed, holding the request's name on its first line and its
// arguments on the following lines (ShowContents, ShowIndex, ShowSearch, ShowHomepage,
// ShowIndexResult keyword, ShowTopic url, ShowTopic2 url..., ShowTopic3 path, Attach pid, Detach pid).
// Requests are read on the UI thread once its message loop runs; a host process that ends detaches.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Utilities
{
   public class ProcessIdEventArgs : EventArgs
   {
      public ProcessIdEventArgs(int nProcessId)
      {
         ProcessId = nProcessId;
      }

      public int ProcessId { get; }
   }

   public class ShowIndexResultEventArgs : EventArgs
   {
      public ShowIndexResultEventArgs(string stKeyword)
      {
         Keyword = stKeyword;
      }

      public string Keyword { get; }
   }

   public class ShowTopicEventArgs : EventArgs
   {
      public ShowTopicEventArgs(string stUrl)
      {
         Url = stUrl;
      }

      public string Url { get; }
   }

   public class ShowTopicEventArgs2 : EventArgs
   {
      public ShowTopicEventArgs2(string[] urls)
      {
         Urls = urls;
      }

      public string[] Urls { get; }
   }

   public class ShowTopicEventArgs3 : EventArgs
   {
      public ShowTopicEventArgs3(string stPath)
      {
         Path = stPath;
      }

      public string Path { get; }
   }

   public class RemoteOnlineHelpServer : IMessageFilter
   {
      private readonly string _stRequestFolder;
      private readonly List<int> _attached = new List<int>();
      private readonly Timer _timer = new Timer { Interval = 100 };
      private bool _bDispatching;

      /// <summary>
      /// Serves the host process; created on the UI thread.
      /// </summary>
      public RemoteOnlineHelpServer(int nProcessId)
      {
         _stRequestFolder = GetRequestFolder(nProcessId);
         Directory.CreateDirectory(_stRequestFolder);
         _attached.Add(nProcessId);
         _timer.Tick += (sender, e) => DispatchRequests();
         _timer.Start();
      }

      /// <summary>
      /// The folder where the host of the given process id puts its requests.
      /// </summary>
      public static string GetRequestFolder(int nProcessId)
      {
         return Path.Combine(Path.GetTempPath(), "OnlineHelp", nProcessId.ToString());
      }

      public event EventHandler<ProcessIdEventArgs> OnAttach;
      public event EventHandler<ProcessIdEventArgs> OnDetach;
      public event EventHandler OnShowContents;
      public event EventHandler OnShowIndex;
      public event EventHandler OnShowSearch;
      public event EventHandler OnShowHomepage;
      public event EventHandler<ShowIndexResultEventArgs> OnShowIndexResult;
      public event EventHandler<ShowTopicEventArgs> OnShowTopic;
      public event EventHandler<ShowTopicEventArgs2> OnShowTopic2;
      public event EventHandler<ShowTopicEventArgs3> OnShowTopic3;

      /// <summary>
      /// No window message comes from the host here; every message is left to the application.
      /// </summary>
      public bool PreFilterMessage(ref Message m)
      {
         return false;
      }

      private void DispatchRequests()
      {
         // Not before the message loop runs (the help is still loading) and not from within a request.
         if (_bDispatching || !Application.MessageLoop)
            return;
         _bDispatching = true;
         try
         {
            foreach (int nProcessId in _attached.ToArray())
            {
               if (HasExited(nProcessId))
                  Detach(nProcessId);
            }
            foreach (string stFile in Directory.GetFiles(_stRequestFolder, "*.request").OrderBy(f => f, StringComparer.Ordinal))
            {
               string[] lines;
               try
               {
                  lines = File.ReadAllLines(stFile);
                  File.Delete(stFile);
               }
               catch (IOException)
               {
                  continue;
               }
               if (lines.Length > 0)
                  Dispatch(lines[0].Trim(), lines.Skip(1).ToArray());
            }
         }
         finally
         {
            _bDispatching = false;
         }
      }

      private void Dispatch(string stRequest, string[] args)
      {
         string stArg = args.Length > 0 ? args[0] : string.Empty;
         switch (stRequest)
         {
            case "Attach":
               int nAttach = int.Parse(stArg);
               if (!_attached.Contains(nAttach))
                  _attached.Add(nAttach);
               OnAttach?.Invoke(this, new ProcessIdEventArgs(nAttach));
               break;
            case "Detach":
               Detach(int.Parse(stArg));
               break;
            case "ShowContents": OnShowContents?.Invoke(this, EventArgs.Empty); break;
            case "ShowIndex": OnShowIndex?.Invoke(this, EventArgs.Empty); break;
            case "ShowSearch": OnShowSearch?.Invoke(this, EventArgs.Empty); break;
            case "ShowHomepage": OnShowHomepage?.Invoke(this, EventArgs.Empty); break;
            case "ShowIndexResult": OnShowIndexResult?.Invoke(this, new ShowIndexResultEventArgs(stArg)); break;
            case "ShowTopic": OnShowTopic?.Invoke(this, new ShowTopicEventArgs(stArg)); break;
            case "ShowTopic2": OnShowTopic2?.Invoke(this, new ShowTopicEventArgs2(args)); break;
            case "ShowTopic3": OnShowTopic3?.Invoke(this, new ShowTopicEventArgs3(stArg)); break;
         }
      }

      private void Detach(int nProcessId)
      {
         _attached.Remove(nProcessId);
         OnDetach?.Invoke(this, new ProcessIdEventArgs(nProcessId));
      }

      private static bool HasExited(int nProcessId)
      {
         try
         {
            using (Process process = Process.GetProcessById(nProcessId))
               return process.HasExited;
         }
         catch (ArgumentException)
         {
            return true;
         }
      }
   }
}
