/*
 * Holds one settable height value for styling a heading.
 */
namespace DalveRo.MD {
  public sealed class HeadingStyle {
    public double Height { get; set; }
  }
}
