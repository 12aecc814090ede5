/*
 * Contract for showing a titled desktop notification, with a nullable click callback.
 */
using System;

namespace Lordador.NativeShell.Desktop;

public interface IDesktopNotifier
{
    void Show(string title, string body, Action? onClick);
}
