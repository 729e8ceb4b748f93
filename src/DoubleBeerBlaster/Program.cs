/*
 * Entry point: creates the game, runs its loop, then disposes it.
 */
namespace DoubleBeerBlaster
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (DBBGame game = new DBBGame())
            {
                game.Run();
            }
        }
    }
}
