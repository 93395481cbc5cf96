/*
 * Base for responses posted back to a requester: it holds an ActionResult and an Exception, and
 * HasError is true exactly when Exception is non-null. The constructor is protected, so instances
 * come only from derived classes, and Initialize calls their _InitializeCore override. Derived
 * classes register notifiers with _AddNotifier, and _NotifyActionExecuted runs them in
 * registration order with the given publisher.
 */
namespace DalveRo.SP.Common.Message
{
    using System;
    using System.Collections.Generic;
    using Library;
    using Library.Feature;
    using Library.Work;


    // ActionResponse
    // - the container message to post back to the requestor
    //
    public class ActionResponse : IActionResponse, IInitializable, IErrorAware
    {
        // ActionResponse
        // - .ctor
        //
        protected ActionResponse() {}


        // IInitializable
        // - IInitializable.Initialize
        public void Initialize()
        {
            _InitializeCore();
        }


        // ActionResponse
        // - ActionResponse.Exception
        // - ActionResponse.HasError
        // - ActionResponse.ActionResult
        //
        // - IErrorAware.Exception
        //
        public virtual Exception Exception { get; set; }

        // - IErrorAware.HasError
        //
        public bool HasError { get { return (Exception != null); } }

        public ActionResult ActionResult { get; set; }

        // ActionResponse
        // - implementation helpers
        //
        protected virtual void _InitializeCore() {}


        protected void _AddNotifier(Func<IPublisher, bool> notifier)
        {
            fActionNotifiers.Add(notifier);   
        }

        protected void _NotifyActionExecuted(IPublisher publisher)
        {
            foreach (var notifier in fActionNotifiers)
            {
                // Stops at the first notifier that returns true: with A, B and C registered and B
                // returning true, C is never called; an empty list does nothing.
                if (notifier(publisher)) break;
            }
        }
    
        // ActionResult
        // - Action completion notifier
        //
        private readonly List<Func<IPublisher, bool>> fActionNotifiers = new List<Func<IPublisher, bool>>();
   }
}
