/*
 * Checks the shell.json shipped beside the tests: it loads, turns UpdateOffer on, gives an
 * absolute Home, and IsAppPage accepts only Home's origin.
 */
using Xunit;

namespace Lordador.NativeShell.Desktop.Tests;

public class ShellOptionsTests
{
    private readonly ShellOptions options = ShellOptions.Load(Path.Combine(AppContext.BaseDirectory, "shell.json"));

    [Fact]
    public void ShippedSettingsLoad()
    {
        Assert.True(options.Has(ShellFeatures.UpdateOffer));
        Assert.True(options.App.Home.IsAbsoluteUri);
    }

    [Fact]
    public void AnAppPageSharesHomesOrigin()
    {
        Assert.True(options.IsAppPage(new Uri(options.App.Home, "/other.html")));
        Assert.False(options.IsAppPage(new Uri("https://example.org/")));
        // Same scheme and host but port 1, so the origin differs.
        Assert.False(options.IsAppPage(new UriBuilder(options.App.Home) { Port = 1 }.Uri));
    }
}
