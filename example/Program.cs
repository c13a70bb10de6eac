// The example's start: builds the level, then reads a command a line from standard input and
// prints the level's state after each.
using System;

var level = new Level();
Console.WriteLine(level.State());
string line;
while ((line = Console.ReadLine()) != null)
{
    try { level.Command(line); }
    catch (Exception e) { Console.WriteLine($"cannot do '{line}': {e.GetBaseException().Message}"); }
    Console.WriteLine(level.State());
}
