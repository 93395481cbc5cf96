/*
 * ContinueOnMainThread creates an instance of this contract and sets Exception when its task
 * faults.
 */
using System;

namespace DalveRo.Kit
{
    public interface IErrorAware
    {
        Exception Exception { get; set; }
        string Message { get; }
        bool HasError { get; }
    }
}
