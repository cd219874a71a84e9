/*
 * Holds shared string values: asset paths, Resources paths for JSON settings, object names, tag
 * names and small text pieces.
 */
namespace SolraVio {
    public class Constants {
        /// <summary>
        /// Same folder as pathMeshesNoDash but with a trailing slash, so a file name can be
        /// appended directly.
        /// </summary>
        public static readonly string _pathMeshes = "Assets/SolraVio/Media/Meshes/";
        public static readonly string pathMeshesNoDash = "Assets/SolraVio/Media/Meshes";
        public static readonly string _fieldPartHolder = "FieldPartsHolder";
        public static readonly string _themesSettings = "Settings/Themes";
        /// <summary>
        /// Settings paths are relative to a Resources folder and carry no extension, the form
        /// Resources.Load expects.
        /// </summary>
        public static readonly string _pathRateData = "Settings/RateData";
        public static readonly string _pathAdsData = "Settings/AdsData";
        public static readonly string _pathShareData = "Settings/ShareData";

        /// <summary>
        /// The spaces on both sides of the word are part of the value.
        /// </summary>
        public static readonly string _path = " Path ";
        public static readonly string _resources = "/SolraVio/Resources/";
        public static readonly string _Canvas = "Canvas";

        public static readonly string _fieldPt = "FieldPt";
        public static readonly string _isUnlocked = "IsUnlocked";
        public static readonly string _flagBottom = "FlagBottom";
        public static readonly string _topObj = "TopObj";
        public static readonly string _buttomObj = "ButtomObj";

        public static readonly string tagCarrot = "Carrot";
        public static readonly string tagCoin = "Coin";
        public static readonly string tagField = "Field";
        public static readonly string tagBounds = "Bounds";
        public static readonly string max = "Max";

        public static readonly string _dot = ".";
        /// <summary>
        /// These two are const, so their values are compiled into calling code, unlike the static
        /// readonly fields.
        /// </summary>
        public const string _THEME = "Theme";
        public const string _EMPTY = "";
    }
}
