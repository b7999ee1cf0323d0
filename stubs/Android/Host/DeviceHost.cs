// The device host: plays Android's part for MobileTrack. It loads MobileTrack.dll, starts the app through the
// Android stand-in (StandIn.StartApp: the [Application] class, OnCreate, the MainLauncher activity on the UI thread)
// and reads commands from standard input, one a line; what the device records is printed as it happens ("* ...").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace DeviceHost
{
    public static class Device
    {
        const string Help = @"screen | s                 current activity, its visible views, dialogs, pending requests, notifications
tap <id|text|tag>          tap a view (id name from the layout, its text or tag) or a button of the open dialog
tap <id|text|tag> <n>      tap the n-th (from 1) of several such views, e.g. tap btnStopStatus 2: the second stop
long <id|text>             long tap
type <id> <text>           type into a field (replaces its text); enter <id>: the keyboard's action key
check <id> [on|off]        check / uncheck a check box, switch or radio button
pick <id> <n>              pick item n (from 0) of a spinner, list, grid or auto-complete field
menu [n]                   list the options menu / pick its item n
back                       the back key
drawer                     swipe the side drawer (burger menu) open or shut
grant | deny               answer the open permission request
phone <number> | phone     answer the phone-number picker (no number: backed out)
photo <file>               the camera's photo (answers an open camera request)
result ok|cancel           answer another activity result
scan <code>                a scanned barcode (Honeywell scanner, else the camera scanner, else an open camera preview)
gps <lat> <lon> [acc]      a GPS fix
battery <level> [charging] the battery level
net on|off|wifi            the network
push key=value ...         a Firebase push with that data (e.g. push tag=1 title=New body=Order); push token: a new token
notify <id>                tap a notification
wait <seconds>             let time pass for timers and workers
log on|off                 print the app's log lines here (else on stderr)
quit";
        static readonly object s_out = new object();
        static void Say(string s) { lock (s_out) Console.WriteLine(s); }

        public static int Main(string[] args)
        {
            string data = "data";
            for (int i = 0; i + 1 < args.Length; i += 2)
                switch (args[i])
                {
                    case "--data": data = args[i + 1]; break;
                    case "--manufacturer": StandIn.Manufacturer = args[i + 1]; break;
                    case "--model": StandIn.Model = args[i + 1]; break;
                    case "--android-id": StandIn.AndroidId = args[i + 1]; break;
                    case "--phone": StandIn.PhoneNumber = args[i + 1]; break;
                    case "--locale": StandIn.Locale = args[i + 1]; break;
                    case "--sdk": StandIn.SdkInt = int.Parse(args[i + 1]); break;
                    default: Console.Error.WriteLine("options: --data DIR --manufacturer NAME --model NAME --android-id ID --phone NUMBER --locale de_DE --sdk N"); return 2;
                }
            // The app keeps its database in SpecialFolder.Personal, on Android the app's files folder; Mono answers
            // it from HOME as it was at start-up, so the host runs itself again with HOME in the data folder.
            string files = Path.Combine(Path.GetFullPath(data), "files");
            if (Environment.GetEnvironmentVariable("HOME") != files)
            {
                Directory.CreateDirectory(files);
                var psi = new System.Diagnostics.ProcessStartInfo("mono", "--debug \"" + Assembly.GetEntryAssembly().Location + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\""))) { UseShellExecute = false };
                psi.EnvironmentVariables["HOME"] = files;
                var p = System.Diagnostics.Process.Start(psi);
                p.WaitForExit();
                return p.ExitCode;
            }
            StandIn.Output += l => Say("* " + l);
            AndroidEnvironment.UnhandledExceptionRaiser += (o, e) => Say("* uncaught: " + e.Exception);
            Start(Path.GetFullPath(data));
            Say("MobileTrack started (data " + StandIn.DataDir + "); 'help' lists the commands");
            Show();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "" || line.StartsWith("#")) continue;
                if (line == "quit" || line == "exit") break;
                try { Say(Do(line)); }
                catch (ArgumentException e) { Say("! " + e.Message); }
                catch (Exception e) { Say("! " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e)); }
            }
            Environment.Exit(0); // the app's worker threads would keep the process alive
            return 0;
        }

        // Starts the app on a data folder (a fresh one gives a first start) and lets it settle.
        public static void Start(string dataDir)
        {
            StandIn.DataDir = dataDir;
            StandIn.StartApp(Assembly.Load("MobileTrack"));
            StandIn.Run(() => LinkAppFolder(dataDir)); // once the app is created (StartApp posts it)
            Settle();
        }

        [System.Runtime.InteropServices.DllImport("libc")] static extern int symlink(string target, string link);
        [System.Runtime.InteropServices.DllImport("libc")] static extern int unlink(string path);

        // On a device the app's folder is /data/data/<package>, and the app opens its database there by that path
        // (backup, database update): that path is made a link to the data folder (a real folder there is left alone).
        static void LinkAppFolder(string dataDir)
        {
            string link = "/data/data/" + Application.Context?.PackageName;
            try
            {
                if (Application.Context == null) return;
                if (Directory.Exists(link) && (File.GetAttributes(link) & FileAttributes.ReparsePoint) == 0) return;
                Directory.CreateDirectory("/data/data");
                unlink(link);
                symlink(dataDir, link);
            }
            catch (Exception e) { Say("* no app folder link " + link + ": " + e.Message); }
        }

        // Waits until the UI thread and what it starts have done their work for now.
        public static void Settle(int ms = 400)
        {
            for (int i = 0; i < 3; i++)
            {
                StandIn.WaitIdle();
                // The speech engine answers its data check at once (CHECK_VOICE_DATA_PASS), as on a device.
                if (StandIn.PendingExternal?.Action == "android.speech.tts.engine.CHECK_TTS_DATA") StandIn.FeedActivityResult((Result)1, new Android.Content.Intent());
                System.Threading.Thread.Sleep(ms / 3);
            }
            StandIn.WaitIdle();
        }

        // Runs one command line and answers what it printed.
        public static string Do(string line)
        {
            string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string cmd = w[0], a1 = w.Length > 1 ? w[1] : null, rest = w.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : null;
            switch (cmd)
            {
                case "help": return Help;
                case "s": case "screen": return Screen();
                case "tap":
                    {
                        var b = DialogButton(rest);
                        if (b != null) { ViewHost.Tap(b); break; }
                        int k = rest.LastIndexOf(' '), n;
                        if (k > 0 && int.TryParse(rest.Substring(k + 1), out n) && n > 0 && Roots().All(r => ViewHost.Find(r, rest) == null)) { ViewHost.Tap(Find(rest.Substring(0, k), n)); break; }
                        ViewHost.Tap(Find(rest)); break;
                    }
                case "long": ViewHost.LongTap(Find(rest)); break;
                case "type": ViewHost.Type(Find(a1), w.Length > 2 ? w[2] : ""); break;
                case "enter": ViewHost.Enter(Find(a1)); break;
                case "check": ViewHost.Check(Find(a1), w.Length < 3 || w[2] != "off"); break;
                case "pick": ViewHost.Pick(Find(a1), int.Parse(w[2])); break;
                case "menu":
                    if (a1 == null) { string m = ViewHost.Menu(StandIn.CurrentActivity); return m == "" ? "(no menu items)" : m.TrimEnd('\n'); }
                    ViewHost.PickMenu(StandIn.CurrentActivity, int.Parse(a1)); break;
                case "back": StandIn.Back(); break;
                case "drawer": ViewHost.SwipeDrawer(StandIn.CurrentActivity.Window.DecorView); break;
                case "grant": case "deny":
                    if (StandIn.PendingPermission == null) return "no permission request is open";
                    StandIn.AnswerPermissions(cmd == "grant"); break;
                case "phone": Android.Gms.Auth.Api.Credentials.HintPicker.Answer(rest); break;
                case "photo":
                    {
                        string file = Path.GetFullPath(rest);
                        if (!File.Exists(file)) return "no such file: " + file;
                        var req = StandIn.PendingExternal;
                        if (req != null && req.Action == Android.Provider.MediaStore.ActionImageCapture)
                        {
                            if (req.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) is Android.Net.Uri out_) File.Copy(file, out_.Path, true);
                            StandIn.FeedActivityResult(Result.Ok, null);
                        }
                        StandIn.PhotoFile = file; break;
                    }
                case "result": StandIn.FeedActivityResult(a1 == "ok" ? Result.Ok : Result.Canceled, null); break;
                case "scan":
                    if (!Com.Honeywell.Aidc.BarcodeReader.Scan(rest) && !ZXing.Mobile.MobileBarcodeScanner.Scan(rest)
                        && !StandIn.FeedPreviewFrame((width, height) => PreviewFrame(rest, width, height))) return "no scanner is reading";
                    break;
                case "gps": StandIn.FeedLocation(D(w[1]), D(line.Split(' ')[2]), line.Split(' ').Length > 3 ? (float)D(line.Split(' ')[3]) : 5); break;
                case "battery": StandIn.SetBattery(int.Parse(a1), w.Length > 2 && w[2] == "charging"); break;
                case "net": StandIn.SetNetwork(a1 != "off", a1 == "wifi"); break;
                case "push":
                    {
                        if (rest == "token") { Firebase.Iid.FirebaseInstanceId.Instance.RefreshToken(); break; }
                        var d = (rest ?? "").Split(' ').Where(p => p.Contains('=')).ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));
                        if (!Firebase.Messaging.FirebaseMessaging.Push(d).Wait(30000)) return "the push is still being handled";
                        break;
                    }
                case "notify":
                    {
                        Notification n;
                        lock (StandIn.Notifications) StandIn.Notifications.TryGetValue(int.Parse(a1), out n);
                        if (n?.ContentIntent == null) return "no such notification with an action";
                        StandIn.Run(() => n.ContentIntent.Send()); break;
                    }
                case "wait": System.Threading.Thread.Sleep((int)(D(a1) * 1000)); break;
                case "log": StandIn.LogToOutput = a1 != "off"; break;
                default: return "unknown command; 'help' lists them";
            }
            Settle();
            return "ok";
        }

        // The camera's view of a code: a CODE 128 label drawn by ZXing.Net across an NV21 frame (black bars on white
        // in the luminance plane, neutral colour planes).
        static byte[] PreviewFrame(string code, int width, int height)
        {
            var bars = new ZXing.MultiFormatWriter().encode(code, ZXing.BarcodeFormat.CODE_128, width, height);
            var frame = new byte[width * height * 3 / 2];
            for (int i = 0; i < frame.Length; i++) frame[i] = i >= width * height ? (byte)128 : bars[i % width, i / width] ? (byte)0 : (byte)255;
            return frame;
        }

        static double D(string s) => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

        static Dialog TopDialog { get { lock (StandIn.Dialogs) return StandIn.Dialogs.LastOrDefault(); } }

        // A button of the open alert dialog, by its text or positive/negative/neutral.
        static View DialogButton(string key)
        {
            if (!(TopDialog is AlertDialog ad)) return null;
            int which = key == "positive" ? -1 : key == "negative" ? -2 : key == "neutral" ? -3 : 0;
            return ad.Buttons.Where(b => b.Key == which || string.Equals(b.Value.Text, key, StringComparison.OrdinalIgnoreCase)).Select(b => (View)b.Value).FirstOrDefault();
        }

        // The roots a user can reach: the open dialog's views when one is open, else the current activity's window.
        static IEnumerable<View> Roots()
        {
            var d = TopDialog;
            if (d != null) { if (d is AlertDialog ad && ad.View != null) yield return ad.View; yield return d.Window.DecorView; yield break; }
            var act = StandIn.CurrentActivity;
            if (act != null) yield return act.Window.DecorView;
        }

        public static View Find(string key, int n = 1) => Roots().Select(r => ViewHost.Find(r, key, n)).FirstOrDefault(v => v != null) ?? throw new ArgumentException("no visible view '" + key + "'" + (n > 1 ? " #" + n : ""));

        public static string Screen()
        {
            var sb = new StringBuilder();
            var act = StandIn.CurrentActivity;
            sb.Append("== ").Append(act == null ? "(no activity)" : act.GetType().FullName + " (" + act.LifecycleState + ")").Append('\n');
            if (act != null) sb.Append(ViewHost.Dump(act.Window.DecorView));
            Dialog[] ds;
            lock (StandIn.Dialogs) ds = StandIn.Dialogs.ToArray();
            foreach (var d in ds)
            {
                sb.Append("== dialog ").Append(d.Title);
                if (d is AlertDialog ad)
                {
                    if (!string.IsNullOrEmpty(ad.Message)) sb.Append(": ").Append(ad.Message.Replace("\n", "\\n"));
                    foreach (var b in ad.Buttons.OrderBy(b => b.Key)) sb.Append(" [").Append(b.Value.Text).Append(']');
                    sb.Append('\n');
                    if (ad.View != null) sb.Append(ViewHost.Dump(ad.View));
                }
                else sb.Append('\n');
                sb.Append(ViewHost.Dump(d.Window.DecorView));
            }
            var p = StandIn.PendingPermission;
            if (p != null) sb.Append("== permission request: ").Append(string.Join(", ", p.Permissions)).Append(" (grant | deny)\n");
            if (StandIn.PendingExternal != null) sb.Append("== waiting for a result: ").Append(StandIn.PendingExternal).Append('\n');
            lock (StandIn.Notifications) foreach (var n in StandIn.Notifications) sb.Append("== notification ").Append(n.Key).Append(": ").Append(n.Value).Append('\n');
            return sb.ToString().TrimEnd('\n');
        }

        static void Show() => Say(Screen());
    }
}
