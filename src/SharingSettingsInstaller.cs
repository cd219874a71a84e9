/*
 * An asset installer that binds its inspector-edited ShareSettings.Settings as an instance, so
 * ShareSettings can receive it by injection.
 */
using UnityEngine;
using Zenject;

namespace SolraVio
{
    [CreateAssetMenu(fileName = "SharingSettingsInstaller",
    menuName = "Installers/SharingSettingsInstaller")]
    public class SharingSettingsInstaller : ScriptableObjectInstaller<SharingSettingsInstaller>
    {
        [SerializeField]
        private ShareSettings.Settings shareSettings;

        public override void InstallBindings()
        {
            Container.BindInstance(shareSettings);
        }
    }
}
