using UnityEngine;
using Zenject;

namespace SolraVio
{
    /// <summary>
    /// Signal that triggers when theme to be selected
    /// </summary>
    public class SignalThemeSelect : Signal<SignalThemeSelect ,string>
    {
    }
}
