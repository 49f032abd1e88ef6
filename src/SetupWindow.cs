using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PulsemanSetup
{
    /// <summary>The setup window: one panel whose children change with the page.</summary>
    internal sealed class SetupWindow
    {
        public readonly Window Window;
        readonly StackPanel panel = new StackPanel();
        readonly TextBlock status = new TextBlock();
        readonly bool selftest;
        string targetDir;

        public SetupWindow(bool uninstall = false, string targetDir = null, bool selftest = false)
        {
            this.selftest = selftest;
            this.targetDir = targetDir ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pulseman");
            Window = new Window { Title = "Pulseman " + Build.Version, Width = 480, SizeToContent = SizeToContent.Height, Content = panel };
            Show(uninstall ? "PageUninstall" : "PageInstall");
        }

        /// <summary>Shows PageInstall, PageUninstall or PageDone, with its status line.</summary>
        void Show(string page, string text = "")
        {
            panel.Children.Clear();
            status.Text = text;
            if (page == "PageInstall")
            {
                var dir = new TextBox { Text = targetDir };
                var rom = new TextBox();
                var pick = new Button { Content = "Elegir..." };
                pick.Click += (s, e) =>
                {
                    var dialog = new Microsoft.Win32.OpenFileDialog();
                    if (dialog.ShowDialog() == true)
                    {
                        rom.Text = dialog.FileName;
                    }
                };
                var install = new Button { Content = "Instalar" };
                install.Click += (s, e) => Run(() => Program.Install(rom.Text, dir.Text), "Pulseman se ha instalado en " + dir.Text);
                foreach (var child in new UIElement[] { new TextBlock { Text = "Carpeta:" }, dir, new TextBlock { Text = "ROM:" }, rom, pick, install })
                {
                    panel.Children.Add(child);
                }
            }
            else if (page == "PageUninstall")
            {
                status.Text = "Desinstalando Pulseman de " + targetDir + "...";
                // Showing the page for a picture deletes nothing.
                if (!selftest)
                {
                    Window.Loaded += (s, e) => Uninstall();
                }
            }
            panel.Children.Add(status);
        }

        /// <summary>PageUninstall's step.</summary>
        void Uninstall() => Run(() => Program.Uninstall(targetDir), "Pulseman se ha desinstalado de " + targetDir);

        /// <summary>Does a page's work, then shows PageDone with its text, or the error on the page.</summary>
        void Run(Action work, string done)
        {
            try
            {
                work();
                Show("PageDone", done);
            }
            catch (Exception ex)
            {
                status.Text = ex.Message;
            }
        }
    }
}
