/*
 * Adapts Prism's ILoggerFacade onto a Log4NetLogger that it creates, mapping each Prism category
 * to the matching log level and ignoring priority.
 */
using System;
using Microsoft.Practices.Prism.Logging;

namespace DalveRo.Library.Log
{
  public sealed class PrismLogger : ILoggerFacade
  {
    #region Fields

    private readonly IXLogger fLogger;
    private string fFilePath;

    #endregion

    #region Constructor

    public PrismLogger(string logFilePath, bool debugEnabled)
    {
      fLogger = new Log4NetLogger(logFilePath, debugEnabled);
      // fFilePath is still null here, so the setter forwards the path. Log4NetLogger already holds
      // the same path and does not reconfigure.
      FilePath = logFilePath;
    }

    #endregion

    #region Properties

    public string FilePath
    {
      get { return fFilePath; }
      set
      {
        if (fFilePath != value)
        {
          fFilePath = value;
          fLogger.FilePath = value;
        }
      }
    }

    public bool DebugEnabled
    {
      set { fLogger.DebugEnabled = value; }
    }

    #endregion

    #region Implements ILoggerFacade

    public void Log(string message)
    {
      // Messages logged without a category are written at info level.
      Log(message, Category.Info, Priority.None);
    }

    public void Log(string message, Category category, Priority priority)
    {
      switch (category)
      {
      case Category.Debug:
        fLogger.Debug(message);
        return;
      case Category.Warn:
        fLogger.Warn(message);
        return;
      // Prism's Exception category is written at error level.
      case Category.Exception:
        fLogger.Error(message);
        return;
      case Category.Info:
        fLogger.Info(message);
        return;
      }
    }

    #endregion
  }
}
