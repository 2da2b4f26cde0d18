using System;

/// <summary>
/// Starts the game and plays it from typed lines; "android" runs it as on an Android device.
/// After each line it prints what happened and a status line, and it ends at the end of the
/// input, on quit, or when the win or lose screen shows.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var game = new GameScene(Array.IndexOf(args, "android") >= 0);
        game.Step(1);
        Console.WriteLine(game.Status());
        string line;
        while (!game.Over && (line = Console.ReadLine()) != null)
        {
            game.Run(line);
            Console.WriteLine(game.Status());
        }
    }
}
