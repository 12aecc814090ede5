/*
 * Shows Windows toasts and runs a caller's action on click: Show stores the action under a fresh
 * id carried in the toast arguments, and the activation handler maps that id back.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Toolkit.Uwp.Notifications;

namespace Lordador.NativeShell.Desktop
{
    /// <summary>Windows action-center toast notifications, with click routing.</summary>
    public class ToastNotifier : IDesktopNotifier
    {
        private const string ClickKey = "click";
        /// <summary>
        /// Filled only for toasts given an onClick; entries for toasts never clicked are kept.
        /// </summary>
        private readonly ConcurrentDictionary<string, Action> Clicks =
            new ConcurrentDictionary<string, Action>();
        private readonly ShellOptions Options;

        public ToastNotifier(ShellOptions options)
        {
            Options = options;
            // A click writes back "click=<id>"; route that id to its recorded action.
            ToastNotificationManagerCompat.OnActivated += activation =>
            {
                ToastArguments args = ToastArguments.Parse(activation.Argument);
                // TryRemove makes each action run at most once, even if activated again.
                if (args.TryGetValue(ClickKey, out var id) && Clicks.TryRemove(id, out var action))
                {
                    action();
                }
            };
        }

        public void Show(string title, string body, Action? onClick)
        {
            // Format "N" gives 32 hex digits with no hyphens.
            string id = Guid.NewGuid().ToString("N");
            if (onClick != null)
            {
                Clicks[id] = onClick;
            }
            new ToastContentBuilder()
                .AddArgument(ClickKey, id)
                .AddText(string.IsNullOrWhiteSpace(title) ? Options.App.Name : title)
                .AddText(body ?? string.Empty)
                .Show();
        }
    }
}
