/*
 * Brackets a batch of operations with a pair of messages. Creating the scope publishes a start
 * message, and disposing it publishes a stop message whose source is that start. Used in a using
 * block, the stop is published even when the body throws.
 */
namespace DalveRo.SPO.Domain.Connector
{
    using System;
    using System.Collections.Generic;
    using DalveRo.Kit.Events;

    public sealed class OperationGroupScope : IDisposable
    {
        private IPublisher fPublisher;
        private StartOperationGroup fStart;

        public OperationGroupScope(IPublisher publisher, Message src)
            : this(publisher, null, src)
        {
        }

        public OperationGroupScope(IPublisher publisher, IDictionary<String, String> idPathMap, Message src)
        {
            fPublisher = publisher;
            fStart = new StartOperationGroup(src)
            {
                IdPathMap = idPathMap
            };
            // Published in the constructor, so the start goes out as soon as the scope exists.
            fPublisher.Publish(fStart);
        }

        public void Dispose()
        {
            // Call Dispose only once, because the publisher and start fields are cleared right
            // after this.
            fPublisher.Publish(new StopOperationGroup(fStart));

            fPublisher = null;
            fStart = null;
        }
    }

    public sealed class StartOperationGroup : Message
    {
        public StartOperationGroup(Message src) : base(src)
        {
        }

        /// <summary>
        /// Optional id-to-path map; it is null when the two-argument scope constructor is used.
        /// </summary>
        public IDictionary<String, String> IdPathMap { get; set; }
    }

    public sealed class StopOperationGroup : Message
    {
        public StopOperationGroup(Message src) : base(src)
        {
        }
    }
}
