/*
 * Serializable data classes that group the settings of one theme: Theme holds one instance of each
 * settings group alongside its name, and none of the classes has methods or validation.
 */
using UnityEngine;

namespace SolraVio
{
    /// <summary>
    /// Without this attribute Unity would not serialize Theme's public fields when it is nested in
    /// another serialized object, and the same holds for each class below.
    /// </summary>
    [System.Serializable]
    public class Theme
    {
        public string name;
        public FieldColorsEditor fieldsColors;
        public ThemesTexturesEditor textures;
        public PhysicsEditorSettings physics;
        public MenuEditorSettings menuSettings;
        public CoinEditorSettings coinSetting;
        public BallEditorSettings ballSettings;
    }
    [System.Serializable]
    public class ThemesTexturesEditor
    {
        //Backround
        public SavedTexture backG;
        public SavedTexture themeObj;
        public SavedTexture environ1;
        public SavedTexture environ2;
        public SavedTexture environ3;
        public SavedTexture darkBush1;
        public SavedTexture darkBush2;
        public SavedTexture backHills1;
        public SavedTexture backHills2;
        public SavedTexture frontHills1;
        public SavedTexture frontHills2;
        public SavedTexture frontHills3;
        public SavedTexture planeBack;
        public SavedTexture holeAbove;
        public SavedTexture holeUnder;
    }
    [System.Serializable]
    public class MenuEditorSettings
    {
        public string themeUnlockedPath;
        public string themeLockedPath;
        public string themeSelectedPath;
        public string themeNameInMenu;

        /// <summary>
        /// Any int is accepted, including duplicates or negatives; nothing here checks the order.
        /// </summary>
        public int orderInMenu;

        public Color colTxtGameState;
        public Color colTxtLevelHUD;
        public Color colClockHUD;
    }
    [System.Serializable]
    public class CoinEditorSettings
    {
        public int themeCost;

        public string coinAnimKey;
        public int coinValue;
    }
    [System.Serializable]
    public class BallEditorSettings
    {
        /// <summary>
        /// The ball and cursor images are SavedTexture values, while the trail is only a path
        /// string.
        /// </summary>
        public SavedTexture ballPic;
        public SavedTexture punchCursor;
        public string trailPicPath;
    }
}
