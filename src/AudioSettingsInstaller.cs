/*
 * Asset-based installer that registers two serialized settings objects, one for the audio
 * warehouse and one for background music. Both go into the Zenject container as instances,
 * injectable by their types.
 */
using UnityEngine;
using Zenject;


namespace SolraVio {

    [CreateAssetMenu(fileName = "AudioSettingsInstaller", menuName = "Installers/AudioSettingsInstaller")]
    public class AudioSettingsInstaller : ScriptableObjectInstaller<AudioSettingsInstaller>
    {
        [SerializeField]
        AudioWarehouse.Settings auWareHouse;
        [SerializeField]
        [Space(5)]
        BackGroundMusicPlayer.Settings backMusic;


        public override void InstallBindings()
        {
            Container.BindInstance(auWareHouse);
            Container.BindInstance(backMusic);
        }
    }
}
