/*
 * Prints an AvalonEdit document, or only its selection, through System.Drawing printing, with
 * optional space-padded line numbers in a left column. The constructor records the selection
 * offsets and the digit width of line numbers. Run creates both fonts, builds the PrintDocument
 * and dialog, and prints if the dialog is accepted. The PrintPage handler runs once per page and
 * keeps state between calls: settings are built on the first page, the line range is fixed while
 * fCurrLineNumber is -1, and each page prints from fCurrLineNumber until full, wrapping long lines
 * over several physical lines.
 */
using System;
using System.Drawing.Printing;
using System.Windows;
using System.Drawing;
using System.IO;
using DalveRo.Kit.Wpf.Service;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using Font = System.Drawing.Font;
using System.Windows.Forms;

namespace DalveRo.MD
{
   internal sealed class Printer : IDisposable
   {
      /// <summary>
      /// Holds the page geometry and drawing context taken from the first page's event args; on
      /// later pages only Graphics is replaced.
      /// </summary>
      private class Settings
      {
         public Settings(PrintPageEventArgs ppeArgs, Font lineFont)
         {
            Graphics = ppeArgs.Graphics;
            LineFont = lineFont;

            // Line height in the page's graphics units; every vertical position is a multiple of
            // it.
            FontHeight = lineFont.GetHeight(Graphics);

            // The cast truncates, so a partial line never runs past the bottom margin. For
            // example, a 900-unit margin height with 14.5-unit lines gives 62 lines per page.
            LinesPerPage = (int)(ppeArgs.MarginBounds.Height / FontHeight);
            MarginLeft = ppeArgs.MarginBounds.Left;
            MarginTop = ppeArgs.MarginBounds.Top;
            AreaWidth = ppeArgs.MarginBounds.Width;
         }
         public void Dispose()
         {
            Graphics = null;
            LineFont = null;
         }
         public Graphics Graphics { get; set; }
         public Font LineFont { get; private set; }
         public float FontHeight { get; private set; }
         public int LinesPerPage { get; private set; }
         public int MarginLeft { get; private set; }
         public int MarginTop { get; private set; }
         public int AreaWidth { get; private set; }
         /// <summary>
         /// Top edge of physical line number lines on the page, counted from 0 at the top margin.
         /// </summary>
         public float YPos(int lines)
         {
            return MarginTop + (lines * FontHeight);
         }
         public float Width(string text)
         {
            return Graphics.MeasureString(text, LineFont).Width;
         }
      }

      public Printer(TextEditor editor, string docPath, Theme theme, IViewService vs)
      {
         fDocPath = docPath;
         fTheme = theme;
         fViewService = vs;
         _Initialize(editor);
      }

      /// <summary>
      /// Initialize for printing
      /// </summary>
      private void _Initialize(TextEditor editor)
      {
         // Setup info for document printing

         fDoc = editor.Document;
         // Offsets are recorded even without a selection; they only matter when _PrintRangeOn is
         // true.
         fHasSelection = editor.SelectionLength > 0;
         fStartOffset = editor.SelectionStart;
         fEndOffset = editor.SelectionStart + editor.SelectionLength;
         if (editor.ShowLineNumbers)
         {
            // Digit count of the highest line number, e.g. 1234 lines gives 4. It stays zero when
            // line numbers are hidden, which turns the number column off.
            fLeadingLength = editor.Document.LineCount.ToString().Length;
         }
      }

      /// <summary>
      /// Dispose all disposable context
      /// </summary>
      public void Dispose()
      {
         // Dispose settings
         fSettings?.Dispose();
         fSettings = null;
         // Dispose any remaining handles

         fLeadingFont?.Dispose();
         fLeadingFont = null;
         fLineFont?.Dispose();
         fLineFont = null;
      }

      public void Run()
      {
         // The fonts live only for this print job. The fields hold them so the page callbacks can
         // draw with them, and the using blocks dispose them after Print returns.
         using (fLeadingFont = _LeadingFont)
         using (fLineFont = _LineFont)
         {
            var pd = _PrintDocument;
            var dlg = _PrintDialog(pd);

            // Printing starts only if the dialog is accepted; Print then raises PrintPage once per
            // page.
            if (fViewService.ShowDialog(dlg, null))
            {
               pd.Print();
            }
         }
      }

      /// <summary>
      /// Print a portion of the document that fits on one page and report
      /// on progress.
      /// 
      /// NOTICE: Long lines are not wrapped when print starts; instead, long
      /// lines wrap as they are printed.
      /// </summary>
      private void _OnPrint(object sender, PrintPageEventArgs ppeArgs)
      {
         // Order matters: settings must exist before the page is laid out, and the continuation
         // check reads fCurrLineNumber after _PrintPage has advanced it.
         _SetupSettings(ppeArgs);
         _SetupPrintRange();
         _PrintPage();
         _SetupContinuation(ppeArgs);
      }

      private void _SetupSettings(PrintPageEventArgs ppeArgs)
      {
         // The first page builds settings with fLineFont. Later pages bring a new Graphics object,
         // so only that is swapped in.
         if (fSettings == null)
         {

            fSettings = new Settings(ppeArgs, fLineFont);
         }
         else
         {
            fSettings.Graphics = ppeArgs.Graphics;
         }
      }

      private void _SetupPrintRange()
      {
         // fCurrLineNumber starts at -1, so the range is resolved only once, on the first page.
         if (fCurrLineNumber < 0)
         {
            //Determine range of lines to print
            if (_PrintRangeOn)
            {
               // The lines containing the selection start and end offsets bound the printed range.
               fStartLineNumber = fDoc.GetLineByOffset(fStartOffset).LineNumber;
               fEndLineNumber = fDoc.GetLineByOffset(fEndOffset).LineNumber;
            }
            else
            {
               fStartLineNumber = 1;
               fEndLineNumber = fDoc.LineCount;
            }
            fCurrLineNumber = fStartLineNumber;
         }
      }

      /// <summary>
      /// Fill the printed page with as many lines as possible.
      /// </summary>
      private void _PrintPage()
      {
         var count = 0;
         // count tracks physical lines used on this page. A wrapped line can advance it by
         // several, and the page-full check runs only between logical lines.
         while (count < fSettings.LinesPerPage)
         {
            // On the last page, stops as soon as the range is exhausted.
            if (fCurrLineNumber > fEndLineNumber) break;

            // The post-increment leaves fCurrLineNumber on the next line to print, which is where
            // the next page resumes.
            var dl = fDoc.GetLineByNumber(fCurrLineNumber++);
            count = _PrintLine(dl, count);
         }
      }

      /// <summary>
      /// Determine if there are more pages to print
      /// </summary>
      private void _SetupContinuation(PrintPageEventArgs ppeArgs)
      {
         // Figure out if there are more pages.

         ppeArgs.HasMorePages = fCurrLineNumber <= fEndLineNumber;
      }

      /// <summary>
      /// Print one logical line of text, using as many physical lines as necessary.
      /// </summary>
      /// <param name="docLine">the document line offset and line length</param>
      /// <param name="count">count</param>
      /// <returns>incremented count of printed logical lines</returns>
      private int _PrintLine(DocumentLine docLine, int count)
      {
         // Get the next line //

         var line = fDoc.GetText(docLine.Offset, docLine.Length);
         // Returning count unchanged means the line uses no page space.
         if (line == null) return count;

         if (_PrintRangeOn)
         {
            // Trims the first and last selected lines to the selection bounds.
            line = _AdjustLine(docLine, line);
         }

         // Print // 

         var leadingWidth = _PrintLeading(docLine, count);
         // Width left for text after the line-number column.
         var remainingWidth = fSettings.AreaWidth - leadingWidth;

         // A line narrower than the remaining width takes one physical line; anything else is
         // split into fragments.
         if (fSettings.Width(line) < remainingWidth)
         {
            count = _PrintLineText(line, count, leadingWidth);
         }
         else
         {
            count = _PrintLongLineText(line, count, leadingWidth, remainingWidth);
         }

         return count;
      }

      /// <summary>
      /// Splits a line into fragments that fit remainingWidth and prints each on its own physical
      /// line. When a fragment would end mid-word, it breaks after the last whitespace instead.
      /// </summary>
      private int _PrintLongLineText(string line, int count, float leadingWidth, float remainingWidth)
      {
         var l = line;
         while (l.Length > 0)
         {
            // hunt for a line fragment to print

            float length = 0;
            var i = 1;
            var j = -1;
            // Grows a prefix one character at a time until its measured width comes within 5 units
            // of remainingWidth or the line runs out. j records the length of the latest prefix
            // that ends in whitespace.
            while ((length < remainingWidth - 5) && (i <= l.Length))
            {
               var s = l.Substring(0, i);

               length = fSettings.Width(s);

               if (char.IsWhiteSpace(s[s.Length - 1]))
               {
                  j = i;
               }
               i++;
            }

            // subject line fragment is now found -- print it // 

            var yPos = fSettings.YPos(count);

            // subject is the last measured prefix, i - 1 characters long, which may be the one
            // that reached the width limit.
            var subject = l.Substring(0, i - 1);
            var lastChar = subject[subject.Length - 1];

            // Example with "hello world" stopped at "hello wo": i is 9 and j is 6, so subject
            // becomes "hello " and i becomes 7, and the next fragment starts at "world".
            if (char.IsLetterOrDigit(lastChar) && (j > 0) && (j < i - 1))
            {
               subject = l.Substring(0, j);
               i = j + 1;
            }

            var xPos = fSettings.MarginLeft + leadingWidth;

            // keep baseline off fractional value per MSDN //
            yPos = (float)Math.Ceiling(yPos);

            _Draw(xPos, yPos, subject);

            // get ready to print rest //

            l = l.Substring(i - 1);
            // Each fragment takes one physical line.
            count += 1;
         }
         return count;
      }

      private float _PrintLeading(DocumentLine docLine, int count)
      {
         // Leading
         float leadingWidth = 0;
         // A zero fLeadingLength means line numbers are off, so no column is drawn and the text
         // starts at the margin.
         if (fLeadingLength > 0)
         {
            var leading = docLine.LineNumber.ToString().PadLeft(fLeadingLength, ' ');
            // Calculate leading space width
            leadingWidth = fSettings.Width(leading) + fTheme.PrintLeadingGap;

            var xPos = fSettings.MarginLeft;
            var yPos = fSettings.YPos(count);

            // The number shares the y position of the line's first physical line; wrapped
            // continuation lines get no number.
            _DrawLeading(xPos, yPos, leading);
         }
         return leadingWidth;
      }

      private int _PrintLineText(string line, int count, float leadingWidth)
      {
         // Leading
         var xPos = fSettings.MarginLeft + leadingWidth;
         var yPos = fSettings.YPos(count);
         // Text
         _Draw(xPos, yPos, line);
         return count + 1;
      }

      private string _AdjustLine(DocumentLine docLine, string line)
      {

         var l = line;
         var offset = docLine.Offset;
         // check for first line
         if (docLine.LineNumber == fStartLineNumber)
         {
            // Characters before the selection start are replaced by spaces, so the first line
            // keeps its column position.
            var leadingChars = fStartOffset - offset;
            l = l.Substring(leadingChars);
            l = new string(' ', leadingChars) + l;
         }
         if (docLine.LineNumber == fEndLineNumber)
         {
            // Cut at the selection end, measured from the line start. The padding above keeps the
            // first line's length unchanged, so the same offset still holds when the selection
            // starts and ends on one line.
            l = l.Substring(0, fEndOffset - offset);
         }
         return l;
      }

      // Properties //

      private bool _PrintRangeOn
      {
         // Selection mode needs both the dialog's range choice and a real selection.
         // fPrinterSettings is null until the dialog has been built.
         get { return fPrinterSettings?.PrintRange == System.Drawing.Printing.PrintRange.Selection && fHasSelection; }
      }

      private Font _LeadingFont
      {
         get
         {
            try
            {
               // If the theme's font name or size is rejected, the exception is logged and a fixed
               // fallback font is used.
               return new Font(fTheme.PrintLeadingFont, fTheme.PrintLeadingFontSize);
            }
            catch (Exception e)
            {
               Notify.Log(e);
               return new Font("Helvetica", 10);
            }
         }
      }

      private Font _LineFont
      {
         get
         {
            try
            {
               return new Font(fTheme.PrintFont, fTheme.PrintFontSize);
            }
            catch (Exception e)
            {
               Notify.Log(e);
               return new Font("Helvetica", 10);
            }
         }
      }

      private PrintDocument _PrintDocument
      {
         get
         {
            // Create a printing document

            var pd = new PrintDocument
            {
               DocumentName = Path.GetFileName(fDocPath),
               DefaultPageSettings = { Margins = _Margins }
            };
            // This handler does all the drawing, one call per page.
            pd.PrintPage += _OnPrint;

            return pd;
         }
      }

      private PrintDialog _PrintDialog(PrintDocument pd)
      {
         var dlg = new PrintDialog();
         dlg.Document = pd;
         // Only whole-document or selection printing is offered; page ranges are turned off.
         dlg.AllowSomePages = false;
         dlg.AllowSelection = fHasSelection;

         if (fHasSelection)
         {
            dlg.AllowSelection = true;
            // Selection printing is preselected when text is selected.
            dlg.PrinterSettings.PrintRange = PrintRange.Selection;
         }

         // Kept so _PrintRangeOn can read the range the user chose after the dialog closes.
         fPrinterSettings = dlg.PrinterSettings;
         return dlg;
      }

      private Margins _Margins
      {
         get { return new Margins(_MarginLength(fTheme.PrintMarginLeft), _MarginLength(fTheme.PrintMarginTop), _MarginLength(fTheme.PrintMarginRight), _MarginLength(fTheme.PrintMarginBottom)); }
      }

      private static int _MarginLength(int len)
      {
         // Scales by 3.937 and floors, e.g. 20 gives 78. Margins takes values in hundredths of an
         // inch.
         return (int)Math.Floor(len * 3.937);
      }

      private void _DrawLeading(float xPos, float yPos, string text)
      {
         fSettings.Graphics.DrawString(text, fLeadingFont, Brushes.Black, xPos, yPos, StringFormat.GenericDefault);
      }

      private void _Draw(float xPos, float yPos, string text)
      {
         fSettings.Graphics.DrawString(text, fLineFont, Brushes.Black, xPos, yPos, StringFormat.GenericDefault);
      }



      // Fields //

      private readonly string fDocPath;
      private readonly Theme fTheme;
      private readonly IViewService fViewService;

      private TextDocument fDoc;
      private bool fHasSelection;
      private int fStartOffset;
      private int fEndOffset;
      private PrinterSettings fPrinterSettings;

      private Settings fSettings;
      private Font fLeadingFont;
      /// <summary>
      /// Digit count for line numbers; zero means no number column.
      /// </summary>
      private int fLeadingLength;
      private Font fLineFont;
      private int fStartLineNumber;
      private int fEndLineNumber;
      /// <summary>
      /// -1 means the print range is not yet resolved; after that it holds the next line to print.
      /// </summary>
      private int fCurrLineNumber = -1;
   }
}
