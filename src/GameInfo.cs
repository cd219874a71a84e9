/*
 * Per-run counters and flags shared with the game controller. Reset starts the score at 1 and
 * clears everything except isGotEnoughCarrots, which callers set separately.
 */
using UnityEngine;

namespace SolraVio
{
    public class GameInfo
    {
        public int levelScore;
        public int coinsInOneGame;
        public int carrotsInOneGame;
        public int count2ndChance;
        public bool isGotCarrot;
        public bool isGotEnoughCarrots;
        // tut
        public bool isLastLvlTut;


        public void Reset()
        {
            levelScore = 1;
            coinsInOneGame = 0;
            carrotsInOneGame = 0;
            count2ndChance = 0;
            isGotCarrot = false;
            isLastLvlTut = false;
        }
    }
}
