using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows;

namespace PulsemanSetup
{
    internal static class Program
    {
        /// <summary>
        /// WPF windows require a single-threaded apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // El exe se llama "Desinstalar.exe" cuando el instalador lo deja en la carpeta.
            string exeName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
            // Either the flag or the renamed exe alone forces uninstall mode.
            bool forcedUninstall = args.Any(a => a.Equals("/uninstall", StringComparison.OrdinalIgnoreCase))
                                   || exeName.Equals("Desinstalar", StringComparison.OrdinalIgnoreCase);

            // --- Prueba automatizada de desinstalación ---------------------------
            // Pulseman-Desinstalar.exe /unselftest <carpetaTemporal>
            if (args.Length >= 2 && args[0] == "/unselftest")
            {
                var appT = new Application();
                var wT = new SetupWindow(selftest: true, targetDir: args[1]);
                wT.RunUninstallTest();
                appT.Run(wT.Window);
                return 0;
            }

            // --- Modos de prueba automatizados ----------------------------------
            // Pulseman-Setup.exe /shot PageX
            // Pulseman-Setup.exe /selftest PageX
            if (args.Length >= 3 && (args[0] == "/shot" || args[0] == "/selftest"))
            {
                var app = new Application();
                var win = new SetupWindow(selftest: args[0] == "/shot" && args[1] == "PageUninstall");
                win.RunTest(args);
                app.Run(win.Window);
                return 0;
            }

            // Primer argumento que NO empieza por '/': ruta indicada por línea de comandos.
            string targetDir = args.FirstOrDefault(a => !a.StartsWith("/"));

            // Relaunches only when no path was given; the copy receives the folder as an argument,
            // so it skips this branch instead of relaunching again.
            if (forcedUninstall && targetDir == null)
            {
                // Volver a lanzarnos desde fuera de la carpeta de instalación (no se puede borrar a sí mismo).
                targetDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // The fixed name with overwrite replaces any copy left by an earlier run.
                string temp = Path.Combine(Path.GetTempPath(), "Pulseman-Desinstalar.exe");
                try
                {
                    File.Copy(Assembly.GetExecutingAssembly().Location, temp, overwrite: true);
                    // The path is quoted so folders with spaces stay one argument, and /uninstall
                    // is passed because the temp copy's name is not "Desinstalar".
                    var psi = new ProcessStartInfo(temp, "/uninstall \"" + targetDir + "\"") { UseShellExecute = false };
                    Process.Start(psi);
                    // Exiting at once lets the original exe in the install folder be deleted.
                    return 0;
                }
                catch { /* si falla la copia, se desinstala desde aquí mismo */ }
            }

            var app2 = new Application();
            var window = new SetupWindow(forcedUninstall, targetDir);
            app2.Run(window.Window);
            return 0;
        }

        /// <summary>The file's SHA-1, in Build.RomSha1's format.</summary>
        internal static string Sha1(string path)
        {
            using (var sha = SHA1.Create())
            using (var file = File.OpenRead(path))
            {
                return BitConverter.ToString(sha.ComputeHash(file)).Replace("-", "").ToLowerInvariant();
            }
        }

        /// <summary>Copia la ROM y el desinstalador; otra ROM no escribe nada.</summary>
        internal static void Install(string rom, string dir)
        {
            if (Sha1(rom) != Build.RomSha1)
            {
                throw new InvalidDataException("La ROM no es la esperada.");
            }
            Directory.CreateDirectory(dir);
            File.Copy(rom, Path.Combine(dir, "Pulseman.md"), overwrite: true);
            File.Copy(Assembly.GetExecutingAssembly().Location, Path.Combine(dir, "Desinstalar.exe"), overwrite: true);
        }

        /// <summary>Borra lo que deja Install, y la carpeta si queda vacía.</summary>
        internal static void Uninstall(string dir)
        {
            File.Delete(Path.Combine(dir, "Pulseman.md"));
            File.Delete(Path.Combine(dir, "Desinstalar.exe"));
            if (!Directory.EnumerateFileSystemEntries(dir).Any())
            {
                Directory.Delete(dir);
            }
        }
    }
}
