namespace Galvezo.Asset
{
    public interface ILoader<AssetT> where AssetT : UnityEngine.Object
    {
        UniRx.IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, System.Action<System.Exception> onError, System.Action onTimeout, System.Action<float> onProgress);
        UniRx.IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, System.Action<System.Exception> onError, System.Action onTimeout);
        UniRx.IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, System.Action<float> onProgress);
        UniRx.IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath);
    }

    public enum SoundPurpose
    {
        CommonSe,
        BGM,
        DefaultSe,
        DefaultVoice,
        EnviromentSe,
        LobbyCharacterSe,
        LobbyCharacterVoice,
        CharacterStrength,
        SkitVoice
    }
}
