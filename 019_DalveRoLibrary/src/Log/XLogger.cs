/*
 * Adapts any ILoggerFacade back to IXLogger, sending each level as the matching Prism category
 * with no priority.
 */
using System;
using Microsoft.Practices.Prism.Logging;

namespace DalveRo.Library.Log
{
  public class XLogger : IXLogger
  {
    private readonly ILoggerFacade fFacade;

    public XLogger(ILoggerFacade facade)
    {
      fFacade = facade;
    }

    public string FilePath
    {
      get { return _Facade.FilePath; }
      // Null is passed on as an empty string.
      set { _Facade.FilePath = value ?? string.Empty; }
    }

    public bool DebugEnabled
    {
      set { _Facade.DebugEnabled = value; }
    }

    public void Debug(string message)
    {
      fFacade.Log(message, Category.Debug, Priority.None);
    }

    public void Warn(string message)
    {
      fFacade.Log(message, Category.Warn, Priority.None);
    }

    public void Error(string message)
    {
      fFacade.Log(message, Category.Exception, Priority.None);
    }

    public void Info(string message)
    {
      fFacade.Log(message, Category.Info, Priority.None);
    }

    public void Error(Exception ex)
    {
      // The message and the stack trace go out as two separate exception entries.
      fFacade.Log(ex.Message, Category.Exception, Priority.None);
      fFacade.Log(ex.StackTrace, Category.Exception, Priority.None);
    }

    #region Implementation

    /// <summary>
    /// FilePath and DebugEnabled are not members of ILoggerFacade, so they are bound at runtime
    /// through dynamic. A facade that lacks them throws RuntimeBinderException when they are
    /// accessed.
    /// </summary>
    private dynamic _Facade
    {
      get { return fFacade; }
    }

    #endregion
  }
}
