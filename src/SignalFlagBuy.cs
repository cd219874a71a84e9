using UnityEngine;
using Zenject;

namespace SolraVio
{
    /// <summary>
    /// Signal that triggers when flag buy button has been clicked
    /// </summary>
    public class SignalFlagBuy : Signal<SignalFlagBuy>
    {
    }
}
