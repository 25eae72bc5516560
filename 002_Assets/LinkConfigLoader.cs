/*
 * Loads a JSON config for one environment from the Resources folder and starts the SDK with it.
 * ConfigNames lists the environment names that Initialize can load.
 */
using System.Collections.Generic;
using System.Linq;
using QuateMex;
using UnityEngine;

/// <summary>
/// SandboxやProduction環境ごとにApp ID等の情報をLinkConfigとして切り替える処理のサンプル
/// </summary>
public static class LinkConfigLoader
{
	public static IEnumerable<string> ConfigNames =>
		Resources.LoadAll("QuateMex/Config").Select(textAsset => textAsset.name);

	/// <summary>
	/// Resourceから env ごとの設定ファイルを読み込み初期化
	/// </summary>
	public static void Initialize(string configName)
	{
		var textAsset = Resources.Load<TextAsset>($"QuateMex/Config/{configName}");
		// A TextAsset must exist at this path: if it is missing, Resources.Load returns null and
		// reading .text throws a NullReferenceException.
		var config = JsonUtility.FromJson<LinkConfig>(textAsset.text);

		LinkSystem.Initialize(config);
		LinkSystem.Log($"Initialized as Env:{configName}");
	}
}
