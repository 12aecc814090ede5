using System.ComponentModel;
using System.Diagnostics;

namespace Lordador.NativeShell.Desktop;

/// <summary>
/// Desktop notifications on Linux and other freedesktop desktops, through notify-send; the
/// sibling of <see cref="ToastNotifier"/>.
/// </summary>
public class NotifySendNotifier(ShellOptions options) : IDesktopNotifier
{
    public void Show(string title, string body, Action? onClick)
    {
        var start = new ProcessStartInfo("notify-send")
        {
            RedirectStandardOutput = true,
            ArgumentList =
            {
                "--wait", "--action=default=Open",
                string.IsNullOrWhiteSpace(title) ? options.App.Name : title, body,
            },
        };
        // --wait keeps notify-send until the notification closes; it prints the action's name
        // when the user clicks, so the wait is kept off the UI thread.
        _ = Task.Run(async () =>
        {
            try
            {
                using var process = Process.Start(start)!;
                if ((await process.StandardOutput.ReadToEndAsync()).Trim() == "default")
                    onClick?.Invoke();
            }
            catch (Win32Exception e)
            {
                ShellLog.Write("notification: " + e.Message);
            }
        });
    }
}
