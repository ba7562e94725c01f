// Stand-in for the game's server and CDN: `dotnet run --project stubs/Server -- [port] [dataDir]`.
using StubServer;

int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
string dir = args.Length > 1 ? args[1] : GameServer.FindDataDir(AppContext.BaseDirectory) ?? GameServer.FindDataDir(Environment.CurrentDirectory);
using var server = new GameServer(port, dir);
server.Start();
Console.WriteLine($"game server stand-in on {server.BaseUrl} (data {dir}); Ctrl+C stops it");
var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
stop.Wait();
