/*
 * The start program: the host's part of the game. It loads the Loading scene (which loads Game),
 * then reads commands a line each and runs frames between them.
 */
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Engine.Reset();
        Engine.Reported += line => Console.WriteLine("  " + line);
        GameScenes.Register();
        Engine.LoadScene("Loading");
        // One frame runs before the first prompt, so the Loading scene has had a frame before any
        // command.
        Engine.Frame();
        Console.WriteLine("Commands: click PATH | swipe left|right | wait SECONDS | show | quit");
        string line;
        // The loop ends when input runs out and ReadLine gives null.
        while ((line = Console.ReadLine()) != null)
        {
            // Split at the first space only, so the argument keeps any spaces. For example, "click
            // Canvas/Bg/UIBg/StartBtn" gives the word click and that path.
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "":
                    break;
                case "click":
                    // Click gives null on success, which prints "clicked" and the path; otherwise
                    // its own message is printed. A frame follows either way.
                    Console.WriteLine(Engine.Click(argument) ?? "clicked " + argument);
                    Engine.Frame();
                    break;
                case "swipe":
                    // Any argument other than left swipes right, by 200.
                    Engine.Swipe(argument == "left" ? -200 : 200);
                    Engine.Wait(0.1f);
                    Console.WriteLine("swiped " + argument);
                    break;
                case "wait":
                    // Parsed with the invariant culture, so a dot is the decimal mark. Text that
                    // is not a number throws out of Main.
                    Engine.Wait(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
                    Console.WriteLine("waited " + argument + " s");
                    break;
                case "show":
                    Console.Write(Engine.Dump());
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
    }
}
