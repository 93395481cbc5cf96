/*
 * Implements the COM-visible utility calls, and its only state is a temp folder. Initialize
 * creates DalveRo_Temp under the user temp path and stores that path, and SaveTempFile writes into
 * it, so Initialize must run first. The other methods wrap file, clipboard, keyboard, screen and
 * XML work. The save, delete and move methods catch their exceptions and return the message text,
 * or an empty string on success. List results are serialized to JSON arrays with Newtonsoft.Json,
 * clipboard reads go through the WPF clipboard, and clipboard writes go through the Windows Forms
 * one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Interop;
using System.Xml.Linq;
using Newtonsoft.Json;
using static DalveRo.NativeMethods;
using WF = System.Windows.Forms;
using WPF = System.Windows;

namespace DalveRo
{
    [ComVisible(true), Guid("7C3194A1-943C-4C05-914D-D9FB065D4FB7"), ClassInterface(ClassInterfaceType.None)]
    public sealed class Utilities : IUtilities
    {
        /// <summary>
        /// Full path of the DalveRo_Temp folder; it stays null until Initialize runs.
        /// </summary>
        private string fTempDir;

        public void Initialize()
        {
            string tempDir = Path.GetTempPath();
            fTempDir = Path.Combine(tempDir, "DalveRo_Temp");
            // CreateDirectory does nothing when the folder already exists, so calling Initialize
            // again keeps the files already in it.
            Directory.CreateDirectory(fTempDir);
        }

        public void ShutDown()
        {
        }

        public void GC()
        {
            System.GC.Collect();
            // Waiting after Collect blocks until the finalizers of collected objects have run, so
            // the resources they free are released before the call returns.
            System.GC.WaitForPendingFinalizers();
        }

        public bool Is64BitProcess() => Environment.Is64BitProcess;

        public bool PurgeTempFolder(string dirname)
        {
            // dirname is taken relative to the user temp path, not to fTempDir. An existing folder
            // is deleted with all its contents and recreated empty; a missing one is left alone.
            // Any failure is swallowed, and the result is false in every case.
            string destDir = Path.Combine(Path.GetTempPath(), dirname);
            if (Directory.Exists(destDir))
            {
                try
                {
                    Directory.Delete(destDir, true);
                    Directory.CreateDirectory(destDir);
                }
                catch
                {
                }
            }
            return false;
        }

        public string SaveTempFile(string content, string ext)
        {
            // Path.GetRandomFileName already contains a dot, so with ext "txt" a name such as
            // "x1b3k2ab.q4z" becomes "x1b3k2ab.q4z.txt". When the write fails, an empty string is
            // returned instead of a path.
            string path = Path.Combine(fTempDir, Path.GetRandomFileName() + "." + ext);
            try
            {
                File.WriteAllText(path, content);
                return path;
            }
            catch { }
            return string.Empty;
        }

        public string ProgramDataFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        public double DpiScale()
        {
            int screenWidth = WF.Screen.PrimaryScreen.Bounds.Width;
            // Divides the primary screen's width in physical pixels by WPF's width in
            // device-independent units; the 100.0 and the /100 cancel out. For example, a
            // 2880-pixel screen that WPF reports as 1920 units gives 1.5, which is 150% scaling.
            return 100.0 * screenWidth / SystemParameters.PrimaryScreenWidth / 100;
        }

        public string ReadXmlProlog(string filepath, string rootElemName)
        {
            if (File.Exists(filepath) && !string.IsNullOrEmpty(rootElemName))
            {
                var content = File.ReadAllText(filepath);
                // The name must be followed by whitespace, '>' or '/', so a root with no
                // attributes, such as "<root>", is found too; the earliest match wins.
                int index = -1;
                foreach (string sep in new[] { " ", "\t", "\r", "\n", ">", "/" })
                {
                    int found = content.IndexOf("<" + rootElemName + sep);
                    if (found >= 0 && (index < 0 || found < index))
                        index = found;
                }

                // A match at position 0 means nothing comes before the root, so an empty string is
                // returned. With an XML declaration and a newline before <root>, the declaration
                // and the newline are returned.
                if (index > 0)
                {
                    return content.Substring(0, index);
                }
            }
            return string.Empty;
        }

        public string SaveFile(string filepath, string content, string bakpath = "")
        {
            List<string> msgs = new List<string>();
            // The backup is taken before the write, so the old content survives a failed write. If
            // the copy fails, its message is recorded but the write still goes ahead.
            if (!string.IsNullOrEmpty(bakpath))
            {
                try
                {
                    if (File.Exists(filepath))
                    {
                        File.Copy(filepath, bakpath, true);
                    }
                }
                catch (Exception ex)
                {
                    msgs.Add(ex.Message);
                }
            }

            try
            {
                File.WriteAllText(filepath, content);
            }
            catch (Exception ex)
            {
                msgs.Add(ex.Message);
            }

            if (msgs.Count > 0)
            {
                // Messages from the copy and the write are joined by a newline, so a caller can
                // tell success only by an empty result.
                return string.Join("\n", msgs);
            }
            return string.Empty;
        }

        public string DeleteFile(string filepath)
        {
            try
            {
                File.Delete(filepath);
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public string MoveFile(string fromPath, string toPath)
        {
            try
            {
                File.Move(fromPath, toPath);
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public string GetFileDropList()
        {
            var lst = WPF.Clipboard.GetFileDropList();
            // Only entries that exist as files are kept. GetDirDropList keeps the directories from
            // the same list, so a mixed drop is split between the two calls.
            return JsonConvert.SerializeObject(lst.Cast<string>().Where(x => File.Exists(x)).ToArray());
        }

        public string GetDirDropList()
        {
            var lst = WPF.Clipboard.GetFileDropList();
            return JsonConvert.SerializeObject(lst.Cast<string>().Where(x => Directory.Exists(x)).ToArray());
        }

        public string SetTextToClipboard(string txt)
        {
            WF.Clipboard.Clear();
            // The text is stored in both the Text and the UnicodeText formats, and the result is
            // always empty.
            WF.Clipboard.SetData(WF.DataFormats.Text, txt);
            WF.Clipboard.SetData(WF.DataFormats.UnicodeText, txt);
            return string.Empty;
        }

        public string SetFilesToClipboard(string filepaths)
        {
            List<string> files = new List<string>();
            // The input is split at each comma and each path is trimmed. Paths that are not
            // existing files are dropped, and if none remain, the clipboard is left as it was.
            foreach (string x in filepaths.Split(','))
            {
                if (File.Exists(x.Trim()))
                    files.Add(x.Trim());
            }
            if (files.Count > 0)
            {
                WF.Clipboard.Clear();
                WF.Clipboard.SetData(WF.DataFormats.FileDrop, files.ToArray());
            }
            return string.Empty;
        }

        public string HashMD5(string filepath)
        {
            if (!File.Exists(filepath))
                return null;

            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(filepath))
            {
                // The 16-byte hash becomes 32 lowercase hex digits once the dashes are removed. A
                // missing file gives null rather than an empty string.
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
            }
        }

        public string AllFiles(string dirpath, string pattern)
        {
            string[] files;
            // Subfolders are searched too, and a null or empty pattern falls back to "*.*". A
            // missing directory throws, because nothing here catches the exception.
            if (string.IsNullOrEmpty(pattern))
            {
                files = Directory.EnumerateFiles(dirpath, "*.*", SearchOption.AllDirectories).ToArray();
            }
            else
            {
                files = Directory.EnumerateFiles(dirpath, pattern, SearchOption.AllDirectories).ToArray();
            }
            return JsonConvert.SerializeObject(files);
        }

        public string ExcelFromCilpboard(object cfg)
        {
            // Casting cfg to dynamic makes the ExcelHandler constructor be chosen at run time from
            // the actual type of the COM argument.
            ExcelHandler handler = new ExcelHandler((dynamic)cfg);
            return handler.FromClipboard();
        }

        public bool IsCtrlKeyDown()
        {
            return System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl)
                || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl);
        }

        public bool IsShiftKeyDown()
        {
            return System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift)
                || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift);
        }

        public bool IsAltKeyDown()
        {
            return System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftAlt)
                || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightAlt);
        }

        public string CatalogToJson(string catalogPath)
        {
            var catDir = Path.GetDirectoryName(catalogPath);
            XmlCatalog catalog = new XmlCatalog();
            XDocument xdoc = XDocument.Load(catalogPath);
            // Every element at any depth whose local name is "public" is taken, whatever its
            // namespace. Each one is passed the catalog's directory as well.
            catalog.PublicItems = xdoc.Descendants()
                .Where(elem => elem.Name.LocalName == "public")
                .Select(elem => new XmlCatalog.PublicItem(elem, catDir)).ToList();
            return JsonConvert.SerializeObject(catalog);
        }
    }
}
