/*
 * Runs an external program set by InOutSetting and returns what it writes to standard output,
 * either as text or as bytes. Text given to it is optionally fed in through standard input. A
 * Pandoc instance holds that text and an argument string. Run builds the start info with
 * ProcessStartInfo and hands it to ResultFromExecuteProcess. Both execute helpers read standard
 * error in the background, write any input, read output to the end and wait for exit. They turn a
 * nonzero exit code into an exception carrying the error text, or a fallback message when there is
 * none.
 */
using DalveRo.Kit.Extensions;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace DalveRo.MD
{

   internal sealed class Pandoc
   {

      // Ctor //

      public Pandoc(string args)
         : this(null, args)
      { }

      /// <summary>
      /// Text may be null; Run then leaves standard input unredirected and writes nothing to the
      /// child.
      /// </summary>
      public Pandoc(string text, string args)
      {
         fText = text;
         fArgs = args;
      }

      // Public //

      public string Run()
      {
         // Standard input is redirected only when there is text to send.
         var si  = ProcessStartInfo(InOutSetting.PandocPath, fArgs, fText != null);
         return ResultFromExecuteProcess(fText, si);
      }

      /// <summary>
      /// Output and error are always redirected and decoded as UTF-8. UseShellExecute must be false
      /// for redirection to work, and the window is hidden unless the console setting is on.
      /// </summary>
      public static ProcessStartInfo ProcessStartInfo(string fileName, string arguments, bool redirectInput)
      {
         return new ProcessStartInfo
         {
            FileName               = fileName,
            Arguments              = arguments,
            RedirectStandardInput  = redirectInput,
            RedirectStandardOutput = true,
            RedirectStandardError  = true,
            StandardOutputEncoding = Encoding.UTF8,
            StandardErrorEncoding  = Encoding.UTF8,
            UseShellExecute        = false,
            CreateNoWindow         = !InOutSetting.Console,
            WorkingDirectory       = InOutSetting.WorkDir
         };
      }

      public static string ResultFromExecuteProcess(string text, ProcessStartInfo startInfo)
      {
         using (var proc = Process.Start(startInfo))
         {
            // When no process was started, the user is alerted and the input text is returned
            // unchanged instead of throwing.
            if (proc == null)
            {
               Notify.Alert(Nls.Error_Pandoc_Start, null);
               return text;
            }

            // The error text is read alongside, so a full error pipe cannot block the child while
            // this thread writes its input or reads its output.
            var errRead = proc.StandardError.ReadToEndAsync();

            if (text != null)
            {
               // The base stream is wrapped in a UTF-8 writer so the encoding is explicit. Closing
               // it closes standard input, which tells the child its input has ended before its
               // output is read.
               var writer = new StreamWriter(proc.StandardInput.BaseStream, Encoding.UTF8);
               writer.Write(text);
               writer.Close();
            }

            var res = proc.StandardOutput.ReadToEnd();
            // ReadToEnd returns only once the child closes its output, so this wait mainly makes
            // ExitCode available.
            proc.WaitForExit();

            if (proc.ExitCode != 0)
            {
               // Result blocks until the background error read finishes. An error text with no
               // value falls back to the localized run-error message.
               var err = errRead.Result;
               throw new Exception(err.HasValue() ? err : Nls.Error_Pandoc_Run);
            }

            return res;
         }
      }

      /// <summary>
      /// Like ResultFromExecuteProcess, for a program that writes binary output.
      /// </summary>
      public static byte[] BytesFromExecuteProcess(string text, ProcessStartInfo startInfo)
      {
         using (var proc = Process.Start(startInfo))
         {
            if (proc == null)
            {
               Notify.Alert(Nls.Error_Pandoc_Start, null);
               // Returns null instead of a byte array when the process cannot be started.
               return null;
            }

            var errRead = proc.StandardError.ReadToEndAsync();

            var writer = new StreamWriter(proc.StandardInput.BaseStream, Encoding.UTF8);
            writer.Write(text);
            writer.Close();

            var res = new MemoryStream();
            // Copying from the raw base stream keeps the binary output from being decoded as text.
            proc.StandardOutput.BaseStream.CopyTo(res);
            proc.WaitForExit();

            if (proc.ExitCode != 0)
            {
               var err = errRead.Result;
               throw new Exception(err.HasValue() ? err : Nls.Error_Pandoc_Run);
            }

            return res.ToArray();
         }
      }

      // Fields //

      private string fText;
      private string fArgs;
   }
}
