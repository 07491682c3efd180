/*
 * Runs the game from text commands read from standard input. It starts the game through GameHost,
 * runs a warm-up, then reads one line per command until input ends or "quit". Each command turns
 * into GameHost finger, click, typing or frame calls, and the screen command prints what GameHost
 * reports. Coordinates and counts come from the words after the command, and a missing or
 * unreadable number counts as 0.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace CityTransportTycoon.Example
{
    /// <summary>
    /// Starts the game as the engine would and reads the player's commands from standard input:
    /// tap X Y, drag X1 Y1 X2 Y2, hold X Y, pinch X Y FROM TO, fingers X1 Y1 X2 Y2 X3 Y3 X4 Y4, click PATH, type PATH TEXT,
    /// dragoff PATH, wait N, screen, quit.
    /// </summary>
    public static class Program
    {
        private const int StartFrames = 600;
        private const int HoldFrames = 75;

        public static void Main()
        {
            GameHost.Start();
            // 600 frames at GameHost's 1/30 s per frame is 20 seconds of game time before the
            // first command is read.
            GameHost.RunFrames(StartFrames);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Runs of spaces count as one separator, so "tap  10   20" gives three words.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                switch (words[0])
                {
                    case "tap":
                        // A tap is a one-step drag whose start and end are the same point, so the
                        // finger reports Stationary and then Ended.
                        GameHost.Drag(Point(words, 1), Point(words, 1), 1);
                        break;
                    case "drag":
                        GameHost.Drag(Point(words, 1), Point(words, 3), 10);
                        break;
                    case "hold":
                        // A hold stays still for 75 frames, which is 2.5 seconds at 30 frames per
                        // second.
                        GameHost.Drag(Point(words, 1), Point(words, 1), HoldFrames);
                        break;
                    case "pinch":
                        GameHost.Pinch(Point(words, 1), Number(words, 3), Number(words, 4), 10);
                        break;
                    case "fingers":
                        GameHost.TwoFingers(Point(words, 1), Point(words, 3), Point(words, 5), Point(words, 7), 10);
                        break;
                    case "click":
                        if (!GameHost.Click(words.Length > 1 ? words[1] : string.Empty))
                        {
                            // Drops the first five characters, the length of "click", to echo the
                            // path as it was typed.
                            Console.WriteLine("nothing to click at " + line.Substring(5).Trim());
                        }
                        break;
                    case "type":
                        // The text is every word after the path, joined with single spaces, so
                        // "type a/b hi   there" enters "hi there".
                        if (!GameHost.Type(words.Length > 1 ? words[1] : string.Empty, string.Join(" ", words.Skip(2))))
                        {
                            Console.WriteLine("no field at " + (words.Length > 1 ? words[1] : string.Empty));
                        }
                        break;
                    case "dragoff":
                        if (!GameHost.DragOff(words.Length > 1 ? words[1] : string.Empty))
                        {
                            Console.WriteLine("nothing to press at " + line.Substring(7).Trim());
                        }
                        break;
                    case "wait":
                        // The cast truncates, so "wait 2.7" runs 2 frames and "wait" alone runs
                        // none.
                        GameHost.RunFrames((int)Number(words, 1));
                        break;
                    case "screen":
                        Console.Write(GameHost.Screen());
                        break;
                    case "quit":
                        // The return ends Main straight after the quit request instead of reading
                        // more input.
                        Application.Quit();
                        return;
                    default:
                        Console.WriteLine("commands: tap X Y, drag X1 Y1 X2 Y2, hold X Y, pinch X Y FROM TO, fingers X1 Y1 X2 Y2 X3 Y3 X4 Y4, click PATH, type PATH TEXT, dragoff PATH, wait N, screen, quit");
                        break;
                }
            }
        }

        private static float Number(string[] words, int index)
        {
            // Invariant culture makes "1.5" parse on any machine locale. NumberStyles.Float does
            // not allow thousands separators, so "1,5" fails and gives 0.
            return index < words.Length && float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0f;
        }

        private static Vector2 Point(string[] words, int index)
        {
            // Reads two words in a row, so in "drag 10 20 30 40" index 1 gives (10, 20) and index
            // 3 gives (30, 40).
            return new Vector2(Number(words, index), Number(words, index + 1));
        }
    }
}
