// Starts the server stand-in: dotnet run --project stubs/Server [-- --port 5080] [--state FILE]
// Settings: HANZI_PORT (default 5080), SMS_CODE_TTL in seconds (default 300). --state: the file that keeps
// users and play counts across restarts (none: they live in memory only).
int port = int.Parse(args.SkipWhile(a => a != "--port").Skip(1).FirstOrDefault() ?? Environment.GetEnvironmentVariable("HANZI_PORT") ?? "5080");
string state = args.SkipWhile(a => a != "--state").Skip(1).FirstOrDefault();
int ttl = int.Parse(Environment.GetEnvironmentVariable("SMS_CODE_TTL") ?? "300");
Console.OutputEncoding = System.Text.Encoding.UTF8;
var server = new StubServer(Path.Combine(AppContext.BaseDirectory, "data.json"), TextWriter.Synchronized(Console.Out), TimeSpan.FromSeconds(ttl), state);
server.Start(port);
Thread.Sleep(Timeout.Infinite);
