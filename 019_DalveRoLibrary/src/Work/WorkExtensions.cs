/*
 * Treats an ActionResult as successful when it is Completed or Skipped.
 */
namespace DalveRo.Library.Work
  {
  public static class WorkExtensions
    {


    public static bool Succeeded(this ActionResult actionResult)
      {
      return actionResult == ActionResult.Completed || actionResult == ActionResult.Skipped;  
      }
    }
  }
