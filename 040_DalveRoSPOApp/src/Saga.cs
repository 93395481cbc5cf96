/*
 * Base class for sagas that turn a command into messages on a shared pub/sub channel and read each
 * answer back from the message object after publishing it. The constructor keeps the services
 * bundle, which supplies the channel, logger and localization, and fixes the Id that _FromSelf
 * compares with a message's OriginalSource. StartWith forwards a command to the overload a
 * subclass declares for its runtime type. _RequestSession queries for a session and passes it to
 * _Connect, and null means no connected session resulted. Disposing purges the channel once.
 */
using System;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.App {
    internal abstract class Saga : IDisposable {
        // ********************************************************************
        // Data (private)
        // ********************************************************************
        private IServices fServices;

        // ********************************************************************
        // Constructor
        // ********************************************************************
        protected Saga(IServices services) {
            fServices = services;
            // Id stands for this saga's type, and _FromSelf treats a message as this saga's own
            // when its OriginalSource equals it.
            Id = GetType().Id();
        }

        // ********************************************************************
        // Disposable
        // ********************************************************************
        private bool disposedValue;
        protected virtual void _Dispose(bool disposing) {
            // The flag turns repeated Dispose calls into no-ops, so the channel is purged at most
            // once.
            if (!disposedValue) {
                if (disposing) {
                    fServices?.PubSub?.Purge();
                    this.Nullify();
                }
                disposedValue = true;
            }
        }
        public void Dispose() {
            _Dispose(true);
            GC.SuppressFinalize(this);
        }

        // ********************************************************************
        // Command handler
        // ********************************************************************
        public void StartWith(dynamic cmd) {
            ((dynamic)this).StartWith(cmd);
        }

        // ********************************************************************
        // Utility (private/protected)
        // ********************************************************************
        private protected IPubSub PubSub => fServices.PubSub;
        private protected IXLogger2 Logger => fServices.Logger;
        private protected INls L10N => fServices.L10N;
        private protected string Id { get; }
        private protected Message Command { get; set; }
        /// <summary>
        /// On success the view is closed; on failure it stays open and shows the localized
        /// HasErrors text, or an empty string when reading that member from the dynamic nls object
        /// throws.
        /// </summary>
        private protected void _Handle(OperationDone e, ISagaView view, dynamic nls, Action close = null) {
            if (e.HasErrors) {
                var error = string.Empty;
                try {
                    error = nls.HasErrors;
                } catch {
                }
                view.UpdateState(error, close);
                return;
            }
            view.Close();
        }
        private protected ISession _RequestSession(ISession session, Message src) {
            // A session that is already connected is returned as is, and nothing is published.
            if (session.IsConnected) return session;

            var query = new QuerySession(src, session);
            PubSub.Publish(query);
            // The answer is read from the query object after publishing; null means no session was
            // supplied.
            var active = query.Session;
            if (active == null) {
                Logger.Info("SessionNotFound");
                return null;
            }
            active = _Connect(active, src);
            // A session that is still not connected after the connect request comes back as null,
            // so callers need only a null check.
            return active?.IsConnected != true ? null : active;
        }
        private protected ISession _Connect(ISession session, Message src) {
            if (session == null) return session;
            var connect = new RequestConnect(src, session);
            // The connect request is published only for a disconnected session; either way the
            // result is the request's Session.
            if (!session.IsConnected) {
                PubSub.Publish(connect);
            }
            return connect.Session;
        }
        private protected ISession _FindSession(string chronicleId, Message src) {
            var query = new FindSession(src, chronicleId);
            PubSub.Publish(query);
            return query.Session;
        }
        private protected bool _FromSelf(Message m) => Id == m.OriginalSource;
        private protected bool _FromCommand(Message m) => Command?.OriginalSource == m.OriginalSource;
    }
}
