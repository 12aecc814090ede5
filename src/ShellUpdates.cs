using System.Net.Http;
using System.Text.Json;
using Avalonia.Threading;
using Velopack;
using Velopack.Sources;

namespace Lordador.NativeShell.Desktop;

/// <summary>
/// Looks for a newer build once at startup. An installed Windows build downloads the update in
/// place and offers to restart into it; elsewhere the shell announces a newer release and offers
/// the app's page.
/// </summary>
public static class ShellUpdates
{
    /// <summary>
    /// Runs once at startup. Any failure listed in the catch ends the check with a log line and no
    /// announcement.
    /// </summary>
    public static async Task Check(
        ShellOptions options,
        DesktopPlatform platform,
        CancellationToken ct = default)
    {
        try
        {
            // The Windows path runs whether or not UpdateOffer is set; the flag gates only the
            // announce-only path below.
            if (OperatingSystem.IsWindows())
            {
                await Windows(options, platform, ct).ConfigureAwait(false);
                return;
            }
            if (!options.Has(ShellFeatures.UpdateOffer))
                return;
            // ConfigureAwait(false) lets the rest run off the UI thread, which is why the click
            // action posts back to the dispatcher.
            var latest = await ShellRelease.Latest(options.App.LatestRelease, ct).ConfigureAwait(false);
            if (!ShellRelease.IsNewer(latest, options.Version))
                return;
            var page = options.App.GetTheApp;
            platform.Announce(
                options.Texts.UpdateAvailableTitle,
                options.Texts.UpdateAvailableBody,
                page is null ? null : () => Dispatcher.UIThread.Post(() => platform.Open(options, page)));
        }
        //A company network blocks these reads now and then; a failed banner is not worth a
        //startup exception, so the attempt is logged and the shell goes on without one.
        catch (Exception e) when (
            e is HttpRequestException or TaskCanceledException
                or IOException or InvalidOperationException or JsonException)
        {
            platform.Report("update check: " + e.Message);
        }
    }

    private static async Task Windows(
        ShellOptions options, DesktopPlatform platform, CancellationToken ct = default)
    {
        //Without a feed there is nothing to update from.
        if (options.App.WindowsFeed is null)
            return;
        var manager = new UpdateManager(new SimpleWebSource(options.App.WindowsFeed.AbsoluteUri));
        // Only a Velopack-installed build can apply an update; other runs stop here.
        if (!manager.IsInstalled)
            return;
        // WaitAsync only gives up waiting on cancellation; the check itself is not cancelled.
        var update = await manager.CheckForUpdatesAsync().WaitAsync(ct).ConfigureAwait(false);
        if (update is null)
            return;
        await manager.DownloadUpdatesAsync(update, null, ct).ConfigureAwait(false);
        platform.Report(
            $"update {update.TargetFullRelease.Version} downloaded; it applies on the next start or on a click");
        platform.Announce(
            options.Texts.UpdateReadyTitle,
            options.Texts.UpdateReadyBody,
            () =>
            {
                // Runs before the restart because ApplyUpdatesAndRestart ends this process.
                platform.Window?.Remember();
                manager.ApplyUpdatesAndRestart(update.TargetFullRelease);
            });
    }
}
