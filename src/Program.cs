using System;

namespace Boxed_In
{
    /// <summary>
    /// The program's start: runs the game until it quits.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
