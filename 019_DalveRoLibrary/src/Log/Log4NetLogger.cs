/*
 * Puts log4net behind IXLogger by configuring the process-wide root repository in code. Each
 * initialization builds one layout, a trace appender and a rolling file appender, then replaces
 * all root appenders with those two. The constructor and every change of FilePath rerun that
 * setup, so the latest instance or path wins for every logger writing through the root. Debug
 * messages are filtered here by DebugEnabled, because the root level lets everything through.
 */
using System;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace DalveRo.Library.Log
{
  public sealed class Log4NetLogger : IXLogger
  {
    #region Constants

    /// <summary>
    /// Date, thread, level padded to five characters, a tab, the message and a newline.
    /// </summary>
    private const string LogPattern = "%d [%t] %-5p\t%m%n";

    #endregion

    #region Fields

    private string fFilePath;
    private RollingFileAppender fRoller;
    private ILog fLogger;

    #endregion

    #region Constructor

    public Log4NetLogger(string logFilePath, bool debugEnabled)
    {
      // The field is set directly so that setup runs once here rather than through the FilePath
      // setter.
      fFilePath = logFilePath;
      DebugEnabled = debugEnabled;

      _Initialize();
    }

    #endregion

    #region Implementation of IXLogger

    public string FilePath
    {
      get { return fFilePath; }
      set
      {
        if (fFilePath != value)
        {
          fFilePath = value;
          // Only a different path rebuilds the appenders; assigning the same value does nothing.
          _Initialize();
        }
      }
    }

    public bool DebugEnabled { get; set; }

    public void Debug(string message)
    {
      if (DebugEnabled)
        fLogger.Debug(message);
    }

    public void Warn(string message)
    {
      fLogger.Warn(message);
    }

    public void Error(string message)
    {
      fLogger.Error(message);
    }

    public void Info(string message)
    {
      fLogger.Info(message);
    }

    public void Error(Exception ex)
    {
      // Only the message is written; the stack trace is not.
      fLogger.Error(ex.Message);
    }

    #endregion

    #region Implementation

    private void _Initialize()
    {
      _InitLog4NetLogger();
      fLogger = LogManager.GetLogger(typeof(Log4NetLogger));
    }

    private void _InitLog4NetLogger()
    {
      var layout = _CreateLayout();
      var tracer = _CreateTraceAppender(layout);
      var fileAppender = _CreateFileAppender(layout);
      _ConfigureHierarchy(tracer, fileAppender);
    }

    private static ILayout _CreateLayout()
    {
      var layout = new PatternLayout { ConversionPattern = LogPattern };
      layout.ActivateOptions();

      return layout;
    }

    private static IAppender _CreateTraceAppender(ILayout layout)
    {
      var tracer = new TraceAppender { Layout = layout };
      tracer.ActivateOptions();

      return tracer;
    }

    private IAppender _CreateFileAppender(ILayout layout)
    {
      // Appends to the existing file and rolls by size, keeping up to four backups.
      // StaticLogFileName keeps writing to the same file name while older content moves to
      // numbered files.
      fRoller = new RollingFileAppender
      {
        Layout = layout,
        AppendToFile = true,
        RollingStyle = RollingFileAppender.RollingMode.Size,
        MaxSizeRollBackups = 4,
        StaticLogFileName = true,
        File = FilePath
      };
      fRoller.ActivateOptions();

      return fRoller;
    }

    private static void _ConfigureHierarchy(IAppender tracer, IAppender fileAppender)
    {
      var h = (Hierarchy)LogManager.GetRepository();
      // Clearing first stops appenders from an earlier setup writing alongside the new ones.
      h.Root.RemoveAllAppenders();
      h.Root.AddAppender(tracer);
      h.Root.AddAppender(fileAppender);
      h.Root.Level = Level.All;
      h.Configured = true;
    }

    #endregion
  }
}
