/*
 * Holds the loaded data for one recipe variable as strings: its value, variable name, comment,
 * display name and min/max limits, plus its TypeClass. Comment, name, min and max each pair with a
 * flag that their setter raises, so a caller can tell an empty string that was set on purpose from
 * one never set.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
   /// <summary>
   /// This object is the implementation of the interface IRecipeLoadedEntry. 
   /// It defines one entry in the recipe value list. 
   /// Each entry describes one variable in a recipe and contains information 
   /// like: 
   ///  - value
   ///  - minimum/maximum values
   ///  - description
   ///  - name
   /// </summary>
   public class RecipeLoadedEntry : IRecipeLoadedEntry
   {
      private TypeClass _tc;
      /// <summary>
      /// Each flag becomes true on the first set of its paired property and nothing here sets it
      /// back to false, even when null or an empty string is assigned.
      /// </summary>
      private bool _bNameAssigned = false;
      private bool _bCommentAssigned = false;
      private bool _bMinValAssigned = false;
      private bool _bMaxValAssigned = false;

      /// <summary>
      /// All strings start empty, so every getter returns an empty string rather than null until it
      /// is set.
      /// </summary>
      private String _stValue    = string.Empty;
      private String _stVariable = string.Empty;
      private String _stComment  = string.Empty;
      private String _stName     = string.Empty;
      private String _stMinVal   = string.Empty;
      private String _stMaxVal   = string.Empty;

      public TypeClass TypeClass
      {
         get { return _tc; }
         set { _tc = value; }
      }
      public string Value
      {
         get { return _stValue; }
         set 
         {
            // Only Value rejects null. The other setters accept it and can make their getter
            // return null.
            if( value == null )
               throw new ArgumentNullException("Value" );
            _stValue = value; 
         }
      }
      public string VariableName
      {
         get { return _stVariable; }
         set { _stVariable = value; }
      }
      public bool CommentAssigned
      {
         get { return _bCommentAssigned; }
      }
      public string Comment
      {
         get { return _stComment; }
         set 
         {
            _stComment = value; 
            _bCommentAssigned = true;
         }
      }
      public bool NameAssigned
      {
         get { return _bNameAssigned; }
      }
      public string Name
      {
         get { return _stName; }
         set 
         {
            _stName = value; 
            _bNameAssigned = true;
         }
      }
      public bool MinValAssigned
      {
         get { return _bMinValAssigned; }
      }
      public string MinVal
      {
         get { return _stMinVal; }
         set 
         {
            _stMinVal = value; 
            _bMinValAssigned = true;
         }
      }
      public bool MaxValAssigned
      {
         get { return _bMaxValAssigned; }
      }
      public string MaxVal
      {
         get { return _stMaxVal; }
         set 
         {
            _stMaxVal = value; 
            _bMaxValAssigned = true;
         }
      }
   }
}
