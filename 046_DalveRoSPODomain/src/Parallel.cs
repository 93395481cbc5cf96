/*
 * Runs an action over packages, at most four at a time, pairing each package with a session
 * created from its Object, and completes when all actions finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain
{
    public static class Parallel
    {
        public static async Task Execute(this IEnumerable<dynamic> pkgs, ISession session, Action<dynamic, ISession> action)
        {
            // This query is deferred, so session.Create runs once per package as the loop
            // enumerates, before that package waits for a slot.
            var tasks = pkgs
                .Select(pkg => new {Package = pkg, Session = session.Create(pkg.Object)});
            var allTasks = new List<Task>();
            // With four slots, a fifth package waits until a running action releases one.
            var throttler = new SemaphoreSlim(initialCount: 4);

            foreach (var item in tasks)
            {
                await throttler.WaitAsync();

                allTasks.Add(
                    Task.Run(() =>
                    {
                        // The finally frees the slot even when the action throws; that exception
                        // comes back through WhenAll.
                        try
                        {
                            action(item.Package, item.Session);
                        }
                        finally
                        {
                            throttler.Release();
                        }
                    }));
            }

            await Task.WhenAll(allTasks);
        }
    }
}
