/*
 * Implements IXLogger over log4net, sending each message to a trace appender and a size-rolled log
 * file. The constructor configures nothing: FilePath must be set and then IsPerSession assigned,
 * because that setter builds the appenders and obtains fLogger, and logging calls before then have
 * no logger to write to. Messages pass only while IsEnabled is true.
 */
using System;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using DalveRo.Kit.Extensions;
using DalveRo.Log;


namespace DalveRo.DS.Common
{
    internal sealed class Log4NetLogger : IXLogger
    {
        /// <summary>
        /// Date, thread, level padded to five characters, a tab, then the message and a newline.
        /// </summary>
        private const string LogPattern = "%d [%t] %-5p\t%m%n";
        private RollingFileAppender fRoller;
        private ILog fLogger;


        public Log4NetLogger()
        {
            IsEnabled = true;
        }


        public string FilePath { get; set; }
        /// <summary>
        /// Write-only from outside; the constructor turns it on.
        /// </summary>
        public bool IsEnabled { private get; set; }
        public bool IsPerSession
        {
            set
            {
                // True first calls ClearContent on FilePath, before the appenders open it again.
                if (value)
                {
                    FilePath.ClearContent();
                }
                // Every assignment, true or false, rebuilds the appenders.
                _Initialize();
            }
        }
        public void Debug(string message)
        {
            if (IsEnabled)
            {
                fLogger.Debug(message);
            }
        }
        public void Warn(string message)
        {
            if (IsEnabled)
            {
                fLogger.Warn(message);
            }
        }
        public void Error(string message)
        {
            if (IsEnabled)
            {
                fLogger.Error(message);
            }
        }
        public void Info(string message)
        {
            if (IsEnabled)
            {
                fLogger.Info(message);
            }
        }
        public void Error(Exception ex)
        {
            if (IsEnabled)
            {
                // A null exception logs an empty message instead of throwing.
                fLogger.Error(ex == null ? string.Empty : ex.ToString());
            }
        }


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
            var pattern = new PatternLayout();
            pattern.ConversionPattern = LogPattern;
            pattern.ActivateOptions();
            return pattern;
        }
        private static IAppender _CreateTraceAppender(ILayout layout)
        {
            var tracer = new TraceAppender();
            tracer.Layout = layout;
            tracer.ActivateOptions();
            return tracer;
        }
        private IAppender _CreateFileAppender(ILayout layout)
        {
            fRoller = new RollingFileAppender();
            fRoller.Layout = layout;
            fRoller.AppendToFile = true;
            // Rolls by size, keeping at most four old files beside the fixed file name.
            fRoller.RollingStyle = RollingFileAppender.RollingMode.Size;
            fRoller.MaxSizeRollBackups = 4;
            fRoller.StaticLogFileName = true;
            fRoller.File = FilePath;
            // MinimalLock holds the file only while writing, so other processes can open it
            // between writes.
            fRoller.LockingModel = new FileAppender.MinimalLock();
            fRoller.ActivateOptions();
            return fRoller;
        }
        private static void _ConfigureHierarchy(IAppender tracer, IAppender fileAppender)
        {
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            // Clearing the root first keeps repeated initialization from stacking duplicate
            // appenders.
            hierarchy.Root.RemoveAllAppenders();
            hierarchy.Root.AddAppender(tracer);
            hierarchy.Root.AddAppender(fileAppender);
            // Level.All lets every message through, leaving IsEnabled as the only gate.
            hierarchy.Root.Level = Level.All;
            hierarchy.Configured = true;
        }
    }
}
