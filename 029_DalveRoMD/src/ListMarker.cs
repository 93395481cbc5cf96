using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DalveRo.Kit.Extensions;

namespace DalveRo.MD
{
  /// <summary>
  /// Utility class to help with list markers and markdown. Following
  /// markdown conventions, list markers must be separated from content by one
  /// or more spaces or a tab.
  /// 
  /// See http://www.fileformat.info/info/unicode/category/Zs/list.htm for 
  /// the supported fonts for Whitespace or Spacing separators.
  /// </summary>
  public static class ListMarker
  {
    #region fields and constructors
    /// <summary>
    /// Line separator used by the multi-item list builders; it follows the platform, so on Windows
    /// items are joined with CR LF.
    /// </summary>
    private static readonly string CR;

    static ListMarker() {
      CR = Environment.NewLine;

      // Define patterns that will be used to detect list assets
      // NOTE: The trailing capture group of DOES NOT capture tabs in lists
      // I attempted to store in the expression tabs, but the result is
      // that lists fail to detect tabs. Hence '\t' is associated with the
      // editor MarkdownDelimiter.ListIndent value for computation.
      BulletMarker = @"(?<bullet>[-\*\+])(?<trailing>[ ]{1,4}|\t)";
      // Accepts 1 to 9 digits followed by '.' or ')', so "12) " and "3. " match, while a 10-digit
      // number does not.
      NumberMarker = @"(?<number>\d{1,9})(?<delimiter>[\.\)])(?<trailing>[ ]{1,4}|\t)";
      // Task markers are bullet + whitespace + a bracketed tick + whitespace. For example, "- [x]
      // " and "* [ ] " both match.
      TaskMarker   = @"(?<bullet>[-\*\+])(?<ws>[\t ]+)(?<tick>\[[\s|x|X]\])(?<trailing>[\t ]+)";

      // Establish patterns for detection of list items
      var pattern = @"^(?<leading>\s*)";
      // Every item test is anchored at line start and permits any leading whitespace, so nested
      // items are detected too.
      BulletItemTest = new Regex(pattern + BulletMarker, RegexOptions.Compiled);
      NumberItemTest = new Regex(pattern + NumberMarker, RegexOptions.Compiled);
      TaskItemTest   = new Regex(pattern + TaskMarker,   RegexOptions.Compiled);
    }
    #endregion

    #region public static functions
    // Setup our Regular Expressions for List Management
    public static void Setup(string fp) {
      // Keys that are not recognised in the settings file are read but ignored by the switch
      // below.
      var props = new Dictionary<string, string>();
      props.AddPropertiesFromFile(fp);

      foreach (var kv in props) {
        var x = kv.Value;
        // Empty values are skipped, so a blank entry keeps the built-in pattern rather than
        // clearing it.
        if (!x.HasValue()) continue;

        // Each value is compiled before it is assigned, so a malformed pattern throws here and
        // only that entry is dropped.
        try {
          // Test our Regex value
          var reg = new Regex(x);

          // Set our values
          switch (kv.Key) {
            // Overridden item tests are built without RegexOptions.Compiled, and unlike the
            // defaults they are not anchored for you; the pattern must carry its own '^'.
            case "BulletItemTest":
              BulletItemTest = reg;
              break;
            case "NumberItemTest":
              NumberItemTest = reg;
              break;
            case "TaskItemTest":
              TaskItemTest   = reg;
              break;
            // Replacing a marker string does not rebuild the matching item test; the two change
            // independently.
            case "BulletMarker":
              BulletMarker   = x;
              break;
            case "NumberMarker":
              NumberMarker   = x;
              break;
            case "TaskMarker":
              TaskMarker     = x;
              break;
          }
        } catch (Exception e) {
          // Failures are logged and the loop continues, so one bad entry does not block the other
          // overrides.
          Notify.Log(e);
        }
      }
    }

    /// <summary>
    /// Regular expression for the general form of a bulleted list.
    /// </summary>
    static Regex BulletItemTest { get; set; }

    /// <summary>
    /// Regular expression for the general form of a numbered list.
    /// </summary>
    static Regex NumberItemTest { get; set; }

    /// <summary>
    /// Regular expression for the general form of a task list.
    /// </summary>
    static Regex TaskItemTest { get; set; }

    /// <summary>
    /// String literal regular expression for a bulleted list marker.
    /// </summary>
    public static string BulletMarker { get; private set; }

    /// <summary>
    /// String literal regular expression for a numbered list marker.
    /// </summary>
    public static string NumberMarker { get; private set; }

    /// <summary>
    /// String literal regular expression for a task (checkbox) list marker.
    /// </summary>
    public static string TaskMarker { get; private set; }

    /// <summary>
    /// String value of the bulleted marker suitable for display.
    /// </summary>
    public static string BulletDisplay {
      get { return MarkdownDelimiter.BulletMarker + " "; }
    }

    /// <summary>
    /// String value of the numbered marker suitable for display.
    /// </summary>
    public static string NumberDisplay {
      get { return MarkdownDelimiter.NumberMarker + " "; }
    }

    /// <summary>
    /// String value of the task (checkbox) marker suitable for display.
    /// </summary>
    public static string TaskDisplay {
      get { return MarkdownDelimiter.TaskMarker + " "; }
    }

    /// <summary>
    /// Given a line of markdown, determine if it momentarily represents
    /// a bulleted, numbered, task or no-list line.
    /// </summary>
    /// <param name="txt">The markdown to evaluate.</param>
    public static ListType GetListType(string txt) {
      // Task is tested before Bulleted because every task line also begins with a bullet marker,
      // so the reverse order would report "- [ ] x" as Bulleted.
      if (txt == null) return ListType.None;
      if (TaskItemTest.IsMatch(txt))   return ListType.Task;
      if (BulletItemTest.IsMatch(txt)) return ListType.Bulleted;
      if (NumberItemTest.IsMatch(txt)) return ListType.Numbered;
      return ListType.None;
    }

    /// <summary>
    /// Given the desired list type, get the general regex for a list item start.
    /// </summary>
    /// <param name="type">The type of list in question.</param>
    public static Regex GetMarkerTest(ListType type) {
      switch (type) {
      case ListType.Bulleted: return BulletItemTest;
      case ListType.Numbered: return NumberItemTest;
      case ListType.Task:     return TaskItemTest;
      }
      // Returns null for ListType.None or any unhandled value; callers must check for it.
      return null;
    }

    /// <summary>
    /// Given the desired list type, get the general string representation of the pattern.
    /// </summary>
    /// <param name="type">The type of list in question.</param>
    public static string GetMarkerPattern(ListType type) {
      switch (type) {
      case ListType.Bulleted: return BulletMarker;
      case ListType.Numbered: return NumberMarker;
      case ListType.Task:     return TaskMarker;
      }
      // Unlike GetMarkerTest, this returns an empty string rather than null for an unknown type.
      return string.Empty;
    }

    /// <summary>
    /// Given the desired list type, get the general regex for a list item start.
    /// </summary>
    /// <param name="type">The type of list in question.</param>
    public static Regex GetListItemTest(ListType type) {
      switch (type) {
      case ListType.Bulleted: return BulletItemTest;
      case ListType.Numbered: return NumberItemTest;
      case ListType.Task:     return TaskItemTest;
      }
      return null;
    }

    /// <summary>
    /// Given the desired list type, get the string starting string for a list item.
    /// </summary>
    /// <param name="type">The type of list in question.</param>
    public static string GetDisplay(ListType type) {
      switch (type) {
      case ListType.Bulleted: return BulletDisplay;
      case ListType.Numbered: return NumberDisplay;
      case ListType.Task:     return TaskDisplay;
      }
      return string.Empty;
    }

    /// <summary>
    /// Given text that may represent a list item, for a particular list type,
    /// attempt the match on the list item marker (e.g. '* ', '1) ', '- [ ] ').
    /// </summary>
    /// <param name="text">The text to evaluate.</param>
    /// <param name="listType">The type of list in question.</param>
    public static string GetMarkerText(string text, ListType listType) {
      var reg = GetMarkerTest(listType);
      if (reg == null) return string.Empty;

      // The match is not null-guarded, so a null text passed with a real list type will throw
      // inside Regex.Match.
      var match = reg.Match(text);
      if (!match.Success) return string.Empty;

      // Groups[0] starts at index 0 for the anchored default tests, so this prefix length covers
      // the leading whitespace plus the marker. For example, "  * item" gives "  * ".
      int n = match.Groups[0].Length;
      return text.Substring(0, n);
    }

    /// <summary>
    /// Return a single bulleted item (e.g. '* ') given the nth level of indentation.
    /// </summary>
    /// <param name="leading">The leading whitespace.</param>
    public static string BulletItem(string leading="") {
      return leading + MarkdownDelimiter.BulletMarker + " ";
    }

    /// <summary>
    /// Return a single bulleted item (e.g. '* ') given the nth level of indentation.
    /// </summary>
    /// <param name="n">The level of indentation. Defaults to 0.</param>
    public static string BulletItem(int n=0) {
      return BulletItem(Leading(n));
    }

    /// <summary>
    /// Return a string representing a bulleted list of a given number of items.
    /// </summary>
    /// <param name="n">The nth level of indentation. Defaults to 0.</param>
    /// <param name="times">The number of resulting items.</param>
    public static string BulletedList(int n=0, int times=3) {
      var s = BulletItem(n);
      // A times value of 0 produces an empty string, while a negative value makes
      // Enumerable.Repeat throw.
      return string.Join(CR, Enumerable.Repeat(s, times).ToArray());
    }

    /// <summary>
    /// Return a single numbered item (e.g. '# ') given the nth level of indentation.
    /// </summary>
    /// <param name="leading">The leading indentation.</param>
    public static string NumberItem(string leading="") {
      return leading + MarkdownDelimiter.NumberMarker + " ";
    }

    /// <summary>
    /// Return a single numbered item (e.g. '# ') given the nth level of indentation.
    /// </summary>
    /// <param name="n">The level of indentation. Defaults to 0.</param>
    public static string NumberItem(int n=0) {
      return NumberItem(Leading(n));
    }

    /// <summary>
    /// Return a string representing a numbered list of a given number of items.
    /// </summary>
    /// <param name="n">The nth level of indentation. Defaults to 0.</param>
    /// <param name="times">The number of resulting items.</param>
    public static string NumberedList(int n=0, int times=3) {
      var s = NumberItem(n);
      return string.Join(CR, Enumerable.Repeat(s, times).ToArray());
    }

    /// <summary>
    /// Return a single task item (e.g. '= ') given the nth level of indentation.
    /// </summary>
    /// <param name="leading">The leading indentation.</param>
    public static string TaskItem(string leading="") {
      return leading + MarkdownDelimiter.TaskMarker + " ";
    }

    /// <summary>
    /// Return a single task item (e.g. '= ') given the nth level of indentation.
    /// </summary>
    /// <param name="n">The level of indentation. Defaults to 0.</param>
    public static string TaskItem(int n=0) {
      return TaskItem(Leading(n));
    }

    /// <summary>
    /// Return a string representing a task list of a given number of items.
    /// </summary>
    /// <param name="n">The nth level of indentation. Defaults to 0.</param>
    /// <param name="times">The number of resulting items.</param>
    public static string TaskList(int n=0, int times=3) {
      var s = TaskItem(n);
      return string.Join(CR, Enumerable.Repeat(s, times).ToArray());
    }

    /// <summary>
    /// Get the list type as a markdown string.
    /// </summary>
    /// <param name="type">The ListType of GenericList.</param>
    /// <param name="n">Desired number of indentations to begin.</param>
    /// <param name="times">How many list items? Default of 3 items.</param>
    public static string GetListMarkdown(ListType type, int n=0, int times=3) {
      switch (type) {
      case ListType.Bulleted: return BulletedList(n, times);
      case ListType.Numbered: return NumberedList(n, times);
      case ListType.Task:     return TaskList(n, times);
      }
      return string.Empty;
    }

    /// <summary>
    /// Calculate the caret index given the text and the type of list.
    /// </summary>
    /// <param name="text">The complete markdown text.</param>
    /// <param name="type">The ListType of GenericList.</param>
    public static int CaretIndex(string text, ListType type) {
      // A null regex (unknown type) gives a caret index of 0. A failed match also gives 0, since
      // its Length is 0.
      var match = GetListItemTest(type)?.Match(text);
      return match == null ? 0 : match.Length;
    }
    #endregion

    static string Leading(int n) {
      if (n <= 0) return "";
      // The indent count n is measured in spaces; in tab mode it is converted to tabs.
      if (MarkdownDelimiter.ListIndent == "\t") {
        // Calculates the number of tabs as a ceiling of 4 spaces; in other
        // words, four spaces are the equivalent of one tab (ignore the rest).
        int i = (int)Math.Ceiling((n / (double)4));
        return new string('\t', i);
      }

      // If we are not using tabs, then we are using spaces.
      return new string(' ', n);
    }
  } // class
} // namespace
