/*
 * Claims a fresh app Id in its own temporary runtime folder and listens, then launches twice more:
 * each later claim fails, and its argument reaches the listener, a blank one as null.
 */
using System.Collections.Concurrent;
using Xunit;

namespace Lordador.NativeShell.Desktop.Tests;

public class SingleInstanceTests
{
    [Fact]
    public void SecondLaunchHandsItsArgumentToTheFirst()
    {
        var runtime = Directory.CreateTempSubdirectory().FullName;
        // A fresh runtime folder and a random Id keep this test apart from any running shell.
        Environment.SetEnvironmentVariable("XDG_RUNTIME_DIR", runtime);
        var app = ShellOptions.Load(Path.Combine(AppContext.BaseDirectory, "shell.json")).App
            with { Id = "test-" + Guid.NewGuid().ToString("N") };
        var received = new BlockingCollection<string?>();

        Assert.True(SingleInstance.TryClaim(app, ""));
        SingleInstance.Listen(app, received.Add);

        Assert.False(SingleInstance.TryClaim(app, "/page"));
        Assert.True(received.TryTake(out var page, TimeSpan.FromSeconds(5)));
        Assert.Equal("/page", page);

        // A bare launch only brings the window up.
        Assert.False(SingleInstance.TryClaim(app, "  "));
        Assert.True(received.TryTake(out var bare, TimeSpan.FromSeconds(5)));
        Assert.Null(bare);
    }
}
