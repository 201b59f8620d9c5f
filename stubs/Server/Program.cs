// Stand-in for the game's server (memory only), not the real server.
var address = args.Length > 0 ? args[0] : "http://127.0.0.1:18080/";
using var server = new GameServer(address);
server.Start();
Console.WriteLine($"Server stand-in listening on {address}");
Thread.Sleep(Timeout.Infinite);
