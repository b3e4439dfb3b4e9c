// The start: a console program that plays the game from commands typed on standard input, one a
// line (README lists them). The save file goes to <current folder>/SaveData/save00.dat.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        var driver = new Driver();
        driver.Start(Directory.GetCurrentDirectory());
        string line;
        while (!driver.Finished && (line = Console.ReadLine()) != null) {
            driver.Run(line);
        }
    }
}
