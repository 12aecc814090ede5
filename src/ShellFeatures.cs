namespace Lordador.NativeShell.Desktop;

/// <summary>
/// Optional behaviour that an app turns on by name in shell.json.
/// </summary>
[Flags]
public enum ShellFeatures
{
    None = 0,
    /// <summary>Outside Windows, announce a newer release found at LatestRelease.</summary>
    UpdateOffer = 1,
}
