using XNAUKUG.Splash;

namespace Kraken
{
#if WINDOWS || XBOX
    static class Program
    {
        static void Main(string[] args)
        {
            using (Game game = new Game())
            {
                Contributor[] contributors = { new Contributor("Alex Sample", "Programmer",
                                "alex@mail.example"), new Contributor("Jordan Sample", "Programmer", "jordan@mail.example"),
                            new Contributor("Casey Sample", "Graphics Artist", "casey@mail.example"),
                            new Contributor("Robin Sample", "Graphics Artist", "robin@mail.example") };

                XNAUKUG.Splash.SplashScreen sp = new XNAUKUG.Splash.SplashScreen(contributors);
                sp.Show();

                game.Run();
            }
        }
    }
#endif
}
