using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DalveRo.MD
{
   // NOTICE: Either TextReplacement or string must be passed into the ICommand
   //         for adding misspellings to the user's dictionary. TextReplacement
   //         is passed for text replacement insertions; string is passed for
   //         other commands (i.e. Add to Dictionary, Ignore Once, and Ignore All)

   internal sealed class SuggestionData : ICompletionData
   {
      // Properties //

      public string Text { get; set; }
      /// <summary>
      /// Passed to Ignore All and Add to Dictionary, while Segment locates the occurrence for
      /// Ignore Once and replacements.
      /// </summary>
      public string MisspelledText { get; set; }
      public TextSegment Segment { get; set; }
      public ICommand Command { get; set; }

      // Interface ICompletionData //

      public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
      {
         if (Command == null) return;

         // Menu commands are recognized by their localized captions, so a suggestion whose text
         // equals a caption runs that command instead of replacing text.
         if (Text == Nls.Spell_IgnoreOnce)
         {
            Command.Execute(Segment);
         }
         else if (Text == Nls.Spell_IgnoreAll)
         {
            Command.Execute(MisspelledText);
         }
         else if (Text == Nls.Spell_AddToDictionary)
         {
            Command.Execute(MisspelledText);
         }
         else
         {
            // Any other entry is a replacement word, applied to Segment through the command.
            var repl = new TextReplacement(Text, Segment);
            Command.Execute(repl);
         }
      }

      public ImageSource Image
      {
         get { return null; }
      }

      public object Content
      {
         // A "-" entry is never bolded, so separators keep the plain string look.
         get { return (Text != "-") && IsBold ? new TextBlock { Text = Text, FontWeight = FontWeights.Bold } as object : Text; }
      }

      public object Description
      {
         get { return null; }
      }

      public double Priority
      {
         get { return 1.0; }
      }

      public bool IsBold { get; set; }
   }
}
