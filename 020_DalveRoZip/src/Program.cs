/*
 * Builds a zip archive from folders named in one semicolon-separated argument, whose last two
 * parts are the log file and the zip path, and appends progress and error messages to that log and
 * the console. Each folder is stored under its last path segment, or under its full given path
 * when another listed folder has the same last segment. Main opens the log into the shared writer
 * before saving, so the progress handler can write through it.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DalveRo.Zip
{
    class Program
    {
        /// <summary>
        /// Shared because SaveProgress is an event handler with no parameter for the writer opened
        /// in Main.
        /// </summary>
        static StreamWriter sw;

        static void Main(string[] args)
        {
            if (args == null || args.Length == 0)
                return;

            // For example, "C:\a;C:\b;log.txt;out.zip" yields two folders, the log and the zip;
            // fewer than three parts exits without logging.
            var arr = args[0].Split(';');
            if (arr.Length < 3)
                return;

            IEnumerable<string> paths = arr.Take(arr.Length - 2);
            // Logfile
            string logfile = arr[arr.Length - 2];
            // Zip
            string zipfile = arr.Last();

            using (sw = File.AppendText(logfile))
            {
                try
                {
                    var items = new List<Tuple<string, string>>();
                    foreach(var path in paths)
                    {
                        var di = new DirectoryInfo(path);
                        var name = di.Name;
                        items.Add(new Tuple<string, string>(path, name));
                    }
                    using (ZipFile zip = new ZipFile())
                    {
                        zip.CompressionLevel = Ionic.Zlib.CompressionLevel.Level6;
                        zip.SaveProgress += SaveProgress;
                        foreach(var entry in items)
                        {
                            var path = entry.Item1;
                            var name = entry.Item2;
                            // The entry counts itself, so count > 1 means another folder shares
                            // this name; for example, C:\x\data and D:\y\data both use their full
                            // paths.
                            int count = 0;
                            foreach(var item in items)
                            {
                                if (item.Item2 == name)
                                    count++;
                                if (count > 1)
                                    break;
                            }
                            if (count > 1)
                            {
                                zip.AddDirectory(path, path);
                            }
                            else
                            {
                                zip.AddDirectory(path, name);
                            }
                        }
                        zip.Save(zipfile);
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is logged, and the zip is not saved.
                    Log(sw, ex.Message);
                }
            }
        }



        private static void SaveProgress(object sender, SaveProgressEventArgs e)
        {
            if (e.EventType == ZipProgressEventType.Saving_Started)
            {
                Log(sw, "====== " + DateTime.Now.ToString());
                Log(sw, "Begin Saving: " + e.ArchiveName);
            }
            else if (e.EventType == ZipProgressEventType.Saving_BeforeWriteEntry)
            {
                // EntriesSaved excludes the current entry, so adding one gives its 1-based
                // position, as in "(3/10)".
                string msg = "Writing: " + e.CurrentEntry.FileName + " (" + (e.EntriesSaved + 1).ToString() + "/" + e.EntriesTotal.ToString() + ")";
                Log(sw, msg);
            }
            else if (e.EventType == ZipProgressEventType.Saving_Completed)
            {
                Log(sw, "Done: " + e.ArchiveName);
            }
        }

        private static void Log(StreamWriter sw, string s)
        {
            // With no writer, nothing reaches the console either.
            if (sw != null)
            {
                Console.WriteLine(s);
                sw.WriteLine(s);
            }
        }
    }
}
