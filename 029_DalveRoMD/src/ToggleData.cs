/*
 * Carries the inputs of one markup operation on an editor range: the selected text, a predicate
 * and a query over a RangeContext, an opening Quote, and a second marker Quote2 that starts out
 * empty.
 */
namespace DalveRo.MD {
   using System;
   using System.Windows;
   using System.Windows.Controls;
   using ICSharpCode.AvalonEdit;
   using ICSharpCode.AvalonEdit.Document;

   internal sealed class ToggleData {

      public ToggleData() {
         Quote2 = string.Empty;
      }

      public string Selection { get; set; }
      public Func<RangeContext, bool> Test { get; set; }
      public Func<RangeContext, RangeItem> Query { get; set; }
      public string Quote { get; set; }
      public string Quote2 { get; set; }
      public bool HasSelection {
         get { return !string.IsNullOrEmpty(Selection); }
      }
      public int QuoteLength {
         get { return Quote.Length; }
      }
   }

}
