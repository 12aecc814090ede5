namespace Lordador.NativeShell.Desktop;

/// <summary>
/// The web app that the shell shows, as shell.json describes it.
/// </summary>
/// <param name="Id">Names the single-instance lock and socket.</param>
/// <param name="FolderName">The app's folder under the user's local data.</param>
/// <param name="Home">The first page; its origin is what counts as an app page.</param>
/// <param name="LatestRelease">The release description that the update check reads.</param>
/// <param name="GetTheApp">Where the "update available" notification leads.</param>
/// <param name="WindowsFeed">The Velopack feed that an installed Windows build updates from.</param>
public record ShellApp(
    string Id,
    string Name,
    string FolderName,
    Uri Home,
    Uri LatestRelease,
    Uri? GetTheApp,
    Uri? WindowsFeed);
