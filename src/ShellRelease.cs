using System.Net.Http;
using System.Text.Json;

namespace Lordador.NativeShell.Desktop;

/// <summary>
/// Reads the published release description, a JSON object such as {"version": "1.1.0"}.
/// </summary>
public static class ShellRelease
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(30) };

    /// <summary>
    /// The published version, or null when the description names none. A document that is no
    /// JSON object throws JsonException or InvalidOperationException, which the check catches.
    /// </summary>
    public static async Task<Version?> Latest(Uri address, CancellationToken ct)
    {
        using var document = JsonDocument.Parse(await Http.GetStringAsync(address, ct).ConfigureAwait(false));
        if (!document.RootElement.TryGetProperty("version", out var version))
            return null;
        // Release tags are often written "v1.1.0".
        return Version.TryParse(version.GetString()?.TrimStart('v'), out var parsed) ? parsed : null;
    }

    public static bool IsNewer(Version? latest, Version current) => latest is not null && latest > current;
}
