using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The tests share the setting, the log files and the screen: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UpdateManagerUI.Tests
{
    /// <summary>
    /// What the tests stand on: stand-in update information in a folder that the setting points at,
    /// a 64-bit system, and a person who answers the dialogs by pressing their buttons.
    /// </summary>
    internal static class Stand
    {
        public static readonly string InstallerLog = Path.Combine(Path.GetTempPath(), "ProductSetup.log");
        public static readonly string UpdaterLog = Path.Combine(Path.GetTempPath(), "UpdateManagerUI.log");

        /// <summary>
        /// The stand-in update server's folder, where the tests' App.config points the setting.
        /// </summary>
        public static readonly string Folder = new Uri(ConfigurationManager.AppSettings["UpdateServerUrl"]).LocalPath;

        static Stand()
        {
            // Mono's WinForms posts every thread's BackgroundWorker events through one control, made
            // on the thread that first needs one. Made here, it is the tests' thread, not the thread
            // of an Updater progress dialog, which ends with it, after which CheckForUpdateForm's
            // check would never end.
            new WindowsFormsSynchronizationContext().Dispose();

            // Mono keeps HKLM in the folder MONO_REGISTRY_PATH names; this key stands for 64-bit Windows.
            string registry = Path.Combine(Path.GetTempPath(), "UpdateManagerUI.Tests.registry");
            Directory.CreateDirectory(Path.Combine(registry, "LocalMachine", "software", "wow6432node", "microsoft"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
        }

        /// <summary>
        /// Lays the server's folder anew: updates.xml holding the entries, and the stand-in installer.
        /// </summary>
        public static void Server(string entries)
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "updates.xml"), "<updates>" + entries + "</updates>");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProductSetup.exe"), Path.Combine(Folder, "ProductSetup.exe"));
            File.Delete(InstallerLog);
        }

        /// <summary>
        /// The action text of each dialog that the last Answer answered, as it was when answered.
        /// </summary>
        public static readonly List<string> Texts = new List<string>();

        /// <summary>
        /// Runs the job while pressing the named buttons in turn on this thread's dialogs, each once it
        /// is shown and enabled. Returns what each answered dialog offered: its visible buttons' texts.
        /// A dialog left with nothing to press, or unanswered for 20 seconds, is closed as "unanswered".
        /// </summary>
        public static List<string> Answer(Action job, params string[] buttons)
        {
            List<string> offered = new List<string>();
            Queue<string> queue = new Queue<string>(buttons);
            DateTime deadline = DateTime.Now.AddSeconds(20);
            Texts.Clear();
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    // The progress dialogs live on threads of their own and are left alone.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray().Where(f => !f.InvokeRequired && f.Visible))
                    {
                        Control[] found = form.Controls.Find(queue.Count > 0 ? queue.Peek() : "", true);
                        if (found.Length == 1 && found[0].Visible && found[0].Enabled)
                        {
                            offered.Add(string.Join(" ", form.Controls.Find("panel1", false)[0].Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.Text)));
                            Texts.Add(form.Controls.Find("_actionLabel", true)[0].Text);
                            queue.Dequeue();
                            deadline = DateTime.Now.AddSeconds(20);
                            ((Button)found[0]).PerformClick();
                        }
                        else if (queue.Count == 0 || DateTime.Now > deadline)
                        {
                            offered.Add("unanswered");
                            form.Close();
                        }
                    }
                };
                timer.Start();
                job();
            }
            return offered;
        }
    }
}
