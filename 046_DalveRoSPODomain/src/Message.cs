/*
 * Base type for messages passed between parts of the application: each message gets a type-derived
 * Id, records which message or string produced it, and can log itself as JSON. Messages built from
 * another message point Source at that message's Id and copy its OriginalSource, so the first
 * string source carries down a chain. Subclasses add their own data and may extend the cached log
 * object.
 */
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using DalveRo.Log;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Cms;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain
{
    public abstract class Message : ILoggable
    {
        protected Message() =>
            Id = GetType().Id();

        protected Message(string source) : this() {
            Source = source;
            OriginalSource = source;
        }

        /// <summary>
        /// A null source gives empty strings. Example: A built with "ui" has Source "ui"; B built
        /// from A has Source A.Id and OriginalSource "ui".
        /// </summary>
        protected Message(Message source) : this() {
            Source = source?.Id ?? string.Empty;
            OriginalSource = source?.OriginalSource ?? string.Empty;
        }


        /// <summary>
        /// Shared switch for every message; while false, Log writes nothing.
        /// </summary>
        public static bool Loggable { get; set; }

        [SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
        public void Log(IXLogger2 logger) {
            if (!Loggable)
                return;

            logger?.Info(Json.ToString(LogData));
        }

        protected dynamic LogData {
            get {
                if (fLogData == null) {
                    fLogData = new ExpandoObject();
                    fLogData.msg = Id;
                    fLogData.src = Source ?? string.Empty;
                    fLogData.o_src = OriginalSource;
                }

                return fLogData;
            }
        }

        public string Id { get; }
        public string Source { get; }
        public string OriginalSource { get; }


        private dynamic fLogData;
    }

    public abstract class UpdatedMessage : Message
    {
        protected UpdatedMessage(Message src, CmsSyncResult result, bool fromCache = false) : base(src) {
            SyncResult = result;
            FromCache = fromCache;
        }


        public CmsSyncResult SyncResult { get; }

        public bool FromCache { get; }
    }
    
    
    public abstract class ErrorMessage : Message
    {
        protected ErrorMessage(Message src, string msg) : base(src) {
            Message = msg ?? string.Empty;
            LogData.error = Message; // save to log data..
        }

        public string Message { get; private set; }
    }
}
