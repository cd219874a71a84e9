/*
 * Persists player progress and settings as key/value prefs, choosing per call between
 * ObscuredPrefs and plain PlayerPrefs or PlayerPrefsX according to the isObscured flag. Awake
 * registers the first instance as the static instance and installs the encryption key. Each
 * property is a thin getter/setter pair over one constant key, so reads always go to storage and
 * nothing is cached. Theme, flag and achievement methods build their keys at run time from a name
 * or an id.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace SolraVio
{
    /// <summary> 
    /// Singleton that saves various PlayerPrefs and obscured ones (sees IsObscured)
    /// </summary>
    public class DataPrefsSaver : MonoBehaviour
    {
        /// <summary>
        /// These strings are the stored key names; renaming one leaves values already saved under
        /// the old name unread.
        /// </summary>
        private const string PREFS_IS_BUNNY_PREMIUM   = "IsBunnyPremium";
        private const string PREFS_COINS_COUNT        = "CoinsCount";
        private const string PREFS_COINS_TOP          = "CoinsTOP";
        private const string PREFS_CARROTS_COUNT      = "CarrotsCount";
        private const string PREFS_BEST_LVL_SCORE     = "BestLevelScore";
        private const string PREFS_GAMEOVER_COUNT_SUM = "GameOverCountSum";
        private const string PREFS_GAMEOVER_COUNT_REP = "GameOversCountReported";
        private const string PREFS_IS_SOUND_ON        = "IsSoundOn";
        private const string PREFS_GAME_VERSION       = "GameVersion";
        /// <summary>
        /// Used only as a prefix: the theme name is appended in lowercase, e.g. "IsThemeUnlock" +
        /// "forest".
        /// </summary>
        private const string PREFS_IS_THEME_UNLOCK    = "IsThemeUnlock";
        private const string PREFS_IS_RATE_US_SHOWED  = "IsRateUsShowed";
        private const string PREFS_CURRRENT_THEME     = "CurrentTheme";
        private const string PREFS_TOTAL_POINTS       = "TotalPoints";
        private const string PREFS_TOTAL_POINTS_REP   = "TotalPointsReported";
        private const string PREFS_IS_TUTORIAL_PASSED = "IsTutorialPassed";
        /// <summary>
        /// Also a prefix: the flag id is appended as digits, so flag 3 is stored under
        /// "IsFlagUnlock3".
        /// </summary>
        private const string PREFS_IS_FLAG_UNLOCK     = "IsFlagUnlock";
        private const string PREFS_FLAG_ID_SLC        = "FlagIdSelected";
        /// <summary>
        /// Key for the selected flag's animation name, a string value written by SelectFlag.
        /// </summary>
        private const string PREFS_FLAG_SIGN_BOOL_SLC = "FlagSignBoolSlc";
        private const string PREFS_IS_FB_LIKE_USED    = "IsFbLikeUsed";
        private const string PREFS_START_FREE_CARROT_WAIT = "StartFreeCarrotWait";
        private const string PREFS_CURR_LANGUAGE      = "CurrLanguage";
        private const string PREFS_SESSIONS           = "Sessions";

        /// <summary>
        /// Passed to ObscuredPrefs.SetNewCryptoKey in Awake; because it is serialized, a value set
        /// in the scene overrides this default.
        /// </summary>
        [SerializeField]
        private string encryptionKey = "change me!";

        /// <summary>
        /// Chooses the backend for most properties; Awake overwrites it with true, so the Inspector
        /// value does not take effect at run time.
        /// </summary>
        [SerializeField]
        bool isObscured;

        /// <summary>
        /// Set by the first DataPrefsSaver to run Awake; later instances leave it pointing at the
        /// first.
        /// </summary>
        public static DataPrefsSaver instance = null;
        
        public bool IsBunnyPremium
        {
            get
            {
                // Getter and setter test the same flag, so a value reads back from the store it
                // was written to only while the flag keeps the same value.
                if (isObscured)
                {
                    return ObscuredPrefs.GetBool(PREFS_IS_BUNNY_PREMIUM);
                }

                return PlayerPrefsX.GetBool(PREFS_IS_BUNNY_PREMIUM);
            }

            set
            {
                if (isObscured)
                {
                    ObscuredPrefs.SetBool(PREFS_IS_BUNNY_PREMIUM, value);
                }
                else
                {
                    PlayerPrefsX.SetBool(PREFS_IS_BUNNY_PREMIUM, value);
                }
            }
        }
        
        public int CoinsCount
        {
            get
            {
                if (isObscured)
                {
                    return ObscuredPrefs.GetInt(PREFS_COINS_COUNT);
                }

                // PlayerPrefs.GetInt returns 0 for a missing key, so on this branch a fresh
                // install starts with zero coins.
                return PlayerPrefs.GetInt(PREFS_COINS_COUNT);
            }

            set
            {
                if (isObscured)
                {
                    ObscuredPrefs.SetInt(PREFS_COINS_COUNT, value);
                }
                else
                {
                    PlayerPrefs.SetInt(PREFS_COINS_COUNT, value);
                }
            }
        }

        public int CoinsTOP {
            get {
                if (isObscured) {
                    return ObscuredPrefs.GetInt(PREFS_COINS_TOP);
                }

                return PlayerPrefs.GetInt(PREFS_COINS_TOP);
            }

            set {
                if (isObscured) {
                    ObscuredPrefs.SetInt(PREFS_COINS_TOP, value);
                }
                else {
                    PlayerPrefs.SetInt(PREFS_COINS_TOP, value);
                }
            }
        }
        
        public int CarrotsCount
        {
            get
            {
                if (isObscured)
                {
                    return ObscuredPrefs.GetInt(PREFS_CARROTS_COUNT);
                }

                return PlayerPrefs.GetInt(PREFS_CARROTS_COUNT);
            }

            set
            {
                if (isObscured)
                {
                    ObscuredPrefs.SetInt(PREFS_CARROTS_COUNT, value);
                }
                else
                {
                    PlayerPrefs.SetInt(PREFS_CARROTS_COUNT, value);
                }
            }
        }
        
        public int LvlBestScore
        {
            get
            {
                if (isObscured)
                {
                    return ObscuredPrefs.GetInt(PREFS_BEST_LVL_SCORE);
                }

                return PlayerPrefs.GetInt(PREFS_BEST_LVL_SCORE);
            }

            set
            {
                if (isObscured)
                {
                    ObscuredPrefs.SetInt(PREFS_BEST_LVL_SCORE, value);
                }
                else
                {
                    PlayerPrefs.SetInt(PREFS_BEST_LVL_SCORE, value);
                }
            }
        }

        public int GameOversCount {
            get {
                if (isObscured) {
                    return ObscuredPrefs.GetInt(PREFS_GAMEOVER_COUNT_SUM);
                }

                return PlayerPrefs.GetInt(PREFS_GAMEOVER_COUNT_SUM);
            }

            set {
                if (isObscured) {
                    ObscuredPrefs.SetInt(PREFS_GAMEOVER_COUNT_SUM, value);
                }
                else {
                    PlayerPrefs.SetInt(PREFS_GAMEOVER_COUNT_SUM, value);
                }
            }
        }

        /// <summary>
        /// Stored under its own key, apart from GameOversCount; nothing in this class links the two
        /// values.
        /// </summary>
        public int GameOversCountReported {
            get {
                if (isObscured) {
                    return ObscuredPrefs.GetInt(PREFS_GAMEOVER_COUNT_REP);
                }

                return PlayerPrefs.GetInt(PREFS_GAMEOVER_COUNT_REP);
            }

            set {
                if (isObscured) {
                    ObscuredPrefs.SetInt(PREFS_GAMEOVER_COUNT_REP, value);
                }
                else {
                    PlayerPrefs.SetInt(PREFS_GAMEOVER_COUNT_REP, value);
                }
            }
        }
        
        /// <summary>
        /// Unlike most properties, IsSoundOn and IsRateUs always use PlayerPrefsX and ignore
        /// isObscured.
        /// </summary>
        public bool IsSoundOn
        {
            get
            {
                return PlayerPrefsX.GetBool(PREFS_IS_SOUND_ON);
            }

            set
            {
                PlayerPrefsX.SetBool(PREFS_IS_SOUND_ON, value);
            }
        }

        /// <summary>
        /// Stored as a float, so a version can only be a single number such as 1.2.
        /// </summary>
        public float GameVersion
        {
            get
            {
                if (isObscured)
                {
                    return ObscuredPrefs.GetFloat(PREFS_GAME_VERSION);
                }

                return PlayerPrefs.GetFloat(PREFS_GAME_VERSION);
            }

            set
            {
                if (isObscured)
                {
                    ObscuredPrefs.SetFloat(PREFS_GAME_VERSION, value);
                }
                else
                {
                    PlayerPrefs.SetFloat(PREFS_GAME_VERSION, value);   
                }
            }
        }
        
        public bool IsRateUs
        {
            get
            {
                return PlayerPrefsX.GetBool(PREFS_IS_RATE_US_SHOWED);
            }

            set
            {
                PlayerPrefsX.SetBool(PREFS_IS_RATE_US_SHOWED, value);
            }
        }
        
        /// <summary>
        /// The getter lowercases but the setter stores the text as given, so setting "Forest" reads
        /// back as "forest".
        /// </summary>
        public string CurrentTheme
        {
            get
            {
                if (isObscured)
                {
                    return ObscuredPrefs.GetString(PREFS_CURRRENT_THEME).ToLower();
                }

                return PlayerPrefs.GetString(PREFS_CURRRENT_THEME).ToLower();
            }

            set
            {
                if (isObscured)
                {
                    ObscuredPrefs.SetString(PREFS_CURRRENT_THEME, value);
                }
                else
                {
                    PlayerPrefs.SetString(PREFS_CURRRENT_THEME, value);   
                }
            }
        }

        public int TotalPointsReported {
            get {
                if (isObscured) {
                    return ObscuredPrefs.GetInt(PREFS_TOTAL_POINTS_REP);
                }

                return PlayerPrefs.GetInt(PREFS_TOTAL_POINTS_REP);
            }

            set {
                if (isObscured) {
                    ObscuredPrefs.SetInt(PREFS_TOTAL_POINTS_REP, value);
                }
                else {
                    PlayerPrefs.SetInt(PREFS_TOTAL_POINTS_REP, value);
                }
            }
        }
        
        public int TotalPoints {
            get {
                if (isObscured) {
                    return ObscuredPrefs.GetInt(PREFS_TOTAL_POINTS);
                }
               return PlayerPrefs.GetInt(PREFS_TOTAL_POINTS);
            }

            set {
                if (isObscured) {
                     ObscuredPrefs.SetInt(PREFS_TOTAL_POINTS, value);
                }
                else {
                    PlayerPrefs.SetInt(PREFS_TOTAL_POINTS, value);
                }      
            }
        }
        
        public bool IsTutorialPassed {
            get {
                if (isObscured) {
                    return ObscuredPrefs.GetBool(PREFS_IS_TUTORIAL_PASSED);
                }
               return PlayerPrefsX.GetBool(PREFS_IS_TUTORIAL_PASSED);
            }

            set {
                if (isObscured) {
                    ObscuredPrefs.SetBool(PREFS_IS_TUTORIAL_PASSED, value);
                }
                else {
                    PlayerPrefsX.SetBool(PREFS_IS_TUTORIAL_PASSED, value);
                }      
            }
        }

        public bool IsFbLikeUsed {
            get {
                if (isObscured) {
                    return ObscuredPrefs.GetBool(PREFS_IS_FB_LIKE_USED);
                }
                return PlayerPrefsX.GetBool(PREFS_IS_FB_LIKE_USED);
            }

            set {
                if (isObscured) {
                    ObscuredPrefs.SetBool(PREFS_IS_FB_LIKE_USED, value);
                }
                else {
                    PlayerPrefsX.SetBool(PREFS_IS_FB_LIKE_USED, value);
                }      
            }
        }
        
        /// <summary>
        /// Kept as a raw string; nothing here parses or checks its format.
        /// </summary>
        public string StartFreeCarrotWait {
            get {
                if (isObscured) {
                    return ObscuredPrefs.GetString(PREFS_START_FREE_CARROT_WAIT);
                }
                return PlayerPrefs.GetString(PREFS_START_FREE_CARROT_WAIT);
            }

            set {
                if (isObscured) {
                    ObscuredPrefs.SetString(PREFS_START_FREE_CARROT_WAIT, value);
                }
                else {
                    PlayerPrefs.SetString(PREFS_START_FREE_CARROT_WAIT, value);
                }      
            }
        }
        
        public string CurrLanguage {
            get {
                if (isObscured) {
                    return ObscuredPrefs.GetString(PREFS_CURR_LANGUAGE);
                }
               return PlayerPrefs.GetString(PREFS_CURR_LANGUAGE);
            }

            set {
                if (isObscured) {
                    ObscuredPrefs.SetString(PREFS_CURR_LANGUAGE, value);
                }
                else {
                    PlayerPrefs.SetString(PREFS_CURR_LANGUAGE, value);
                }      
            }
        }
        
        public int FlagIdSelected {
            get {
                if (isObscured) {
                    return ObscuredPrefs.GetInt(PREFS_FLAG_ID_SLC);
                }

                return PlayerPrefs.GetInt(PREFS_FLAG_ID_SLC);
            }

            set {
                if (isObscured) {
                    ObscuredPrefs.SetInt(PREFS_FLAG_ID_SLC, value);
                }
                else {
                    PlayerPrefs.SetInt(PREFS_FLAG_ID_SLC, value);
                }      
            }
        }
        
        public string FlagSignKeySlc {
            get {
                if (isObscured) {
                    return ObscuredPrefs.GetString(PREFS_FLAG_SIGN_BOOL_SLC);
                }

                return PlayerPrefs.GetString(PREFS_FLAG_SIGN_BOOL_SLC);
            }

            set {
                if (isObscured) {
                    ObscuredPrefs.SetString(PREFS_FLAG_SIGN_BOOL_SLC, value);
                }
                else {
                    PlayerPrefs.SetString(PREFS_FLAG_SIGN_BOOL_SLC, value);
                }      
            }
        }
        
        /// <summary>
        /// A plain counter: incrementing takes a read and then a write, e.g. Sessions = Sessions +
        /// 1.
        /// </summary>
        public int Sessions {
            get {
                if (isObscured) {
                    return ObscuredPrefs.GetInt(PREFS_SESSIONS);
                }

                return PlayerPrefs.GetInt(PREFS_SESSIONS);
            }

            set {
                if (isObscured) {
                    ObscuredPrefs.SetInt(PREFS_SESSIONS, value);
                }
                else {
                    PlayerPrefs.SetInt(PREFS_SESSIONS, value);
                }      
            }
        }
        
        /// <summary>
        /// With isObscured false this calls PlayerPrefs.DeleteAll, which wipes every PlayerPrefs
        /// key of the app, not just the ones named in this class.
        /// </summary>
        public void DeleteAll()
        {
            if (isObscured)
            {
                ObscuredPrefs.DeleteAll();
            }
            else
            {
                PlayerPrefs.DeleteAll();
            } 
        }
        
        /// <summary>
        /// Writes the theme name and marks that theme unlocked in one step, so a selected theme is
        /// also unlocked. The name is stored as passed, while the unlock key uses it lowercased.
        /// </summary>
        public void SelectTheme(string themeName)
        {
            CurrentTheme = themeName;
            SetIsThemeUnlock(themeName, true);
        }

        /// <summary>
        /// Lowercasing makes "Forest" and "forest" share one key; a null themeName throws at
        /// ToLower.
        /// </summary>
        public void SetIsThemeUnlock(string themeName, bool isUnlocked)
        {
            if (isObscured)
            {
                ObscuredPrefs.SetBool(PREFS_IS_THEME_UNLOCK + themeName.ToLower(), isUnlocked);
            }
            else
            {
                PlayerPrefsX.SetBool(PREFS_IS_THEME_UNLOCK + themeName.ToLower(), isUnlocked);
            }
        }

        public bool GetIsThemeUnlock(string themeName)
        {
            if (isObscured)
            {
                return ObscuredPrefs.GetBool(PREFS_IS_THEME_UNLOCK + themeName.ToLower());
            }

            return PlayerPrefsX.GetBool(PREFS_IS_THEME_UNLOCK + themeName.ToLower());
        }
        
        /// <summary>
        /// The achievement id is the whole key, with no prefix. SetIsAchievUnlocked can only write
        /// true, so nothing here relocks an achievement.
        /// </summary>
        public bool GetIsAchievUnlocked(string id)
        {
            if (isObscured)
            {
                return ObscuredPrefs.GetBool(id);
            }

            return PlayerPrefsX.GetBool(id);
        }

        public void SetIsAchievUnlocked(string id)
        {
            if (isObscured)
            {
                ObscuredPrefs.SetBool(id, true);
            }
            else
            {
                PlayerPrefsX.SetBool(id, true);
            }
        }
        
        /// <summary>
        /// Stores three things for the chosen flag: its id, its unlocked state and its animation's
        /// name. uiFlag must be non-null, or the first access throws.
        /// </summary>
        public void SelectFlag(UIFlagTheme uiFlag) {
            FlagIdSelected = uiFlag.GetFlagId;
            SetIsFlagUnlock(uiFlag.GetFlagId, true);
            FlagSignKeySlc = uiFlag.GetFlagAnim.name;
        }
        
        /// <summary>
        /// The key is the prefix plus the id in decimal, e.g. flag 12 gives "IsFlagUnlock12" and -1
        /// gives "IsFlagUnlock-1".
        /// </summary>
        public void SetIsFlagUnlock(int flagId, bool isUnlocked) {
            if (isObscured)
            {
                ObscuredPrefs.SetBool(PREFS_IS_FLAG_UNLOCK + flagId, isUnlocked);
            }
            else
            {
                PlayerPrefsX.SetBool(PREFS_IS_FLAG_UNLOCK + flagId, isUnlocked);
            }
        }

        public bool GetIsFlagUnlock(int flagId) {
            if (isObscured)
            {
                return ObscuredPrefs.GetBool(PREFS_IS_FLAG_UNLOCK + flagId);
            }

            return PlayerPrefsX.GetBool(PREFS_IS_FLAG_UNLOCK + flagId);
        }
        
        private void OnApplicationQuit()
        {

        }
        
        private void DeleteObscuredPrefs()
        {
            if (!isObscured)
            {
                return;
            }
        }
        
        /// <summary>
        /// Other scripts that read instance from their own Awake may still see null, depending on
        /// script execution order.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }

            // Forces obscured storage on each launch; every later flag check takes the
            // ObscuredPrefs branch.
            isObscured = true;
            if (isObscured)
            {
                // Runs on every instance that wakes, not only the one stored in instance.
                ObscuredPrefs.SetNewCryptoKey(encryptionKey);
            }
        }
    }
}
