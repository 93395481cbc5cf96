/*
 * Exposes a Windows Forms control to COM that hosts a WPF element and forwards string messages and
 * commands to it. SetView wraps the element in a docked ElementHost. The messaging methods then
 * find that host in Controls and use its child as the IChannel, so they reach the view only when
 * it implements IChannel. With no host or channel, Send returns an empty string, the queries
 * return false and Execute2 returns Failed.
 */
using System;
using System.Windows.Forms.Integration;

namespace DalveRo.ViewSite {
  /// <summary>
  /// No class interface is generated, so COM clients call through ISite.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.Guid("70143C76-235E-45E9-B77D-6EE405D05A12")]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class Site : System.Windows.Forms.UserControl, ISite {
    public Site() {
      InitializeComponent();
    }

    /// <summary>
    /// Views that are not UIElements are rejected without change; each accepted view adds another
    /// host, but lookups use only the first.
    /// </summary>
    public bool SetView(object view) {
      if (view is System.Windows.UIElement e) {
        ElementHost host = new() { Dock = System.Windows.Forms.DockStyle.Fill };
        host.Child = e;
        this.Controls.Add(host);
        return true;
      }
      return false;
    }

    public void Connect(object callable) {
    }

    public string Send(string msg, string payload) {
      if (_Channel is { } channel) {
        string? reply = channel.Send(msg, payload);
        // A null reply becomes an empty string, the same as having no channel.
        if (reply is string) {
          return reply;
        }
      }
      return string.Empty;
    }

    public bool CanHandle(string cmd) {
      return _Channel?.CanHandle(cmd) ?? false;
    }

    public bool CanExecute(string cmd) {
      return _Channel?.CanExecute(cmd) ?? false;
    }

    public int Execute(string cmd) {
      return this.Execute2(cmd, string.Empty);
    }

    public int Execute2(string cmd, string payload) {
      if (_Channel is { } channel) {
        // The returned int is the OpResult value: 1 done, 0 failed, -1 cancelled.
        return (int)channel.Execute(cmd, payload);
      }
      return (int)OpResult.Failed;
    }

    public void ShutDown() {
      // The host is captured first because after Controls.Clear the lookup would find none.
      var host = _ElementHost;
      this.Controls.Clear();
      _Destroy(host);
    }

    private void _Destroy(ElementHost? host) {
      if (host is null) {
        return;
      }

      if (host.Child is System.Windows.FrameworkElement fe) {
        // Binds the host's own handler by name so it can be detached from the child's SizeChanged
        // event; binding throws if no such method can be bound.
        var handler = (System.Windows.SizeChangedEventHandler)System.Delegate.CreateDelegate(
            typeof(System.Windows.SizeChangedEventHandler),
            host,
            "childFrameworkElement_SizeChanged");
        fe.SizeChanged -= handler;
      }
      host.Child = null;
      host.Dispose();
      host.Parent = null;
    }

    private ElementHost? _ElementHost {
      get {
        foreach (var o in this.Controls) {
          if (o is ElementHost host) {
            return host;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Null when there is no host or its child does not implement IChannel.
    /// </summary>
    private IChannel? _Channel {
      get {
        ElementHost? host = _ElementHost;
        return host?.Child as IChannel;
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.SuspendLayout();
      // 
      // Site
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "Site";
      this.Size = new System.Drawing.Size(149, 153);
      this.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer? components;
  }

  /// <summary>
  /// DispIds fix the numbers that late-bound callers dispatch on, so changing them breaks those
  /// callers.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.Guid("DF3365D9-24B9-48E4-BDBB-3459394980CF")]
  [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
  public interface ISite {
    [System.Runtime.InteropServices.DispId(0)]
    bool SetView(object view);

    [System.Runtime.InteropServices.DispId(1)]
    void Connect(object callable);

    [System.Runtime.InteropServices.DispId(2)]
    string Send(string msg, string payload);

    [System.Runtime.InteropServices.DispId(3)]
    bool CanHandle(string cmd);

    [System.Runtime.InteropServices.DispId(4)]
    bool CanExecute(string cmd);

    [System.Runtime.InteropServices.DispId(5)]
    int Execute(string cmd);

    [System.Runtime.InteropServices.DispId(6)]
    int Execute2(string cmd, string payload);

    [System.Runtime.InteropServices.DispId(7)]
    void ShutDown();
  }

  /// <summary>
  /// Aliases share values; for example, Handled equals Done, which is 1.
  /// </summary>
  public enum OpResult { Done = 1, Failed = 0, Cancelled = -1, Handled = Done, Pass = Failed, Abort = Cancelled }
}
