namespace Lordador.NativeShell.Desktop;

/// <summary>
/// What the shell has to say goes to standard error, one time-stamped line at a time.
/// </summary>
public static class ShellLog
{
    public static void Write(string message) =>
        Console.Error.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}");
}
