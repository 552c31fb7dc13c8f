namespace DWControllerDemo
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The game is disposed once Run returns after Exit.
            using (ControllerDemo game = new ControllerDemo())
            {
                game.Run();
            }
        }
    }
}
