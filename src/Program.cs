using Avalonia;
using Velopack;

namespace Lordador.NativeShell.Desktop;

/// <summary>
/// Starts the shell: one window per app, a second launch handing its argument to the first.
/// </summary>
public static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        // Velopack's install and update hooks run here, and its UpdateManager refuses to work
        // until they have.
        VelopackApp.Build().Run();
        var options = ShellOptions.Load(Path.Combine(AppContext.BaseDirectory, "shell.json"));
        var argument = args.FirstOrDefault() ?? "";
        // The running window has the argument now.
        if (!SingleInstance.TryClaim(options.App, argument))
            return;
        var platform = new DesktopPlatform(
            OperatingSystem.IsWindows() ? new ToastNotifier(options) : new NotifySendNotifier(options));
        AppBuilder.Configure(() => new ShellApplication(options, platform, argument))
            .UsePlatformDetect()
            .StartWithClassicDesktopLifetime(args);
    }
}
