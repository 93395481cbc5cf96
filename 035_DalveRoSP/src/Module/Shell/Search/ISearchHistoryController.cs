/*
 * Shell feature controller with an added write-only predicate for testing a request's source
 * object.
 */
using System;
using DalveRo.Library.Feature;
using DalveRo.SP.Module.Shell.Base;

namespace DalveRo.SP.Module.Shell.Search
{
    internal interface ISearchHistoryController : IShellFeatureController, IResetable
    {
        Predicate<object> RequestSourceTest { set; }
    }
}
