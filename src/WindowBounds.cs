using System.Text.Json;
using System.Text.Json.Serialization;

namespace Lordador.NativeShell.Desktop;

/// <summary>
/// The window's last place and size, kept as one JSON file in the given data directory; the
/// shape is this type.
/// </summary>
public record WindowBounds(int X, int Y, double Width, double Height, bool Maximized)
{
    private const string FileName = "window.json";

    public static WindowBounds? Load(string dataDirectory)
    {
        try
        {
            var path = Path.Combine(dataDirectory, FileName);
            // A missing file, an unreadable one and an undersized one all return null, meaning
            // nothing to restore.
            if (!File.Exists(path))
                return null;
            // A file holding 800 × 150 is dropped because its height is under 200.
            var bounds = JsonSerializer.Deserialize(File.ReadAllText(path), WindowBoundsJson.Default.WindowBounds);
            //A saved size that small is not worth restoring.
            return bounds is { Width: >= 200, Height: >= 200 } ? bounds : null;
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException)
        {
            return null;
        }
    }

    public void Save(string dataDirectory)
    {
        try
        {
            // The directory is not created here. If it is missing, the write throws an
            // IOException, which is logged and not raised.
            File.WriteAllText(Path.Combine(dataDirectory, FileName), JsonSerializer.Serialize(this, WindowBoundsJson.Default.WindowBounds));
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            ShellLog.Write("window bounds: " + e.Message);
        }
    }
}

[JsonSerializable(typeof(WindowBounds))]
public partial class WindowBoundsJson : JsonSerializerContext;
