using System;
using System.Threading;
using System.Threading.Tasks;

namespace DalveRo.Kit.Async
{

    /// <summary>
    /// <see cref="http://codereview.stackexchange.com/questions/17749/fluent-net-4-task-callback"/>
    /// </summary>
    public static class ParallelHelper
    {
        /// <summary>
        /// LongRunning hints the scheduler to use a dedicated thread rather than the pool.
        /// </summary>
        public static Task StartLongTask( this Action action ) =>
            Task.Factory.StartNew( action, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default );

        public static void StartChildTask( this Action action ) =>
            Task.Factory.StartNew( action, TaskCreationOptions.AttachedToParent );

        /// <summary>
        /// Continuations run on the caller's synchronization context, so call these from the UI
        /// thread; FromCurrentSynchronizationContext throws if there is none.
        /// </summary>
        public static Task OnComplete( this Task task, Action<Task> oncomplete )
        {
            // Runs only on success; a fault or cancel skips oncomplete.
            task.ContinueWith(
                t => oncomplete( t ),
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.FromCurrentSynchronizationContext() );
            // Returns the original task, not the continuation, so calls can chain.
            return task;
        }

        public static Task OnError( this Task task, Action<Task> onerror )
        {
            // Runs only when faulted, never on success or cancel.
            task.ContinueWith(
                t => onerror( t ),
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnFaulted,
                TaskScheduler.FromCurrentSynchronizationContext() );
            return task;
        }

        public static Task<TResult> StartLongTask<TResult>( this Func<TResult> action ) =>
            Task<TResult>.Factory.StartNew( action, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default );

        /// <summary>
        /// Call a task and marshal its results to the main application thread. Use this for background tasks and
        /// parallelized jobs
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="task"></param>
        /// <param name="callback"></param>
        public static void ContinueOnMainThread<TResult>( this Task<TResult> task, Action<TResult> callback )
            where TResult : class, IErrorAware
        {
            // A null callback throws ArgumentNullException, named after the task parameter.
            if( callback == null ) throw new ArgumentNullException( nameof( task ) );

            task.ContinueWith(
                t =>
                {
                    try
                    {
                        // Catch any exceptions thrown in the antecedent that t.IsCanceled would not have
                        t.ObserveException();
                        // Reading Result on a faulted or canceled task throws AggregateException.
                        callback( t.Result );
                    }
                    // When calling System.Threading.Tasks.Task.Wait(), System.Threading.Tasks.Task.Result, System.Threading.Tasks.Task.WaitAll, or System.Threading.Tasks.Task.WaitAny, these continuations
                    catch( AggregateException e )
                    {
                        // t.Result cannot be read for a faulted or canceled task, so a fresh
                        // result carries the error to the callback.
                        var result = Activator.CreateInstance<TResult>();
                        result.Exception = e.InnerException;
                        callback( result );
                    }
                },
                CancellationToken.None,
                TaskContinuationOptions.None,
                TaskScheduler.FromCurrentSynchronizationContext() );
        }

        /// <summary>
        /// Call a task and marshal its results to the main application thread. Use this for background tasks and
        /// parallelized jobs
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="task"></param>
        /// <param name="callback"></param>
        /// <param name="cancellationToken">Supports cancellation, which skips the callback</param>
        public static void ContinueOnMainThread<TResult>( this Task<TResult> task, Action<TResult> callback, CancellationToken cancellationToken )
            where TResult : class, IErrorAware
        {
            if( callback == null )
                throw new ArgumentNullException( nameof( task ) );

            task.ContinueWith(
                t =>
                {
                    try
                    {
                        // Catch any exceptions thrown in the antecedent that t.IsCanceled would not have
                        t.ObserveException();

                        // This is a woeful hack until we get better handling of cancellation
                        if( !cancellationToken.IsCancellationRequested )
                            callback( t.Result );
                    }
                    // When calling System.Threading.Tasks.Task.Wait(), System.Threading.Tasks.Task.Result, System.Threading.Tasks.Task.WaitAll, or System.Threading.Tasks.Task.WaitAny, these continuations
                    catch( AggregateException e )
                    {
                        var result = Activator.CreateInstance<TResult>();
                        result.Exception = e.InnerException;
                        callback( result );
                    }
                },
                CancellationToken.None,
                TaskContinuationOptions.None,
                TaskScheduler.FromCurrentSynchronizationContext() );
        }

        public static void ContinueOnMainThread( this Task task, Action<Task> action )
        {
            // A null task is silently ignored, and the action never runs.
            if( task == null )
                return;
            // The action receives the outer task, not the continuation argument.
            task.ContinueWith(
                t => action( task ),
                CancellationToken.None,
                TaskContinuationOptions.None,
                TaskScheduler.FromCurrentSynchronizationContext() );
        }

        /// <summary>
        /// Reading Exception marks the fault as observed so it is not raised as unobserved.
        /// </summary>
        public static Exception ObserveException( this Task task ) => task.Exception;

        /// <summary>
        /// Queue an action to be performed asynchronously and then perform the callback on the main thread
        /// </summary>
        /// <param name="action"></param>
        public static void Queue( this Action action ) =>
            StartLongTask( () => { } )
                .ContinueOnMainThread( t => action() );
    }

    public static class CallbackHelper
    {
        /// <summary>
        /// Use a task source to mimic an awaited from a typed callback action
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="f"></param>
        /// <returns></returns>
        public static Task<TResult> AwaitCallbackResult<TResult>( Action<Action<TResult>> f )
        {
            // The task completes only when f invokes the callback; if it never does, the task
            // never finishes.
            var tcs = new TaskCompletionSource<TResult>();
            // include support for the callback
            f( n =>
            {
                // We navigate the marshall up will we get the callback
                tcs.SetResult( n );
            } );
            return tcs.Task;
        }
    }
}
