/*
 * One synonym entry in an AvalonEdit completion list. When the entry is chosen, it wraps its Text
 * and Segment in a TextReplacement and passes that to Command, which carries out the edit.
 */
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
   internal sealed class SynonymData : ICompletionData
   {
      // Properties //

      public string Text { get; set; }
      public string MisspelledText { get; set; }
      public TextSegment Segment { get; set; }
      public ICommand Command { get; set; }

      // ICompletionData //

      public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
      {
         var repl = new TextReplacement(Text, Segment);
         // Without a command, choosing the entry does nothing.
         if (Command != null) Command.Execute(repl);
      }

      public ImageSource Image
      {
         get { return null; }
      }

      public object Content
      {
         // Bold entries are shown as a bold TextBlock; others as the plain string.
         get { return IsBold ? new TextBlock { Text = Text, FontWeight = FontWeights.Bold } as object : Text; }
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
