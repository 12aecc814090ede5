using Avalonia;
using Avalonia.Controls;

namespace Lordador.NativeShell.Desktop;

/// <summary>
/// The app's one window: a web view on its pages, back where the user left it.
/// </summary>
public class ShellWindow : Window
{
    private readonly NativeWebView web;
    private readonly string dataDirectory;

    public ShellWindow(ShellOptions options, Uri page)
    {
        Title = options.App.Name;
        web = new NativeWebView { Source = page };
        Content = web;
        //DoNotVerify: otherwise the path is "" while ~/.local/share does not exist yet.
        dataDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            options.App.FolderName);
        // WindowBounds.Save does not create the folder.
        Directory.CreateDirectory(dataDirectory);
        if (WindowBounds.Load(dataDirectory) is { } bounds)
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            Position = new PixelPoint(bounds.X, bounds.Y);
            Width = bounds.Width;
            Height = bounds.Height;
            if (bounds.Maximized)
                WindowState = WindowState.Maximized;
        }
        Closing += (_, _) => Remember();
    }

    /// <summary>
    /// Brings the window up, on the given page when there is one.
    /// </summary>
    public void Reveal(Uri? page)
    {
        if (page is not null)
            web.Navigate(page);
        if (WindowState == WindowState.Minimized)
            WindowState = WindowState.Normal;
        Show();
        Activate();
    }

    public void Remember() =>
        new WindowBounds(Position.X, Position.Y, ClientSize.Width, ClientSize.Height,
            WindowState == WindowState.Maximized).Save(dataDirectory);
}
