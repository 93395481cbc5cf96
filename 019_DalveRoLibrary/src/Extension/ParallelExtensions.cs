/*
 * Helpers for starting tasks and for handing a task's outcome back to the thread that registers
 * the continuation. The StartLongTask and StartChildTask methods spawn work on the default task
 * factory. The ContinueOnMainThread overloads capture the caller's synchronization context at the
 * moment they are called, so they must be called on a thread that has one, such as a UI thread;
 * otherwise FromCurrentSynchronizationContext throws. The typed overloads turn a faulted or
 * cancelled task into a newly created result object that carries the exception, so callbacks get a
 * value instead of an exception.
 */
using System;
using DalveRo.Library.Feature;
using System.Threading;
using System.Threading.Tasks;

namespace DalveRo.Library.Extension
{
  public static class ParallelExtensions
  {
    #region Task Spawner

    /// <summary>
    /// LongRunning tells the scheduler to give the action its own thread rather than a thread-pool
    /// thread.
    /// </summary>
    public static Task StartLongTask(this Action action)
    {
      return Task.Factory.StartNew(action, TaskCreationOptions.LongRunning);
    }

    public static Task<TResult> StartLongTask<TResult>(this Func<TResult> action)
    {
      return Task<TResult>.Factory.StartNew(action, TaskCreationOptions.LongRunning);
    }

    /// <summary>
    /// AttachedToParent makes an enclosing task wait for this one; outside a task there is no
    /// parent to attach to. The task is not returned, so callers cannot await it.
    /// </summary>
    public static void StartChildTask(this Action action)
    {
      Task.Factory.StartNew(action, TaskCreationOptions.AttachedToParent);
    }

    #endregion

    #region Task Continuation

    public static void ContinueOnMainThread<TResult>(this Task<TResult> task, Action<TResult> callback) where TResult : class, IErrorAware
    {
      if (callback == null)
        throw new ArgumentNullException("task");

      task.ContinueWith(t =>
      {
        try
        {
          // Reading Exception marks a fault as observed before Result rethrows it.
          t.ObserveException();
          callback(t.Result);
        }
        catch (AggregateException ex)
        {
          // A faulted or cancelled task makes t.Result throw AggregateException. TResult then
          // needs a public parameterless constructor so that Activator can build a result to carry
          // the inner exception.
          var result = Activator.CreateInstance<TResult>();
          result.Exception = ex.InnerException;
          callback(result);
        }
      }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
    }

    public static void ContinueOnMainThread<TResult>(this Task<TResult> task, Action<TResult> callback, CancellationToken cancellationToken) where TResult : class, IErrorAware
    {
      if (callback == null)
        throw new ArgumentNullException("task");

      task.ContinueWith(t =>
      {
        try
        {
          t.ObserveException();

          // Cancellation suppresses only the success callback; a faulted task still reaches the
          // catch and invokes callback.
          if (!cancellationToken.IsCancellationRequested)
          {
            callback(t.Result);
          }
        }
        catch (AggregateException ex)
        {
          var result = Activator.CreateInstance<TResult>();
          result.Exception = ex.InnerException;
          callback(result);
        }
      }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
    }

    public static void ContinueOnMainThread(this Task task, Action<Task> action)
    {
      // A null task is ignored without error. Otherwise action receives the antecedent task,
      // whatever its final state.
      if (task == null)
        return;

      task.ContinueWith(t => action(task), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
    }

    #endregion Task Continuation

    public static Exception ObserveException(this Task task)
    {
      return task.Exception;
    }
  }
}
