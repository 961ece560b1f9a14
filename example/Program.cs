// Starts the app as the engine does on the phone, then reads commands (see Host.Command) and
// prints the screen after each, until the input ends or the app quits. The argument is the camera's
// device path; without one no camera is plugged.
using System;
using UnityEngine;

Scene.Load(args.Length > 0 ? args[0] : null);
PlayerLoop.RunFrame();
Console.Write(Host.Screen());
string line;
while (!Application.isQuitting && (line = Console.ReadLine()) != null)
{
    try
    {
        Host.Command(line);
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("commands: NUMBER, back, drag DX DY, pinch D, tilt X Y Z, wait N");
    }
    Console.Write(Host.Screen());
}
