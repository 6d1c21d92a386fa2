using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;

namespace penztardotnet.ProgressDialog
{
    /// <summary>What the progress window shows: the text line under the bar, a cancel button, a running bar without percent.</summary>
    public class ProgressDialogSettings
    {
        public bool ShowSubLabel, ShowCancelButton, ShowProgressBarIndeterminate;

        public ProgressDialogSettings(bool showSubLabel, bool showCancelButton, bool showProgressBarIndeterminate)
        {
            ShowSubLabel = showSubLabel;
            ShowCancelButton = showCancelButton;
            ShowProgressBarIndeterminate = showProgressBarIndeterminate;
        }
    }

    public class ProgressDialogResult
    {
        public bool Cancelled;
    }

    /// <summary>Runs a report's work on a BackgroundWorker behind a small modal progress window.</summary>
    public static class ProgressDialog
    {
        static Action<string> cimiro, sorir;
        static bool Wpf => Array.Exists(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == "PresentationFramework");

        /// <summary>
        /// Shows the window until work ends or is cancelled; an exception of the work is thrown
        /// again here, to the caller. Where WPF is not at hand (the data layer used outside the
        /// program, as by the tests) the work runs at once on the caller's thread.
        /// </summary>
        public static ProgressDialogResult Execute(object owner, string title, Action<BackgroundWorker, DoWorkEventArgs> work, ProgressDialogSettings settings = null)
        {
            if (Wpf) return Ablakban(owner, title, work, settings);
            var e = new DoWorkEventArgs(null);
            work(new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true }, e);
            return new ProgressDialogResult { Cancelled = e.Cancel };
        }

        static ProgressDialogResult Ablakban(object owner, string title, Action<BackgroundWorker, DoWorkEventArgs> work, ProgressDialogSettings settings)
        {
            settings = settings ?? new ProgressDialogSettings(true, true, false);
            var bw = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            var cim = new Label { Content = title };
            var bar = new ProgressBar { Height = 18, IsIndeterminate = settings.ShowProgressBarIndeterminate };
            var sor = new Label { Visibility = settings.ShowSubLabel ? Visibility.Visible : Visibility.Collapsed };
            var megse = new Button { Content = "Mégse", MinWidth = 80, HorizontalAlignment = HorizontalAlignment.Right, Visibility = settings.ShowCancelButton ? Visibility.Visible : Visibility.Collapsed };
            var panel = new StackPanel { Margin = new Thickness(10) };
            foreach (UIElement e in new UIElement[] { cim, bar, sor, megse }) panel.Children.Add(e);
            var ablak = new Window
            {
                Title = title, Content = panel, Width = 420, SizeToContent = SizeToContent.Height, ResizeMode = ResizeMode.NoResize,
                Owner = owner as Window, WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner
            };
            var eredmeny = new ProgressDialogResult();
            Exception hiba = null;
            megse.Click += (s, e) => bw.CancelAsync();
            ablak.Closing += (s, e) =>
            {
                // Closing the window asks the work to stop; it closes when the work has ended.
                if (!bw.IsBusy) return;
                e.Cancel = true;
                bw.CancelAsync();
            };
            ablak.Loaded += (s, e) => bw.RunWorkerAsync();
            bw.DoWork += (s, e) => work(bw, e);
            bw.ProgressChanged += (s, e) =>
            {
                bar.Value = e.ProgressPercentage;
                if (e.UserState is string szoveg) sor.Content = szoveg;
            };
            bw.RunWorkerCompleted += (s, e) =>
            {
                eredmeny.Cancelled = e.Cancelled;
                hiba = e.Error;
                ablak.Close();
            };
            cimiro = szoveg => cim.Dispatcher.BeginInvoke(new Action(() => cim.Content = szoveg));
            sorir = szoveg => sor.Dispatcher.BeginInvoke(new Action(() => sor.Content = szoveg));
            try
            {
                ablak.ShowDialog();
            }
            finally
            {
                cimiro = sorir = null;
            }
            if (hiba != null) ExceptionDispatchInfo.Capture(hiba).Throw();
            return eredmeny;
        }

        /// <summary>
        /// Reports percent and "text current/total" unless the user cancelled; then it marks the
        /// work cancelled and gives true, so the loop can stop.
        /// </summary>
        public static bool ReportWithCancellationCheck(BackgroundWorker bw, DoWorkEventArgs e, int percent, string text, int current, int total)
        {
            if (bw.CancellationPending)
            {
                e.Cancel = true;
                return true;
            }
            bw.ReportProgress(percent, text + " " + current + "/" + total);
            return false;
        }

        /// <summary>Text line under the bar of the open progress window (from any thread).</summary>
        public static void setLabelContents(string szoveg) => sorir?.Invoke(szoveg);

        /// <summary>Title above the bar of the open progress window (from any thread).</summary>
        public static void setBarTitle(string szoveg) => cimiro?.Invoke(szoveg);
    }
}
