/*
 * Builds one WPF window for installing or uninstalling Pulseman, in which each page is a fresh set
 * of children in a single StackPanel that ends with a shared status line. The constructor picks
 * the default folder and the first page, and RunTest and RunUninstallTest then retarget or reshow
 * it for scripted runs. Page buttons and the uninstall page's Loaded handler hand their work to
 * Run, which calls into Program and moves to PageDone on success or leaves the error in the status
 * line.
 */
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
        readonly StackPanel panel = new StackPanel { Background = SystemColors.WindowBrush };
        readonly TextBlock status = new TextBlock();
        /// <summary>
        /// When true, PageUninstall can be shown without deleting anything.
        /// </summary>
        readonly bool selftest;
        string targetDir;

        public SetupWindow(bool uninstall = false, string targetDir = null, bool selftest = false)
        {
            this.selftest = selftest;
            // Without a folder argument, the target is a Pulseman folder under the user's local
            // application data.
            this.targetDir = targetDir ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pulseman");
            // The width stays at 480 while the height follows the panel.
            Window = new Window { Title = "Pulseman " + Build.Version, Width = 480, SizeToContent = SizeToContent.Height, Content = panel };
            Show(uninstall ? "PageUninstall" : "PageInstall");
        }

        /// <summary>/shot PageX file.png y /selftest PageX carpeta.</summary>
        public void RunTest(string[] args)
        {
            if (args[0] == "/selftest")
            {
                // The folder must be set before Show so that PageUninstall's status line names it.
                targetDir = args[2];
            }
            else
            {
                // ContentRendered comes after layout, so ActualWidth and ActualHeight are known by
                // then; at 96 DPI one unit is one pixel, and the casts drop any fraction.
                Window.ContentRendered += (s, e) =>
                {
                    // The panel sits at the window's top left corner so the picture holds the whole page.
                    var bitmap = new RenderTargetBitmap((int)panel.ActualWidth, (int)panel.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                    bitmap.Render(panel);
                    var png = new PngBitmapEncoder();
                    png.Frames.Add(BitmapFrame.Create(bitmap));
                    using (var file = File.Create(args[2]))
                    {
                        png.Save(file);
                    }
                    Window.Close();
                };
            }
            Show(args[1]);
        }

        /// <summary>/unselftest: uninstalls with nobody at the keyboard, then closes.</summary>
        public void RunUninstallTest()
        {
            Show("PageUninstall");
            // The window closes right after Uninstall whether it worked or not, so a failure only
            // reaches the status text.
            Window.Loaded += (s, e) => { Uninstall(); Window.Close(); };
        }

        /// <summary>Shows PageInstall, PageUninstall or PageDone, with its status line.</summary>
        void Show(string page, string text = "")
        {
            // The one status TextBlock is reused by every page, and clearing first frees it to be
            // added again, since a WPF element can have only one parent.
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
                    // ShowDialog returns a nullable bool, so cancelling leaves the ROM box as it
                    // was.
                    if (dialog.ShowDialog() == true)
                    {
                        rom.Text = dialog.FileName;
                    }
                };
                var install = new Button { Content = "Instalar" };
                // The folder comes from the text box at click time rather than from targetDir, so
                // an edited path is both installed to and named in the done text.
                install.Click += (s, e) => Run(() => Program.Install(rom.Text, dir.Text), "Pulseman se ha instalado en " + dir.Text);
                foreach (var child in new UIElement[] { new TextBlock { Text = "Carpeta:" }, dir, new TextBlock { Text = "ROM:" }, rom, pick, install })
                {
                    panel.Children.Add(child);
                }
            }
            else if (page == "PageUninstall")
            {
                // This replaces any text passed in.
                status.Text = "Desinstalando Pulseman de " + targetDir + "...";
                // Showing the page for a picture deletes nothing.
                if (!selftest)
                {
                    Window.Loaded += (s, e) => Uninstall();
                }
            }
            // PageDone adds nothing else, so it shows only this line; on the other pages it sits
            // last.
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
                // PageDone appears only when work returns, while an exception keeps the current
                // page and puts its message in the status line.
                Show("PageDone", done);
            }
            catch (Exception ex)
            {
                status.Text = ex.Message;
            }
        }
    }
}
