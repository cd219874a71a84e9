/*
 * Chooses the Play Games client implementation and logs which one it creates. In the Unity editor
 * this is a DummyClient; elsewhere it is a NativeClient built from the given configuration and an
 * AndroidClient.
 */
using GooglePlayGames.BasicApi;


namespace GooglePlayGames
{
    internal class PlayGamesClientFactory
    {
        internal static IPlayGamesClient GetPlatformPlayGamesClient(PlayGamesClientConfiguration config)
        {
            if (UnityEngine.Application.isEditor)
            {
                GooglePlayGames.OurUtils.Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
                return new DummyClient();
            }

            GooglePlayGames.OurUtils.Logger.d("Creating Android IPlayGamesClient Client");
            return new GooglePlayGames.Native.NativeClient(config, new GooglePlayGames.Android.AndroidClient());
        }
    }
}
