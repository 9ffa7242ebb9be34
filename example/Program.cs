// The host's part: starts SampleScene and plays typed commands, one a line.
using System;
using System.Globalization;
using UnityEngine;

StandIn.Start("SampleScene");
// Run takes seconds, as the wait command shows, so the scene advances one second before the first
// screen print.
StandIn.Run(1f);
Console.WriteLine(StandIn.Screen());
string line;
// Ends when StandIn reports Quit or when input runs out.
while (!StandIn.Quit && (line = Console.ReadLine()) != null)
{
    // The limit of 3 keeps the rest of the line whole, so "type Panel.Input hello world" gives
    // TEXT "hello world".
    var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0)
    {
        continue;
    }

    try
    {
        switch (parts[0])
        {
            case "quit":
                return;
            case "click":
                StandIn.Click(parts[1]);
                // Each input command is followed by 0.1 seconds of Run.
                StandIn.Run(0.1f);
                break;
            case "type":
                StandIn.Type(parts[1], parts.Length > 2 ? parts[2] : "");
                StandIn.Run(0.1f);
                break;
            case "key":
                // Parsing ignores case, so "space" parses.
                StandIn.Press(Enum.Parse<KeyCode>(parts[1], true));
                StandIn.Run(0.1f);
                break;
            case "hold":
                // hold adds no extra Run.
                StandIn.Hold(Enum.Parse<KeyCode>(parts[1], true), float.Parse(parts[2], CultureInfo.InvariantCulture));
                break;
            case "wait":
                // Invariant culture, so "0.5" parses with a dot in any locale.
                StandIn.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                break;
            case "screen":
                Console.WriteLine(StandIn.Screen());
                break;
            default:
                Console.WriteLine("commands: click PATH, type PATH TEXT, key KEY, hold KEY SECONDS, wait SECONDS, screen, quit");
                break;
        }
    }
    catch (Exception e) when (e is IndexOutOfRangeException or FormatException or ArgumentException or InvalidOperationException)
    {
        Console.WriteLine("error: " + e.Message);
    }
}
