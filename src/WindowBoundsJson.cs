using System.Text.Json.Serialization;

namespace Lordador.NativeShell.Desktop;

[JsonSerializable(typeof(WindowBounds))]
public partial class WindowBoundsJson : JsonSerializerContext
{
}
