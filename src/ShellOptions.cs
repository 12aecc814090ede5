using System.Text.Json;
using System.Text.Json.Serialization;

namespace Lordador.NativeShell.Desktop;

/// <summary>
/// Everything the shell knows about its app, read from the settings file beside the executable.
/// </summary>
public record ShellOptions(ShellApp App, ShellFeatures Features, ShellTexts Texts)
{
    /// <summary>
    /// The running build's version, the one a published release is compared with.
    /// </summary>
    public Version Version => typeof(ShellOptions).Assembly.GetName().Version!;

    public bool Has(ShellFeatures feature) => Features.HasFlag(feature);

    /// <summary>
    /// A page is the app's own when it has Home's scheme, host and port.
    /// </summary>
    public bool IsAppPage(Uri page) =>
        Uri.Compare(page, App.Home, UriComponents.SchemeAndServer, UriFormat.Unescaped,
            StringComparison.OrdinalIgnoreCase) == 0;

    public static ShellOptions Load(string path) =>
        JsonSerializer.Deserialize(File.ReadAllText(path), ShellOptionsJson.Default.ShellOptions)
            ?? throw new JsonException(path + " holds no settings");
}

//Features are written by name, e.g. "UpdateOffer".
[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
[JsonSerializable(typeof(ShellOptions))]
public partial class ShellOptionsJson : JsonSerializerContext;
