// エンジンのシーン読み込みの代わり: GameManager が読むシーンを作り、フレームを回し、画面に見えるものを文字にする
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static helpers used by Program and the tests: Build makes the scene, Frames, Wait, Tap and Click
/// advance it, and Describe renders what is visible as text.
/// </summary>
public static class SheepScene {
	// シーンを作って GameManager の public フィールドを埋める（Start は最初のフレームで呼ばれる）
	public static GameManager Build ()
	{
		// Clears all objects, coroutines, time and any requested scene, so each Build starts from
		// an empty world instead of adding to the last one.
		Engine.Reset ();
		// This is the only camera, so Camera.main and ScreenPoint use it; with its default size
		// the view spans x −2.8125 to 2.8125 and y −5 to 5.
		Add<Camera> ("Main Camera", null).transform.position = new Vector3 (0, 0, -10);

		var manager = Add<GameManager> ("GameManager", null);
		manager.Cloud1 = Cloud ("Cloud1", -1.5f, 4.0f);
		manager.Cloud2 = Cloud ("Cloud2", 0.5f, 3.2f);
		manager.Cloud3 = Cloud ("Cloud3", 2.0f, 4.5f);
		manager.Cloud4 = Cloud ("Cloud4", 1.0f, 2.8f);
		// The cloud sheep prefab gets only a sprite here: with no Collider2D a tap never hits it,
		// and it has no SheepController.
		manager.CloudSheep = Prefab ("cloud_sheep");
		manager.CloudSheep.AddComponent<SpriteRenderer> ().size = new Vector3 (2.0f, 1.2f, 0);

		manager.SheepObjectNormal = Sheep ("normal_sheep");
		manager.SheepObjectBlack = Sheep ("black_sheep");
		manager.SheepObjectPink = Sheep ("pink_sheep");
		manager.SheepObjectFemale = Sheep ("female_sheep");
		manager.SheepObjectChild = Sheep ("child_sheep");
		manager.SheepObjectBig = Sheep ("big_sheep");
		manager.SheepObjectMecha = Sheep ("mecha_sheep");
		manager.SheepObjectBold = Sheep ("naked_sheep");
		manager.SheepObjectTall = Sheep ("tall_sheep");
		manager.SheepObjectSSR = Sheep ("SSR_sheep");
		manager.SheepObjectStealth = Sheep ("stealth_sheep");
		manager.SheepObjectSphere = Sheep ("sphere_sheep");
		manager.SheepObjectMonster = Sheep ("monster_sheep");
		manager.SheepObjectSpeed = Sheep ("speed_sheep");
		manager.SheepObjectGray = Sheep ("gray_sheep");
		manager.SheepObjectClone = Sheep ("clone_sheep");
		manager.SheepGetParticle = Make ("SheepGetParticle", null);

		// The Animator lets the tests find the Canvas by name and read its last played state; the
		// dialog, the buttons and the list are its children.
		var canvas = Add<Animator> ("Canvas", null).gameObject;
		var panel = Make ("SheepGetDialogPanel", canvas);
		Add<Image> ("Image_sheep", panel).transform.position = new Vector3 (0, 1.5f, 0);
		Add<Text> ("Text_explanation", panel);
		Add<Text> ("Text_type", panel);
		Add<Text> ("Text_file_no", panel);
		for (int i = 1; i <= 7; i++) Add<Image> ("Image_star" + i, panel);
		manager.SheepGetDialogPanel = panel;
		manager.CloseButton = Add<Button> ("CloseButton", canvas).gameObject;
		manager.HomeButton = Add<Button> ("HomeButton", canvas).gameObject;
		manager.KeyInvalidPanel = Make ("KeyInvalidPanel", canvas);
		manager.KeyInvalidPanel.SetActive (false);
		manager.TextReader = Add<Text> ("TextReader", canvas).gameObject;
		manager.TextReader.AddComponent<Animator> ();
		// The layout puts child i at (−2, −1.5 − 0.2·i), so the child at index 5 sits at (−2,
		// −2.5).
		var list = Add<VerticalLayoutGroup> ("ListContents", canvas);
		list.transform.position = new Vector3 (-2.0f, -1.5f, 0);
		list.spacing = 0.2f;
		manager.ListContentsObject = list.gameObject;

		// Describe later looks up each list icon's Text, Image and Glow children by these names,
		// and Glow starts hidden.
		var item = Prefab ("ListItem");
		item.AddComponent<Button> ();
		item.AddComponent<Image> ();
		Add<Text> ("Text", item);
		Add<Image> ("Image", item);
		Make ("Glow", item).SetActive (false);
		manager.ListItemPrefab = item;
		return manager;
	}

	static GameObject Make (string name, GameObject parent)
	{
		var obj = new GameObject (name);
		if (parent) obj.transform.SetParent (parent.transform, false);
		return obj;
	}

	static T Add<T> (string name, GameObject parent) where T : Component, new ()
	{
		return Make (name, parent).AddComponent<T> ();
	}

	/// <summary>
	/// isPrefab keeps the object and its children out of SceneObjects, so they get no Start or
	/// Update and are not found by Find, Camera.main or OverlapPoint; only Instantiate copies enter
	/// the scene.
	/// </summary>
	static GameObject Prefab (string name)
	{
		return new GameObject (name) { isPrefab = true };
	}

	static GameObject Sheep (string name)
	{
		var sheep = Prefab (name);
		// Sprite and collider share 1.2 × 1.0, so the tappable box matches the width that Describe
		// and SheepController use for screen edges.
		sheep.AddComponent<SpriteRenderer> ().size = new Vector3 (1.2f, 1.0f, 0);
		sheep.AddComponent<Collider2D> ().size = new Vector3 (1.2f, 1.0f, 0);
		sheep.AddComponent<SheepController> ();
		return sheep;
	}

	static GameObject Cloud (string name, float x, float y)
	{
		var cloud = Add<SpriteRenderer> (name, null);
		cloud.size = new Vector3 (5.0f, 2.5f, 0);
		cloud.transform.position = new Vector3 (x, y, 0);
		return cloud.gameObject;
	}

	public static void Frames (int n)
	{
		for (int i = 0; i < n; i++) Engine.RunFrame ();
	}

	// 実時間で seconds 秒ぶんのフレームを回す
	public static void Wait (float seconds)
	{
		// Real seconds become frames, e.g. 1.5 s → 90 frames, which is 0.9 game seconds at the
		// timeScale of 0.6 that the game sets; a negative value runs no frames.
		Frames ((int)System.Math.Round (seconds / Engine.frameStep));
	}

	// 画面の点を 1 フレームだけ押す
	public static void Tap (float x, float y)
	{
		// The button counts as held for this one frame only, so Input.GetMouseButton(0) is true
		// during exactly one Update pass.
		Input.mousePosition = new Vector3 (x, y, 0);
		Input.mouseHeld = true;
		Engine.RunFrame ();
		Input.mouseHeld = false;
	}

	// ボタンを押して 1 フレーム進める
	public static void Click (GameObject button)
	{
		// Invokes the listeners directly, with no hit test, then runs a frame so their effects
		// reach Update.
		button.GetComponent<Button> ().onClick.Invoke ();
		Engine.RunFrame ();
	}

	public static Vector3 ScreenPoint (Vector3 world)
	{
		Camera camera = Camera.main;
		Vector3 v = camera.WorldToViewportPoint (world);
		// Scales viewport by pixel size, e.g. world (0, 1.5) → viewport (0.5, 0.65) → screen (540,
		// 1248).
		return new Vector3 (v.x * camera.pixelWidth, v.y * camera.pixelHeight, 0);
	}

	public static string Describe (GameManager manager)
	{
		var s = new StringBuilder ();
		s.AppendLine ("--- " + Time.time.ToString ("0.00") + " 秒（ゲーム時間）");
		foreach (var obj in Engine.SceneObjects ()) {
			var renderer = obj.GetComponent<SpriteRenderer> ();
			// Only scene objects that have a sprite and “sheep” in the name are listed, which
			// includes cloud_sheep copies.
			if (!renderer || !obj.name.Contains ("sheep")) continue;
			float half_width = renderer.bounds.size.x / 2.0f;
			Vector3 p = ScreenPoint (obj.transform.position);
			// A sheep is listed while any part of it is on screen: with half width 0.6 at x 3.3
			// its left edge is at 2.7, which is screen x 1058 ≤ 1080, so it appears.
			if (ScreenPoint (obj.transform.position + new Vector3 (half_width, 0, 0)).x >= 0 && ScreenPoint (obj.transform.position + new Vector3 (-half_width, 0, 0)).x <= Camera.main.pixelWidth) {
				s.AppendLine ("羊 " + obj.name + " 画面 (" + p.x.ToString ("0") + ", " + p.y.ToString ("0") + ")");
			}
		}
		var panel = manager.SheepGetDialogPanel.transform;
		// Uses the hierarchy flag, so the dialog is also left out while the Canvas is inactive.
		if (panel.gameObject.activeInHierarchy) {
			s.AppendLine ("ダイアログ: " + panel.Find ("Text_type").GetComponent<Text> ().text + " / " + panel.Find ("Text_explanation").GetComponent<Text> ().text + " / " + panel.Find ("Text_file_no").GetComponent<Text> ().text);
			s.AppendLine ("  画像 " + Show (panel.Find ("Image_sheep").GetComponent<Image> ()));
			string stars = "";
			// A star is lit only when its sprite is named “star”; a missing sprite prints as
			// unlit.
			for (int i = 1; i <= 7; i++) stars += Name (panel.Find ("Image_star" + i).GetComponent<Image> ().sprite) == "star" ? "★" : "☆";
			Quaternion r = panel.Find ("Image_star1").rotation;
			// For a rotation about z alone, z = sin(θ/2) and w = cos(θ/2), so atan2 gives θ/2 in
			// radians and ×360/π turns it into θ in degrees.
			s.AppendLine ("  星 " + stars + " 回転 " + (System.Math.Atan2 (r.z, r.w) * 360.0 / System.Math.PI).ToString ("0") + "°");
		}
		if (manager.SheepGetParticle.activeInHierarchy) {
			Vector3 p = manager.SheepGetParticle.transform.position;
			s.AppendLine ("パーティクル (" + p.x.ToString ("0.00") + ", " + p.y.ToString ("0.00") + ") 大きさ " + manager.SheepGetParticle.transform.localScale.x.ToString ("0.00"));
		}
		if (manager.KeyInvalidPanel.activeInHierarchy) s.AppendLine ("KeyInvalidPanel 表示");
		s.AppendLine ("読み上げ: " + manager.TextReader.GetComponent<Text> ().text + " (" + manager.TextReader.GetComponent<Animator> ().state + ")");
		foreach (var icon in GlobalVariables.SheepIcon) {
			if (!icon) continue;
			s.AppendLine ("  " + icon.transform.Find ("Text").GetComponent<Text> ().text + " " + Show (icon.transform.Find ("Image").GetComponent<Image> ()) + (icon.transform.Find ("Glow").gameObject.activeSelf ? " Glow" : ""));
		}
		if (UnityEngine.SceneManagement.SceneManager.requested != null) s.AppendLine ("シーン: " + UnityEngine.SceneManagement.SceneManager.requested);
		return s.ToString ();
	}

	static string Name (Sprite sprite)
	{
		return sprite ? sprite.name : "なし";
	}

	static string Show (Image image)
	{
		return Name (image.sprite) + " (" + image.color.r + ", " + image.color.g + ", " + image.color.b + ")";
	}
}
