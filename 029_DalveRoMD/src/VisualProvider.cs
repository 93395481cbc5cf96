/*
 * Turns theme strings into WPF brushes, font weights and font styles. Blank input gives null, and
 * text the WPF converters reject is logged and also gives null, so callers can treat null as not
 * set.
 */
namespace DalveRo.MD {
   using System;
   using System.Collections.Generic;
   using System.Windows;
   using System.Windows.Media;

   public static class VisualProvider {

      public static Brush ConvertBrush(string color) {
         if (string.IsNullOrWhiteSpace(color)) {
            return null;
         }
         try {
            Brush result = null;
            // Brushes are cached by the exact string, so "Red" and "red" get separate entries.
            // Each brush is frozen before caching so one read-only instance can be handed to every
            // caller.
            if (!fBrushDepot.TryGetValue(color, out result)) {
               result = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
               result.Freeze();
               fBrushDepot.Add(color, result);
            }
            return result;
         } catch (System.FormatException ex) {
            Notify.Log(ex);
            return null;
         } catch (NotSupportedException ex) {
            Notify.Log(ex);
            return null;
         }
      }

      public static FontWeight? ConvertFontWeight(string fontWeight) {
         if (string.IsNullOrWhiteSpace(fontWeight)) {
            return null;
         }
         try {
            return (FontWeight)new FontWeightConverter().ConvertFromString(fontWeight);
         } catch (System.FormatException ex) {
            Notify.Log(ex);
            return null;
         } catch (NotSupportedException ex) {
            Notify.Log(ex);
            return null;
         }
      }

      public static FontStyle? ConvertFontStyle(string fontStyle) {
         if (string.IsNullOrWhiteSpace(fontStyle)) {
            return null;
         }
         try {
            return (FontStyle)new FontStyleConverter().ConvertFromString(fontStyle);
         } catch (System.FormatException ex) {
            Notify.Log(ex);
            return null;
         } catch (NotSupportedException ex) {
            Notify.Log(ex);
            return null;
         }
      }

      /// <summary>
      /// Filled only by ConvertBrush; entries are never removed.
      /// </summary>
      private static Dictionary<string, Brush> fBrushDepot = new Dictionary<string, Brush>();
   }
}
