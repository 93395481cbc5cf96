/*
 * Converts rectangles, sizes and points between WPF device-independent units and device pixels,
 * and converts between System.Drawing and WPF geometry types. Each device conversion looks up the
 * composition target of the visual's presentation source, so the visual must be shown in a window
 * or other source. Rectangles go through the full transform matrix. Sizes and points are only
 * multiplied by the scale entries M11 and M22, so any offset in the matrix is ignored.
 */
namespace DalveRo.MD {
   using System.Windows;
   using System.Windows.Media;

   public static class DrawingExtension {

      public static Rect TransformToDevice(this Rect rect, Visual visual) {
         var faTarget = PresentationSource.FromVisual(visual);
         var m = faTarget.CompositionTarget.TransformToDevice;
         return Rect.Transform(rect, m);
      }

      public static Rect TransformFromDevice(this Rect rect, Visual visual) {
         var faTarget = PresentationSource.FromVisual(visual);
         var m = faTarget.CompositionTarget.TransformFromDevice;
         return Rect.Transform(rect, m);
      }

      /// <summary>
      /// At 144 DPI M11 and M22 are 1.5, so a size of 100 by 40 becomes 150 by 60 device pixels.
      /// </summary>
      public static Size TransformToDevice(this Size size, Visual visual) {
         var faTarget = PresentationSource.FromVisual(visual);
         var m = faTarget.CompositionTarget.TransformToDevice;
         return new Size(size.Width * m.M11, size.Height * m.M22);
      }

      public static Size TransformFromDevice(this Size size, Visual visual) {
         var faTarget = PresentationSource.FromVisual(visual);
         var m = faTarget.CompositionTarget.TransformFromDevice;
         return new Size(size.Width * m.M11, size.Height * m.M22);
      }

      public static Point TransformToDevice(this Point point, Visual visual) {
         var faTarget = PresentationSource.FromVisual(visual);
         var m = faTarget.CompositionTarget.TransformToDevice;
         return new Point(point.X * m.M11, point.Y * m.M22);
      }

      public static Point TransformFromDevice(this Point point, Visual visual) {
         var faTarget = PresentationSource.FromVisual(visual);
         var m = faTarget.CompositionTarget.TransformFromDevice;
         return new Point(point.X * m.M11, point.Y * m.M22);
      }

      /// <summary>
      /// The cast truncates toward zero, so 12.7 becomes 12 and -0.5 becomes 0.
      /// </summary>
      public static System.Drawing.Point ToSystemDrawing(this System.Windows.Point p) {
         return new System.Drawing.Point((int)p.X, (int)p.Y);
      }

      public static System.Windows.Point ToWpf(this System.Drawing.Point p) {
         return new System.Windows.Point(p.X, p.Y);
      }

      public static System.Windows.Size ToWpf(this System.Drawing.Size s) {
         return new System.Windows.Size(s.Width, s.Height);
      }

      public static System.Windows.Rect ToWpf(this System.Drawing.Rectangle rect) {
         return new System.Windows.Rect(ToWpf(rect.Location), ToWpf(rect.Size));
      }

   }
}
