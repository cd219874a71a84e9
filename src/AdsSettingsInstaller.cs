/*
 * Asset-based installer that binds its serialized ads settings object into the Zenject container,
 * so other classes can receive it by injection.
 */
using UnityEngine;
using Zenject;


namespace SolraVio {

    [CreateAssetMenu(fileName = "AdsSettingsInstaller", menuName = "Installers/AdsSettingsInstaller")]
    public class AdsSettingsInstaller : ScriptableObjectInstaller<AdsSettingsInstaller>
    {
        [SerializeField]
        private AdsSettings.Settings adsSettings;

        public override void InstallBindings()
        {
            Container.BindInstance(adsSettings);
        }
    }
}
