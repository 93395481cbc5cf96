/*
 * Hosts a WPF element inside a Windows Forms user control that is exposed to COM. The constructor
 * adjusts DPI awareness before running the designer setup. OnLoad creates an ElementHost that
 * fills the control and marks the control as loaded. Attach stores the element and places it in
 * that host only after loading, so an element attached earlier waits until OnLoad. Detach removes
 * the host, and a later Attach creates a new one.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace DalveRo.SP.UIHost
{
   /// <summary>
   ///   The WPF user control host implementation.
   /// </summary>
   [ComVisible(true)]
   [Guid("096F75D1-4696-48B7-B528-3106E60C8D03")]
   [ClassInterface(ClassInterfaceType.None)]
   public class UIHostControl : UserControl, IUIHostControl
   {
      private bool                                 fLoaded;
      private System.Windows.Forms.Integration.ElementHost  fHostUI;
      /// <summary>
      /// Holds the element waiting to be shown; it is set by Attach and cleared once placed, so it
      /// is non-null only while pending.
      /// </summary>
      private System.Windows.UIElement             fChildUI;

      private System.ComponentModel.IContainer components = null;

      public UIHostControl()
      {
         this._ConfigDisplay(false);
         this.InitializeComponent();
      }

      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);

         this._CreateHostUI();   
         fLoaded = true;
         this._AttachChildUI();
      }

      public void Attach(System.Windows.UIElement childUI)
      {
         fChildUI = childUI;
         _AttachChildUI();
      }

      public void Detach()
      {
         this.Controls.Clear();
         fHostUI = null;
      }

      private void _ConfigDisplay(bool dpiAware)
      {
         if (dpiAware)
            return;
         // Any exception from the native calls, such as SHCore.dll failing to load, is swallowed
         // so construction still completes.
         try
         {
            NativeMethods.PROCESS_DPI_AWARENESS lAwarenessMode;
            NativeMethods.GetProcessDpiAwareness(Process.GetCurrentProcess().Handle, out lAwarenessMode);                      
            if (lAwarenessMode == NativeMethods.PROCESS_DPI_AWARENESS.Process_DPI_Unaware)
               NativeMethods.SetProcessDpiAwareness(NativeMethods.PROCESS_DPI_AWARENESS.Process_DPI_Unaware);
         }
         catch(Exception)
         { }
      }

      private void _CreateHostUI()
      {
         fHostUI = new System.Windows.Forms.Integration.ElementHost();
         fHostUI.Dock = DockStyle.Fill;         
         this.Controls.Add(fHostUI);
      }

      private void _AttachChildUI()
      {
         // Before OnLoad the element is only kept, and OnLoad calls this method again to place it.
         if (!fLoaded || fChildUI == null)
            return;
         if (fHostUI == null)
            this._CreateHostUI();
         fHostUI.Child = fChildUI;
         fChildUI = null;
      }
      protected override void Dispose(bool disposing)
      {
          if (disposing && (components != null))
          {
              components.Dispose();
          }
          base.Dispose(disposing);
      }

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
          this.SuspendLayout();
          // 
          // UIHostControl
          // 
          this.AllowDrop = true;
          this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.DoubleBuffered = true;
          this.Name = "UIHostControl";
          this.Padding = new System.Windows.Forms.Padding(3);
          this.ResumeLayout(false);

      }

      #endregion
   }      


   
}
