// The start: signs in as the person of stubs/social.json named first (1000000001 by default), keeps
// persistentDataPath in the folder named second, and reads the host's commands until input ends.
using System;
using System.IO;

string fbid = args.Length > 0 ? args[0] : "1000000001";
string dataPath = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "projector-data");
Host.Start(fbid, dataPath);
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Host.Execute(line);
}
