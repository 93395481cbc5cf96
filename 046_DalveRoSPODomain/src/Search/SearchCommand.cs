/*
 * Messages that report how a search ended: SearchDone carries its result, and SearchFailed carries
 * the exceptions that stopped it.
 */
using System;
using System.Collections.Generic;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;

namespace DalveRo.SPO.Domain.Search
{
    public sealed class SearchDone : Message
    {
        public SearchDone(Message src, ISearchResult result) : base(src)
        {
            Result = result;
        }

        public ISearchResult Result { get; }
    }

    public sealed class SearchFailed : Message
    {
        public SearchFailed(Message src, IEnumerable<Exception> errors) : base(src)
        {
            Errors = errors;
        }

        public IEnumerable<Exception> Errors { get; }
    }
}
