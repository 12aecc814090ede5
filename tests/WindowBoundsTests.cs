/*
 * Round-trips WindowBounds through window.json in a fresh temp folder, and checks that Load gives
 * null for a height of 150, for unreadable JSON and for a folder never created.
 */
using Xunit;

namespace Lordador.NativeShell.Desktop.Tests;

public class WindowBoundsTests
{
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    [Fact]
    public void SavedBoundsLoadAgain()
    {
        var bounds = new WindowBounds(10, 20, 800, 600, true);
        bounds.Save(folder);
        Assert.Equal(bounds, WindowBounds.Load(folder));
    }

    [Theory]
    [InlineData("""{"X":0,"Y":0,"Width":800,"Height":150,"Maximized":false}""")]
    [InlineData("{not json")]
    public void UndersizedOrCorruptBoundsAreNotRestored(string file)
    {
        File.WriteAllText(Path.Combine(folder, "window.json"), file);
        Assert.Null(WindowBounds.Load(folder));
    }

    [Fact]
    public void SaveIntoAMissingFolderDoesNotThrow()
    {
        var missing = Path.Combine(folder, "missing");
        // Save has to cope with the missing folder without throwing, which is why ShellWindow
        // creates the folder beforehand.
        new WindowBounds(0, 0, 800, 600, false).Save(missing);
        Assert.Null(WindowBounds.Load(missing));
    }
}
