/*
 * Runs the installer end to end inside the test process. MirrorServer is created once, on first
 * use: it picks a free loopback port, writes an empty mirror list, starts the Python script in
 * serve mode, waits for the port and points http_proxy at it. Its helpers build mirror trees,
 * build game folders holding pk3 zips, and read pk3 contents back. Wizard queues condition/action
 * steps, then Run resets Program's static state and calls Program.Main through reflection. A
 * WinForms timer answers open dialogs, enforces the time limit and runs the next ready step. The
 * assembly attribute makes tests run one at a time, which the shared Program statics and single
 * server depend on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MBInstaller.Tests
{
    /// <summary>
    /// The mirror-list stand-in from stubs/, started once for the test run; it serves Root over
    /// HTTP and answers the mirror list from a file that SetMirrors rewrites.
    /// </summary>
    public sealed class MirrorServer
    {
        /// <summary>
        /// Static initializers run in textual order, so Repo is set before Instance is built, and
        /// the constructor's Python call needs Repo as its working directory.
        /// </summary>
        public static readonly string Repo = FindRepo();
        public static readonly MirrorServer Instance = new MirrorServer();
        public readonly int Port;
        /// <summary>
        /// Field initializers run before the constructor body, so Root already exists when list is
        /// built from it.
        /// </summary>
        public readonly string Root = NewDir("mirrors");
        private readonly string list;

        private MirrorServer()
        {
            Port = FreePort();
            list = Path.Combine(Root, "mirrors.json");
            // With no arguments this writes "[]", so the list file exists before the server
            // process starts.
            SetMirrors();
            Process p = Python("serve", Port.ToString(), list, Root);
            // Kills the server when the test domain unloads; exceptions are ignored, for example
            // when the process has already exited.
            AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { p.Kill(); } catch { } };
            WaitForPort(Port);
            // Sets http_proxy for this process to the server, so HTTP clients that read the
            // variable send their requests there.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
        }

        public static void WaitForPort(int port)
        {
            // Tries up to 100 connections 100 ms apart, about 10 s in all, and returns quietly
            // even if none succeeds.
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; } catch (SocketException) { Thread.Sleep(100); }
            }
        }

        public static int FreePort()
        {
            // Port 0 lets the OS choose a free port; the listener is stopped so the server can
            // bind the same number.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static string NewDir(string name)
        {
            // Gives a path like %TEMP%/mbtests/name-<32 hex digits>, so repeated calls never
            // collide.
            string dir = Path.Combine(Path.GetTempPath(), "mbtests", name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static Process Python(params string[] args)
        {
            // Each argument is wrapped in double quotes, and the relative script path resolves
            // because the working directory is Repo.
            ProcessStartInfo psi = new ProcessStartInfo("python3", "stubs/mirrorlist.py " + string.Join(" ", args.Select(a => "\"" + a + "\"")));
            psi.WorkingDirectory = Repo;
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            Process p = Process.Start(psi);
            // Reading the redirected stderr asynchronously and discarding it keeps the pipe from
            // filling up and blocking the child process.
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            return p;
        }

        /// <summary>Builds a mirror named name under Root from "top/archive/file=content" entries.</summary>
        public string Mirror(string name, string version, params string[] files)
        {
            string src = NewDir("src");
            foreach (string f in files)
            {
                // "top/archive/file=content" splits into a relative path and its text; only the
                // first two pieces are used.
                string[] kv = f.Split('=');
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(src, kv[0])));
                File.WriteAllText(Path.Combine(src, kv[0]), kv[1]);
            }
            string dst = Path.Combine(Root, name);
            Process p = Python("make", src, dst, version);
            // Waits for make to finish, so the mirror is complete on disk before its URL is
            // returned.
            p.WaitForExit();
            return "http://127.0.0.1:" + Port + "/" + name;
        }

        /// <summary>Each entry: sid, method, url[, login, password].</summary>
        public void SetMirrors(params string[][] mirrors)
        {
            // For example, {"s1","http","u"} becomes
            // [{"sid":"s1","method":"http","url":"u","mbversion":"9.9"}]; a five-item entry also
            // adds login and password.
            File.WriteAllText(list, "[" + string.Join(",", mirrors.Select(m =>
                "{\"sid\":\"" + m[0] + "\",\"method\":\"" + m[1] + "\",\"url\":\"" + m[2] + "\",\"mbversion\":\"9.9\"" +
                (m.Length > 3 ? ",\"login\":\"" + m[3] + "\",\"password\":\"" + m[4] + "\"" : "") + "}")) + "]");
        }

        /// <summary>A game folder with GameData, holding pk3s given as "MBII/x.pk3:entry=content:...".</summary>
        public static string Game(params string[] pk3s)
        {
            string game = NewDir("game");
            Directory.CreateDirectory(Path.Combine(game, "GameData"));
            foreach (string pk3 in pk3s)
            {
                // "MBII/x.pk3:a.txt=hi" becomes GameData/MBII/x.pk3 holding entry a.txt with text
                // "hi"; because of the split on ':', entry names and contents cannot contain a
                // colon.
                string[] parts = pk3.Split(':');
                string path = Path.Combine(game, "GameData", parts[0]);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (ZipOutputStream zip = new ZipOutputStream(File.Create(path)))
                {
                    foreach (string entry in parts.Skip(1))
                    {
                        string[] kv = entry.Split('=');
                        zip.PutNextEntry(new ZipEntry(kv[0]));
                        byte[] data = Encoding.ASCII.GetBytes(kv[1]);
                        zip.Write(data, 0, data.Length);
                    }
                }
            }
            return game;
        }

        /// <summary>A pk3's entries as "name=content", sorted.</summary>
        public static string[] Contents(string pk3)
        {
            // Keeps only file entries and sorts them ordinally, so tests can compare the result to
            // a fixed array.
            using (ZipFile zip = new ZipFile(pk3))
                return zip.Cast<ZipEntry>().Where(e => e.IsFile)
                    .Select(e => e.Name + "=" + new StreamReader(zip.GetInputStream(e)).ReadToEnd())
                    .OrderBy(x => x, StringComparer.Ordinal).ToArray();
        }

        private static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries until it finds stubs/mirrorlist.py. TrimEnd makes
            // GetDirectoryName go up one level instead of only removing a trailing slash.
            while (!File.Exists(Path.Combine(dir, "stubs", "mirrorlist.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }

    /// <summary>
    /// Runs Program.Main as a user would and works through steps from a timer inside its message
    /// loop: a step runs once its condition holds; message boxes are answered and recorded.
    /// </summary>
    public class Wizard
    {
        /// <summary>
        /// A FIFO queue in which only the head is checked on each tick, so steps run strictly in
        /// order and a later step waits even if it is already ready.
        /// </summary>
        private readonly Queue<KeyValuePair<Func<bool>, Action>> steps = new Queue<KeyValuePair<Func<bool>, Action>>();
        /// <summary>
        /// Records each dialog in the order seen: the message text for message boxes, or the form's
        /// type name for any other form.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Button text to press in message boxes; when it is missing, OK or No is pressed instead.
        /// </summary>
        public string Answer = "OK";
        private bool TimedOut;

        public Wizard When(Func<bool> ready, Action act)
        {
            steps.Enqueue(new KeyValuePair<Func<bool>, Action>(ready, act));
            return this;
        }

        public Wizard Do(Action act)
        {
            return When(() => true, act);
        }

        public Wizard Click(Func<Control> page, string button)
        {
            // page is a Func so it is read on every tick and sees whatever Program holds at that
            // moment, not its value when the step was queued.
            return When(() => page().Visible && Get<Button>(page(), button).Enabled, () => Get<Button>(page(), button).PerformClick());
        }

        public static T Get<T>(object owner, string field)
        {
            // Reads a public or non-public instance field by name; if the name is wrong, GetField
            // returns null and the call throws.
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>Welcome, licence accepted, the folder typed with the method chosen, then Next.</summary>
        public Wizard ToFolder(string game, bool ftp = false)
        {
            Click(() => Program.Welcome, "btnNext");
            Do(() => Get<CheckBox>(Program.License, "cbAccept").Checked = true);
            Click(() => Program.License, "btnNext");
            Do(() =>
            {
                Get<TextBox>(Program.FolderSelect, "txtPath").Text = game;
                Get<RadioButton>(Program.FolderSelect, ftp ? "rbFtp" : "rbHttp").Checked = true;
            });
            // Returns the Wizard, like Click, so more steps can be chained after the folder page.
            return Click(() => Program.FolderSelect, "btnNext");
        }

        public void Run(int seconds = 60)
        {
            // Touching Instance makes the server start before Main runs.
            object unused = MirrorServer.Instance;
            // Resets Program's statics so state left by an earlier test cannot leak into this run.
            Program.bClosedMessage = false;
            Program.bSave = false;
            Program.resData = new ResumeData();
            Program.remMBVersion = null;
            Program.nuFreeFiles = new ManMaker.Manifest.FreeFile[0];
            Program.delArchives = new ManMaker.Manifest.ManifestArchive[0];
            Program.delFreeFiles = new ManMaker.Manifest.FreeFile[0];
            Stopwatch clock = Stopwatch.StartNew();
            System.Windows.Forms.Timer timer = null;
            EventHandler tick = null;
            // A timer doesn't tick while its own handler runs, so each action gets a new one and
            // steps go on inside the modal loops and DoEvents loops that the action starts.
            Action arm = () =>
            {
                timer = new System.Windows.Forms.Timer();
                timer.Interval = 20;
                timer.Tick += tick;
                timer.Start();
            };
            Action<Action> act = a =>
            {
                // The new timer is armed before the action runs, so ticks continue even when the
                // action opens a modal dialog; the old timer is disposed only afterwards.
                System.Windows.Forms.Timer old = timer;
                old.Stop();
                arm();
                a();
                old.Dispose();
            };
            tick = (s, e) =>
            {
                // Takes a snapshot with ToArray, because closing or clicking a form changes
                // OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (f is frmMain || !f.Visible)
                        continue;
                    // Forms with a msgbox_text field count as message boxes; any other form gets
                    // no buttons, so b is null and the form is closed.
                    string text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic) != null ? Get<string>(f, "msgbox_text") : f.GetType().Name;
                    Messages.Add(text);
                    Button[] buttons = text == f.GetType().Name ? new Button[0] : Get<Button[]>(f, "buttons");
                    // With Answer "Yes" and buttons Yes/No, Yes is clicked; with Answer "Retry"
                    // and no such button, OK or No is clicked.
                    Button b = buttons.FirstOrDefault(x => x != null && x.Text == Answer) ?? buttons.FirstOrDefault(x => x != null && (x.Text == "OK" || x.Text == "No"));
                    act(() => { if (b != null) b.PerformClick(); else f.Close(); });
                    // Handles one dialog per tick; the timeout and the step queue wait for the
                    // next tick.
                    return;
                }
                // TimedOut makes the shutdown happen only once, even though later ticks may still
                // arrive.
                if (clock.Elapsed.TotalSeconds > seconds && !TimedOut)
                {
                    TimedOut = true;
                    Program.bClosedMessage = true;
                    Program.Shutdown = true;
                    Application.Exit();
                }
                // The head step runs only when its condition returns true, and act re-arms the
                // timer first.
                if (steps.Count > 0 && steps.Peek().Key())
                    act(steps.Dequeue().Value);
            };
            arm();
            // Main is static, non-public and takes no arguments; Invoke returns when its message
            // loop ends.
            typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            timer.Stop();
            timer.Dispose();
            for (int i = 0; i < 5; i++)
                Application.DoEvents(); // takes the quit messages that Main's Application.Exit calls leave
            // Checked only after Main returns, so a timed-out run still shuts down before the test
            // fails.
            Xunit.Assert.False(TimedOut, "The wizard was still running after " + seconds + " s.");
        }
    }
}
