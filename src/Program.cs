#region Using Statements
#endregion

namespace ButtonsGame
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            using (Game game = new Game())
            {
                game.Run();
            }
        }
    }
}
