using UnityEngine;
using Zenject;

namespace SolraVio
{
    /// <summary>
    /// Signal that triggers when theme buy button has been clicked
    /// </summary>
    public class SignalThemeBuy : Signal<SignalThemeBuy>
    {
    }
}
