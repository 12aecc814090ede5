namespace Lordador.NativeShell.Desktop;

/// <summary>
/// The words the shell shows itself; they come from shell.json so that each app has its own.
/// </summary>
public record ShellTexts(
    string UpdateAvailableTitle,
    string UpdateAvailableBody,
    string UpdateReadyTitle,
    string UpdateReadyBody);
