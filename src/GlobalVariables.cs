/*
 * Keeps static state reachable from anywhere: the manager, a table of sheep kinds with their list
 * icons, and the count of sheep that have passed. InitVariables rebuilds the table and the icon
 * array and zeroes the count, so calling it again resets every entry to unseen.
 */
using UnityEngine;

// シーンをまたいで使う変数
public class GlobalVariables {
	public static GameManager Manager;	// シーンのマネージャ（GameManager の Awake で設定される）
	public static SheepData[] Sheep;	// 羊の一覧（SheepType の順）
	public static GameObject[] SheepIcon;	// 図鑑の各項目
	public static int SheepCount;	// 通り過ぎた羊の数

	public static void InitVariables ()
	{
		// Row order must match SheepType, because entries are read as Sheep[(int)type]: 17 rows
		// for 17 enum values, and Star is not sorted (tall has 4, after sphere's 6).
		Sheep = new SheepData[] {
			new SheepData ("ふつうのひつじ", "どこにでもいる、ふつうのひつじ。", "sheep_normal", 1, 2.0f),
			new SheepData ("クローンひつじ", "ふつうのひつじとそっくり。よく見るとちがう。", "sheep_clone", 1, 1.5f),
			new SheepData ("くろひつじ", "まっくろな毛のひつじ。", "sheep_black", 2, 2.0f),
			new SheepData ("はいいろひつじ", "くもりの日のような色のひつじ。", "sheep_gray", 2, 2.0f),
			new SheepData ("ピンクひつじ", "ほんのりピンク色のひつじ。", "sheep_pink", 2, 2.0f),
			new SheepData ("めすひつじ", "リボンがおしゃれなひつじ。", "sheep_female", 3, 2.5f),
			new SheepData ("こひつじ", "うまれたばかりの小さなひつじ。", "sheep_child", 3, 1.5f),
			new SheepData ("おおきいひつじ", "とにかく大きいひつじ。", "sheep_big", 4, 3.0f),
			new SheepData ("モンスターひつじ", "こわい顔をしているが、やさしい。", "sheep_monster", 4, 3.0f),
			new SheepData ("はだかひつじ", "毛をかられてしまったひつじ。", "sheep_naked", 5, 2.0f),
			new SheepData ("メカひつじ", "だれかが作ったロボットのひつじ。", "sheep_mecha", 5, 2.5f),
			new SheepData ("スピードひつじ", "目にもとまらぬ速さで走るひつじ。", "sheep_speed", 5, 1.0f),
			new SheepData ("まんまるひつじ", "ボールのようにまるいひつじ。", "sheep_sphere", 6, 2.5f),
			new SheepData ("のっぽひつじ", "首も足もとても長いひつじ。", "sheep_tall", 4, 3.0f),
			new SheepData ("ステルスひつじ", "すがたを消すことができるひつじ。", "sheep_stealth", 6, 3.0f),
			new SheepData ("SSRひつじ", "めったに会えない、かがやくひつじ。", "sheep_ssr", 7, 4.0f),
			new SheepData ("くもひつじ", "空にうかぶ雲のひつじ。", "sheep_cloud", 7, 4.0f),
		};
		// One slot per sheep, each null until filled.
		SheepIcon = new GameObject[Sheep.Length];
		SheepCount = 0;
	}
}

// 羊一種類の情報
public class SheepData {
	public string Name;
	public string Explanation;
	public string SpriteName;
	public int Star;	// レア度（1〜7）
	/// <summary>
	/// In game seconds: the ordinary sheep's 2.0 is 200 frames at 0.01 game seconds per frame under
	/// a timeScale of 0.6.
	/// </summary>
	public float SheepAppearInterval;	// 出現までの秒数
	public SheepCollection Collected = SheepCollection.NOT_SEEN;

	public SheepData (string name, string explanation, string spriteName, int star, float sheepAppearInterval)
	{
		Name = name;
		Explanation = explanation;
		SpriteName = spriteName;
		Star = star;
		SheepAppearInterval = sheepAppearInterval;
	}
}
