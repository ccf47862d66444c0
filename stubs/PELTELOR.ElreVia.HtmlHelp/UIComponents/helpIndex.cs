// Stand-in for the index control of the platform's HTML help system: a keyword box over the list of
// keywords; showing a keyword raises IndexSelected for a single topic or TopicsFound for several.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.HtmlHelp.UIComponents
{
   public delegate void IndexSelectedEventHandler(object sender, IndexEventArgs e);

   public delegate void TopicsFoundEventHandler(object sender, TopicsFoundEventArgs e);

   public class IndexEventArgs : EventArgs
   {
      public IndexEventArgs(string stTitle, string stUrl, string stKeyword)
      {
         Title = stTitle;
         URL = stUrl;
         Keyword = stKeyword;
      }

      public string Title { get; }

      public string URL { get; }

      public string Keyword { get; }
   }

   public class TopicsFoundEventArgs : EventArgs
   {
      public TopicsFoundEventArgs(IndexItem item)
      {
         Item = item;
      }

      public IndexItem Item { get; }
   }

   public class helpIndex : UserControl
   {
      private readonly TextBox _keywordBox = new TextBox();
      private readonly ListBox _keywordList = new ListBox();
      private readonly List<string> _bannedUrls = new List<string>();

      public helpIndex()
      {
         _keywordBox.Dock = DockStyle.Top;
         _keywordBox.Name = "keywordTextBox";
         _keywordBox.TextChanged += (sender, e) => SelectKeyword(_keywordBox.Text);
         _keywordBox.KeyDown += OnKeyDown;
         _keywordList.Dock = DockStyle.Fill;
         _keywordList.Name = "keywordListBox";
         _keywordList.IntegralHeight = false;
         _keywordList.DisplayMember = "KeyWordPath";
         _keywordList.DoubleClick += (sender, e) => DisplayTopic(false);
         _keywordList.KeyDown += OnKeyDown;
         Controls.Add(_keywordList);
         Controls.Add(_keywordBox);
      }

      public void ClearContents()
      {
         _keywordList.Items.Clear();
         _bannedUrls.Clear();
      }

      /// <summary>
      /// Lists the keywords of the given kind in alphabetical order; topics whose address starts with
      /// a banned address are left out, and so are keywords left without topics.
      /// </summary>
      public void BuildIndex(Index index, IndexType type, List<string> bannedUrls)
      {
         if (bannedUrls != null)
            _bannedUrls.AddRange(bannedUrls);
         _keywordList.BeginUpdate();
         try
         {
            foreach (IndexItem item in index.GetLinks(type).Cast<IndexItem>().OrderBy(i => i.KeyWordPath, StringComparer.CurrentCultureIgnoreCase))
            {
               if (GetTopics(item).Count > 0)
                  _keywordList.Items.Add(item);
            }
         }
         finally
         {
            _keywordList.EndUpdate();
         }
      }

      /// <summary>
      /// Puts the text in the keyword box and selects the first keyword that starts with it.
      /// </summary>
      public void SelectText(string stText)
      {
         _keywordBox.Text = stText ?? string.Empty;
         SelectKeyword(_keywordBox.Text);
      }

      /// <summary>
      /// Shows the selected keyword: a single topic through IndexSelected, several (or any when
      /// bAlwaysListTopics is set) through TopicsFound.
      /// </summary>
      public void DisplayTopic(bool bAlwaysListTopics)
      {
         IndexItem item = _keywordList.SelectedItem as IndexItem;
         if (item == null)
            return;
         List<IndexTopic> topics = GetTopics(item);
         if (topics.Count == 1 && !bAlwaysListTopics)
            IndexSelected?.Invoke(this, new IndexEventArgs(topics[0].Title, topics[0].URL, item.KeyWordPath));
         else if (topics.Count > 0)
            TopicsFound?.Invoke(this, new TopicsFoundEventArgs(item));
      }

      public event IndexSelectedEventHandler IndexSelected;

      public event TopicsFoundEventHandler TopicsFound;

      private List<IndexTopic> GetTopics(IndexItem item)
      {
         return item.Topics.Cast<IndexTopic>()
            .Where(t => !_bannedUrls.Any(b => t.URL.StartsWith(b, StringComparison.OrdinalIgnoreCase)))
            .ToList();
      }

      private void SelectKeyword(string stText)
      {
         if (string.IsNullOrEmpty(stText))
            return;
         for (int i = 0; i < _keywordList.Items.Count; i++)
         {
            if (((IndexItem)_keywordList.Items[i]).KeyWordPath.StartsWith(stText, StringComparison.CurrentCultureIgnoreCase))
            {
               _keywordList.SelectedIndex = i;
               return;
            }
         }
      }

      private void OnKeyDown(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Enter)
            DisplayTopic(false);
      }
   }
}
