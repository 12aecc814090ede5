using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Themes.Fluent;
using Avalonia.Threading;

namespace Lordador.NativeShell.Desktop;

/// <summary>
/// Makes the window once the framework is up, then takes what later launches hand over and
/// starts the update check.
/// </summary>
public class ShellApplication(ShellOptions options, DesktopPlatform platform, string argument) : Application
{
    public override void Initialize() => Styles.Add(new FluentTheme());

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var window = new ShellWindow(options, options.App.Home);
            desktop.MainWindow = window;
            platform.Window = window;
            // The text arrives on a pool thread.
            SingleInstance.Listen(options.App, text => Dispatcher.UIThread.Post(() => Open(text)));
            Open(argument.Length == 0 ? null : argument);
            _ = ShellUpdates.Check(options, platform);
        }
        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>
    /// Null only brings the window up. A text is taken relative to Home, so "/page" is an app page,
    /// and opens as the update notification's click does.
    /// </summary>
    private void Open(string? text)
    {
        if (text is null || !Uri.TryCreate(options.App.Home, text, out var page))
            platform.Window?.Reveal(null);
        else
            platform.Open(options, page);
    }
}
