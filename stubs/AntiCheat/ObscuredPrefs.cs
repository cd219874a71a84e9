// Small replacement for the Anti-Cheat Toolkit's ObscuredPrefs
// (CodeStage.AntiCheat.ObscuredTypes), written for this game. Keys and values are stored through
// PlayerPrefs obscured with the crypto key, so the prefs file shows no plain value; the obscured
// keys are listed under one PlayerPrefs entry so that DeleteAll clears only them.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        const string Index = "ObscuredPrefs";
        static string cryptoKey = "";

        public static void SetNewCryptoKey(string newKey) => cryptoKey = newKey ?? "";

        static string Obscure(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            var key = Encoding.UTF8.GetBytes(cryptoKey.Length > 0 ? cryptoKey : Index);
            for (int i = 0; i < bytes.Length; i++) bytes[i] ^= key[i % key.Length];
            return Convert.ToBase64String(bytes);
        }

        static string Reveal(string stored)
        {
            var bytes = Convert.FromBase64String(stored);
            var key = Encoding.UTF8.GetBytes(cryptoKey.Length > 0 ? cryptoKey : Index);
            for (int i = 0; i < bytes.Length; i++) bytes[i] ^= key[i % key.Length];
            return Encoding.UTF8.GetString(bytes);
        }

        static void Set(string key, string value)
        {
            string stored = Obscure(key);
            PlayerPrefs.SetString(stored, Obscure(key + ":" + value));
            var index = PlayerPrefs.GetString(Index).Split(',', StringSplitOptions.RemoveEmptyEntries);
            if (!index.Contains(stored)) PlayerPrefs.SetString(Index, string.Join(",", index.Append(stored)));
        }

        /// <summary>The stored value, or null when missing or written with another key.</summary>
        static string Get(string key)
        {
            string stored = PlayerPrefs.GetString(Obscure(key), null);
            if (stored == null) return null;
            try
            {
                string text = Reveal(stored);
                return text.StartsWith(key + ":") ? text.Substring(key.Length + 1) : null;
            }
            catch (FormatException) { return null; }
        }

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetBool(string key, bool value) => Set(key, value ? "1" : "0");

        public static int GetInt(string key) => int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;
        public static float GetFloat(string key) => float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0f;
        public static string GetString(string key) => Get(key) ?? "";
        public static bool GetBool(string key) => Get(key) == "1";

        /// <summary>Clears the obscured prefs only; plain PlayerPrefs stay.</summary>
        public static void DeleteAll()
        {
            foreach (var stored in PlayerPrefs.GetString(Index).Split(',', StringSplitOptions.RemoveEmptyEntries))
                PlayerPrefs.DeleteKey(stored);
            PlayerPrefs.DeleteKey(Index);
        }
    }
}
