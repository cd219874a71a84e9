/*
 * Supplies the data for sharing. Initialize hands ShareCtrl its static image and file path and
 * stores the picture path from InitData. The rest offers the store URL for the current platform
 * and builds the share message for a given level.
 */
using System.IO;
using UnityEngine;
using Zenject;

namespace SolraVio
{
    public class ShareSettings : IInitializable
    {
        private string pathSharedPic;

        private readonly Settings settings;
        private readonly InitData initData;

        public ShareSettings(Settings settings, InitData initData)
        {
            this.settings = settings;
            this.initData = initData;
        }

        public string UrlAdjust
        {
            get
            {
                // Only the iPhone player gets the iOS URL; every other platform, the editor
                // included, gets the Android one.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    return settings.UrlIOS;
                }

                return settings.UrlAndroid;
            }
        }

        public string PathSharedPic => pathSharedPic;

        public void Initialize()
        {
            // ShareCtrl's fields are static, so these values are shared by everything that uses
            // ShareCtrl.
            ShareCtrl.androidImg = settings.Tex2d;
            pathSharedPic = initData.Share.sharePicPath;
            // The file is looked up under StreamingAssets by the name set in Settings.
            ShareCtrl.pathImg = Path.Combine(Application.streamingAssetsPath, settings.NameSharedTexture);
        }

        public string GetMessage(int level)
        {
            // Joins four parts with single spaces: for level 7 the result is the ReachLevel text,
            // "7", the hashtag text and the question text.
            return string.Format("{0} {1} {2} {3}", settings.ReachLevel, level.ToString(), settings.HashTagGame, settings.Question);
        }

        [System.Serializable]
        public class Settings
        {
            [SerializeField] private Texture2D tex2d;
            [SerializeField] private string reachLevel;
            [SerializeField] private string hashTagGame;
            [SerializeField] private string question;
            [SerializeField] private string urlAndroid;
            [SerializeField] private string urlIOS;
            [SerializeField] private string nameSharedTexture;

            public Texture2D Tex2d => tex2d;
            public string ReachLevel => reachLevel;
            public string HashTagGame => hashTagGame;
            public string Question => question;
            public string UrlAndroid => urlAndroid;
            public string UrlIOS => urlIOS;
            public string NameSharedTexture => nameSharedTexture;
        }
    }
}
