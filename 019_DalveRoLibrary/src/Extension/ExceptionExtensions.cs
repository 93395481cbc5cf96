/*
 * Turns an exception into text: ToMessage gives the full ToString output plus the stack trace,
 * while ToMessages flattens an AggregateException so each nested inner exception gives one message
 * line.
 */
using System;
using System.Linq;

namespace DalveRo.Library.Extension
{
  public static class ExceptionExtensions
  {       
    public static string ToMessage( this Exception ex )
    {
      return ex + Environment.NewLine + ex.StackTrace;
    }


    public static string[] ToMessages( this Exception ex )
    {
      return ex is AggregateException
        ? ( ex as AggregateException ).Flatten().InnerExceptions.Select( e => e.Message ).ToArray()
        : new[] { ex.Message };
    }


    public static string ToMessageString( this Exception ex )
    {
      var messages = ex.ToMessages();

      return String.Join( Environment.NewLine, messages );
    }
  }
}
