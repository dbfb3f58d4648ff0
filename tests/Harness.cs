using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using SQLite;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One server stand-in for the run, on a free local port; its console is kept to read SMS codes.</summary>
public static class Backend
{
    /// <summary>
    /// Assigned only after the first Restart; Restart itself does not read it.
    /// </summary>
    public static readonly string Url;
    static readonly StringBuilder console = new StringBuilder();
    /// <summary>
    /// One file per test process, deleted at process exit; Restart passes the same path again,
    /// which Job03 relies on to find its user after a restart.
    /// </summary>
    static readonly string state = Path.Combine(Path.GetTempPath(), "hanzi-server-" + Environment.ProcessId + ".json");
    static readonly int port;
    static StubServer server;
    static int phones;

    static Backend()
    {
        // Binding to port 0 lets the system pick a free port; the probe is stopped at once and the
        // number is kept for every server this run starts.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(state);
        Restart();
        Url = "http://127.0.0.1:" + port;
    }

    /// <summary>Stops the server stand-in, if it runs, and starts a new one on the same port and state file.</summary>
    public static void Restart()
    {
        server?.Stop();
        // Synchronized lets server threads append to the console concurrently; the code lifetime
        // is the CodeLifetimeSeconds that ErrorPathTests.Expire sleeps past.
        server = new StubServer(Path.Combine(AppContext.BaseDirectory, "data.json"), TextWriter.Synchronized(new StringWriter(console)), TimeSpan.FromSeconds(CodeLifetimeSeconds), state);
        server.Start(port);
    }

    public const int CodeLifetimeSeconds = 3;

    /// <summary>A phone number no test has used yet.</summary>
    public static string NewPhone() { return "137" + (Environment.ProcessId % 10000).ToString("D4") + Interlocked.Increment(ref phones).ToString("D4"); }

    public static string Code(string phone, string type)
    {
        // The last matching line wins, so after a resend the newest code is returned; Last throws
        // when no code for this phone and type has been printed. The type is the word the code
        // request sent: regist, findpwd or BindMobile.
        lock (console) return Regex.Matches(console.ToString(), "SMS " + phone + " " + type + @": (\d{6})").Last().Groups[1].Value;
    }

    /// <summary>Registers a phone user through the API, as another device would.</summary>
    /// <returns>The new user's id.</returns>
    public static string Register(string phone, string nickName, string password)
    {
        // The code request comes first because Code reads the code that this request printed.
        Post("/Api/v1/LoginAndRegist/Getyzm", "{\"userName\":\"" + phone + "\",\"type\":\"regist\"}");
        string reply = Post("/Api/v1/LoginAndRegist/Register", "{\"nickName\":\"" + nickName + "\",\"userName\":\"" + phone + "\",\"pwd\":\"" + password + "\",\"yzm\":\"" + Code(phone, "regist") + "\",\"Phone\":\"" + phone + "\"}");
        // A reply without a numeric UserId gives an empty string rather than an exception.
        return Regex.Match(reply, "\"UserId\":\"(\\d+)\"").Groups[1].Value;
    }

    /// <summary>Binds a WeChat identity to a new phone user through the API.</summary>
    public static void Bind(string phone, string openId, string nickName)
    {
        Post("/Api/v1/LoginAndRegist/Getyzm", "{\"userName\":\"" + phone + "\",\"type\":\"BindMobile\"}");
        Post("/Api/v1/LoginAndRegist/BindMobile", "{\"phone\":\"" + phone + "\",\"yzm\":\"" + Code(phone, "BindMobile") + "\",\"loginType\":\"WX\",\"identity\":\"" + openId + "\",\"nickName\":\"" + nickName + "\",\"headImg\":\"\"}");
    }

    public static string Post(string path, string json)
    {
        using var client = new HttpClient();
        // Blocks on Result and returns the body whatever the status code, so a failed call shows
        // only in what the caller finds in the reply.
        return client.PostAsync(Url + path, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
    }
}

/// <summary>The Player run as a user runs it: a process that reads commands and prints what it shows.</summary>
public sealed class Player : IDisposable
{
    public string DataFolder { get; }
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    /// <summary>
    /// How many Do calls have run; each adds exactly one sync marker to the output.
    /// </summary>
    int syncs;

    /// <summary>
    /// Only folders this class created are listed, and they are deleted at process exit rather than
    /// at Dispose, so a later Player can reopen a disposed one's folder.
    /// </summary>
    static readonly List<string> folders = new List<string>();

    static Player()
    {
        AppDomain.CurrentDomain.ProcessExit += (s, e) => folders.ForEach(f => Directory.Delete(f, true));
    }

    public Player(string dataFolder = null, string args = "", string openId = "wx-openid")
    {
        if (dataFolder == null) lock (folders) folders.Add(dataFolder = Directory.CreateTempSubdirectory("hanzi-").FullName);
        DataFolder = dataFolder;
        // Goes up from the test output folder bin/<config>/<framework> to the repository root and
        // reuses the config name, so tests/bin/Debug/net10.0 runs
        // stubs/Player/bin/Debug/net10.0/Player.dll.
        string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
        var info = new ProcessStartInfo("dotnet", Path.Combine(root, "stubs/Player/bin", config, "net10.0/Player.dll") + " " + args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardInputEncoding = new UTF8Encoding(false),
            StandardOutputEncoding = Encoding.UTF8,
        };
        info.Environment["HANZI_SERVER"] = Backend.Url;
        info.Environment["WX_API_HOST"] = Backend.Url;
        info.Environment["HANZI_DATA"] = DataFolder;
        info.Environment["WX_OPENID"] = openId;
        process = Process.Start(info);
        // Output and error go into one buffer under the same lock, so Do and Output see both
        // interleaved.
        process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    public string Output { get { lock (output) return output.ToString(); } }

    /// <summary>Types the commands and returns what the Player printed while running them.</summary>
    public string Do(params string[] commands)
    {
        int start = Output.Length;
        foreach (var command in commands) process.StandardInput.WriteLine(command);
        // The Player echoes this as a line that is exactly > wait 0; once the output holds as many
        // such lines as Do has been called, every command before it has been handled. Commands
        // such as wait 0.1 do not match the anchored pattern.
        process.StandardInput.WriteLine("wait 0");
        process.StandardInput.Flush();
        string marker = "> wait 0";
        int expected = ++syncs;
        var clock = Stopwatch.StartNew();
        while (Regex.Matches(Output, "^" + marker + "\r?$", RegexOptions.Multiline).Count < expected)
        {
            // Gives up after 60 seconds or when the process has exited, putting the whole output
            // in the message.
            if (process.HasExited || clock.Elapsed > TimeSpan.FromSeconds(60)) throw new Exception("the Player stopped answering:\n" + Output);
            Thread.Sleep(20);
        }
        return Output.Substring(start);
    }

    public string Show() { return Do("show"); }

    /// <summary>The splash, then Home.</summary>
    public string Start() { return Do("wait 8.6", "show"); }

    public void LogIn(string phone, string password)
    {
        // Does not wait for the server's answer; LoggedIn adds wait 0.1 after it.
        Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "type Login/account " + phone, "type Login/password " + password, "click Login/loginBtn");
    }

    /// <summary>A row of the local user table, read from the working database.</summary>
    public string Row(int id)
    {
        using var db = new SQLiteConnection(Path.Combine(DataFolder, "DynamicDb.db"));
        // Opens its own connection on each call and reads the Status text of the user row with
        // that ID.
        return db.ExecuteScalar<string>("select Status from user where ID = ?", id);
    }

    public void SetRow(int id, string status)
    {
        using var db = new SQLiteConnection(Path.Combine(DataFolder, "DynamicDb.db"));
        // Insert or replace creates the row if it is missing; tests call this after Dispose, while
        // no Player has the database open.
        db.Execute("insert or replace into user (ID, Status) values (?, ?)", id, status);
    }

    /// <summary>The screens the last show in this output printed, in order.</summary>
    public static string[] Screens(string output)
    {
        // Throws when the output holds no > show; only the last show counts, so screens listed by
        // earlier shows in the same output are ignored.
        string last = output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
        return Regex.Matches(last, @"^\[screen\] (\S+)", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    }

    public void Dispose()
    {
        // Sends quit, then closes input; a Player still running after 10 seconds is killed. The
        // data folder stays for reuse.
        if (!process.HasExited)
        {
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Close();
            if (!process.WaitForExit(10000)) process.Kill();
        }
    }
}
