/*
 * Holds global game-flow hooks as static Action fields that any code can subscribe to with += and
 * raise by calling the field. Each field starts as an empty delegate, so raising an event with no
 * subscribers does nothing instead of throwing.
 */
using System;
using UnityEngine;

namespace SolraVio
{
    public class GameEvent
    {
        /// <summary>
        /// Assigning to one of these fields with = instead of += replaces every subscriber already
        /// attached, including the empty default.
        /// </summary>
        public static Action OnGameOverFromClose = delegate {  };
        public static Action OnGameOverFinal = delegate {  };

        public static Action OnOutOfBounds = delegate {  };
        public static Action OnTimeUp = delegate {  };
        public static Action OnNewSpot = delegate {  };
        /// <summary>
        /// Subscribers get the bool as it was passed; the default handler ignores it.
        /// </summary>
        public static Action<bool> OnRestartLevel = delegate (bool isReActiveCoin) {  };
        public static Action OnRestartGame = delegate {  };
        public static Action<bool> OnFlagButtonTouch = delegate (bool isCarrot) {  };
        public static Action OnStartPrePlay = delegate {  };
        public static Action OnStartPlay = delegate {  };
        public static Action OnTutorial = delegate {  };
        public static Action OnOutOfCarrots = delegate {  };
        public static Action OnMoveToNextLevel = delegate {  };
        public static Action OnResetPrefs = delegate {  }; //---------ref to UIMenuController---------
        public static Action OnThemeChange = delegate {  };//cal in solraVio\themes\themesController

    }
}
