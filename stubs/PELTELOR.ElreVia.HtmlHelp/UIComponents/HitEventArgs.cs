// Stand-in for the search hit of the platform's HTML help system: one row of a full-text search.
using System;

namespace PELTELOR.ElreVia.HtmlHelp.UIComponents
{
   public class HitEventArgs : EventArgs
   {
      public HitEventArgs(string stTitle, string stUrl, string stLocale, double dRating)
      {
         Title = stTitle;
         URL = stUrl;
         Locale = stLocale;
         Rating = dRating;
      }

      public string Title { get; }

      public string URL { get; }

      public string Locale { get; }

      public double Rating { get; }
   }
}
