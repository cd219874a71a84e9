using UnityEngine;
using Zenject;

namespace SolraVio
{
    /// <summary>
    /// Signal that triggers when tutorial should be skipped
    /// </summary>
    public class SignalSkipTutorial : Signal<SignalSkipTutorial>
    {
    }
}
