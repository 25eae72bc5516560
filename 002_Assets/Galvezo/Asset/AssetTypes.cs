/*
 * Declares the generic asset-loading contract and the sound purpose enum. Every ILoader overload
 * takes an AssetBundlePath and an AssetPath and returns an IObservable of the asset type. The
 * overloads differ only in which of the error, timeout and progress callbacks they accept.
 */
namespace Galvezo.Asset
{
    /// <summary>
    /// The UnityEngine.Object constraint means only Unity object types can be loaded through this
    /// contract.
    /// </summary>
    public interface ILoader<AssetT> where AssetT : UnityEngine.Object
    {
        System.IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, System.Action<System.Exception> onError, System.Action onTimeout, System.Action<float> onProgress);
        System.IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, System.Action<System.Exception> onError, System.Action onTimeout);
        System.IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, System.Action<float> onProgress);
        System.IObservable<AssetT> LoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath);
    }

    /// <summary>
    /// Members number from 0, so an unset SoundPurpose reads as CommonSe.
    /// </summary>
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
