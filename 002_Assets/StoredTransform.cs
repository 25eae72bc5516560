using UnityEngine;

/// <summary>
/// Transform の位置・回転・拡大率を保存しておく値
/// </summary>
public struct StoredTransform
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 localScale;
}
