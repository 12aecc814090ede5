/*
 * Runs ShellUpdates.Check against a one-shot HttpListener on a free loopback port, with
 * LatestRelease aimed there and a notifier that only records what it is asked to show. Each test
 * then asserts on the record: one announcement for a newer version, none for the running version,
 * a feature left off, a bad description or a refused connection.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Lordador.NativeShell.Desktop.Tests;

/// <summary>
/// The check outside Windows, against a release description served on this machine.
/// </summary>
public class ShellUpdatesTests
{
    private readonly ShellOptions options = ShellOptions.Load(Path.Combine(AppContext.BaseDirectory, "shell.json"));
    private readonly List<(string Title, string Body, Action? OnClick)> shown = [];

    private async Task Check(string? description, ShellFeatures features = ShellFeatures.UpdateOffer)
    {
        // The probe's port is released when FreePort returns and is taken again here by the
        // listener.
        var port = FreePort();
        using var server = new HttpListener { Prefixes = { $"http://127.0.0.1:{port}/" } };
        // Without a description nothing listens and the connection is refused.
        if (description is not null)
        {
            server.Start();
            // Answers a single request with the description as the body.
            _ = Task.Run(async () =>
            {
                var context = await server.GetContextAsync();
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(description));
                context.Response.Close();
            });
        }
        // A copy of the loaded options with the feature under test and LatestRelease aimed at the
        // local server; the loaded options stay unchanged.
        var tried = options with
        {
            Features = features,
            App = options.App with { LatestRelease = new Uri($"http://127.0.0.1:{port}/latest.json") },
        };
        await ShellUpdates.Check(tried, new DesktopPlatform(new Notifier(shown)));
    }

    private static int FreePort()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        using var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        return ((IPEndPoint)probe.LocalEndpoint).Port;
    }

    [Fact]
    public async Task ANewerReleaseIsAnnounced()
    {
        // The leading v is trimmed by ShellRelease.Latest before parsing.
        await Check("""{"version": "v99.0.0"}""");
        var (title, body, onClick) = Assert.Single(shown);
        Assert.Equal(options.Texts.UpdateAvailableTitle, title);
        Assert.Equal(options.Texts.UpdateAvailableBody, body);
        Assert.NotNull(onClick);
    }

    [Fact]
    public async Task TheRunningVersionIsNotAnnounced()
    {
        // Equal versions are not newer, since IsNewer needs latest > current.
        await Check($$"""{"version": "{{options.Version}}"}""");
        Assert.Empty(shown);
    }

    [Fact]
    public async Task WithoutUpdateOfferNothingIsRead()
    {
        await Check("""{"version": "99.0.0"}""", ShellFeatures.None);
        Assert.Empty(shown);
    }

    // Each bad answer ends in a log line, never in an exception or an announcement.
    [Theory]
    [InlineData("{not json")]
    [InlineData("[]")]
    [InlineData("""{"version": 2}""")]
    [InlineData("""{"version": "soon"}""")]
    [InlineData(null)]
    public async Task ABadOrMissingDescriptionAnnouncesNothing(string? description)
    {
        await Check(description);
        Assert.Empty(shown);
    }

    private class Notifier(List<(string, string, Action?)> shown) : IDesktopNotifier
    {
        public void Show(string title, string body, Action? onClick) => shown.Add((title, body, onClick));
    }
}
