// Starts the lobby and plays it from standard input, one user action a line, printing the screen after each.
using System;

if (args.Length != 1)
{
    Console.Error.WriteLine("usage: dotnet run --project example/Lobby -- BASE_URL");
    return 1;
}
GlobalVariable.matchServerUrl = args[0].TrimEnd('/');
LobbyScene lobby = new LobbyScene();
Console.WriteLine(lobby.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0) continue;
    Console.WriteLine("> " + line);
    Console.WriteLine(lobby.Do(line));
}
return 0;
