using System.Diagnostics;

namespace Lordador.NativeShell.Desktop;

/// <summary>
/// What the shell asks of the desktop: notifications, the log, the system browser and its window.
/// </summary>
public class DesktopPlatform(IDesktopNotifier notifier)
{
    /// <summary>
    /// Set by the start once the window exists.
    /// </summary>
    public ShellWindow? Window { get; set; }

    public void Announce(string title, string body, Action? onClick) => notifier.Show(title, body, onClick);

    public void Report(string message) => ShellLog.Write(message);

    public void Open(ShellOptions options, Uri page)
    {
        // An app page opens inside the shell window; any other address goes to the
        // system browser.
        if (options.IsAppPage(page))
            Window?.Reveal(page);
        else
            OpenExternal(page);
    }

    /// <summary>
    /// Opens the page in the system browser; on Linux .NET hands it to xdg-open.
    /// </summary>
    public void OpenExternal(Uri page) =>
        Process.Start(new ProcessStartInfo(page.AbsoluteUri) { UseShellExecute = true })?.Dispose();
}
