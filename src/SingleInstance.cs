using System.Net.Sockets;
using System.Text;

namespace Lordador.NativeShell.Desktop;

/// <summary>
/// One window per app. <see cref="TryClaim"/> holds the lock for the life of the process; a
/// second launch sends its argument down the per-user socket and the caller quits.
/// </summary>
public static class SingleInstance
{
    //The socket sits under XDG_RUNTIME_DIR whenever that is set; otherwise the FolderName
    //directory is created owner-only, the same as the lock in it. Windows takes LocalAppData
    //unchanged.
    private const UnixFileMode OwnerOnly =
        UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute;

    /// <summary>
    /// Sentinel line for a bare launch. A payload that is literally "activate" also reaches the
    /// holder as null.
    /// </summary>
    private const string Activate = "activate";
    /// <summary>
    /// Kept in a static field so the handle stays open, and the lock held, until the process exits.
    /// </summary>
    private static FileStream? held;

    private static string Directory(ShellApp app)
    {
        var runtime = Environment.GetEnvironmentVariable("XDG_RUNTIME_DIR");
        // Windows ignores XDG_RUNTIME_DIR even when it is set.
        if (!OperatingSystem.IsWindows() && !String.IsNullOrEmpty(runtime) && System.IO.Directory.Exists(runtime))
            return runtime;
        var fallback = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            app.FolderName);
        if (OperatingSystem.IsWindows())
        {
            System.IO.Directory.CreateDirectory(fallback);
            return fallback;
        }
        //CreateDirectory applies umask and leaves an existing tree as it is; the chmod is
        //what keeps a looser first run from staying loose
        System.IO.Directory.CreateDirectory(fallback, OwnerOnly);
        File.SetUnixFileMode(fallback, OwnerOnly);
        return fallback;
    }

    /// <summary>
    /// The socket sits in the same directory as the lock, so both launches agree on it.
    /// </summary>
    private static string SocketPath(ShellApp app) => Path.Combine(Directory(app), app.Id + ".sock");

    public static bool TryClaim(ShellApp app, string payload)
    {
        try
        {
            // FileShare.None makes a second open fail with IOException while the holder lives. The
            // OS drops the lock when the process ends, so a crashed holder leaves no stale claim.
            held = new FileStream(
                Path.Combine(Directory(app), app.Id + ".lock"),
                FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            return true;
        }
        catch (IOException)
        {
            //Empty means “bring me up”; anything else is handed over as it is.
            Send(app, String.IsNullOrWhiteSpace(payload) ? Activate : payload.Trim());
            return false;
        }
    }

    private static void Send(ShellApp app, string text)
    {
        //The window being raised is still starting its own listener, so the connect retries a
        //couple of seconds' worth before the args are dropped on the floor.
        for (var attempt = 0; attempt < 20; attempt++)
        {
            try
            {
                using var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
                socket.Connect(new UnixDomainSocketEndPoint(SocketPath(app)));
                // The holder reads a single line, so only text before the first newline arrives.
                socket.Send(Encoding.UTF8.GetBytes(text + "\n"));
                return;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
    }

    public static void Listen(ShellApp app, Action<string?> received)
    {
        var path = SocketPath(app);
        var listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
        try
        {
            //A leftover only blocks the bind; the new holder owns the file now.
            File.Delete(path);
            listener.Bind(new UnixDomainSocketEndPoint(path));
            listener.Listen(4);
        }
        catch (Exception e) when (e is ArgumentException or SocketException or IOException or UnauthorizedAccessException)
        {
            //Neither a denied delete nor a failed bind is worth a startup exception. A peer's
            //connect is then simply refused, which the retry in Send already handles the same
            //way as a window that never listens.
            ShellLog.Write("single instance: a second launch cannot hand over (" + e.Message + ")");
            listener.Dispose();
            return;
        }
        // The accept loop runs for the life of the process and handles one client at a time.
        _ = Task.Run(async () =>
        {
            while (true)
            {
                Socket client = await listener.AcceptAsync();
                try
                {
                    using (client)
                    {
                        // Stops a client that connects but never sends a line from stalling later
                        // launches for more than 2 s.
                        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(2));
                        using var reader = new StreamReader(new NetworkStream(client), Encoding.UTF8);
                        var line = await reader.ReadLineAsync(timeout.Token);
                        // Runs on a thread-pool thread, not the UI thread.
                        received(line == Activate ? null : line);
                    }
                }
                catch (Exception e) when (e is IOException or OperationCanceledException or SocketException) { }
            }
        });
    }
}
