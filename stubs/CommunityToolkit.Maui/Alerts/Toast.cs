// Stand-in for CommunityToolkit.Maui's toasts: the phone stand-in prints a toast as one line of standard output.
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Alerts
{
    public class Toast : IToast
    {
        readonly string text;

        Toast(string text) => this.text = text;

        public static IToast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) => new Toast(message);

        public Task Show(CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            Console.Out.WriteLine($"[toast] {text}");
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Core
{
    public interface IToast
    {
        Task Show(CancellationToken token = default);
    }

    public enum ToastDuration
    {
        Short
    }
}
