using System;
using UnityEngine;

// Starts the game, then reads one command a line and prints what the screen shows after it.
World.Start();
Console.WriteLine(World.Screen());
string line;
while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    World.Command(line);
    Console.WriteLine(World.Screen());
}
