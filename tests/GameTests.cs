// 例のシーンとフレームでゲームを動かすテスト（シードは CreateSheepWithDelay で引かれる羊を決める）
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests {
	const int NORMAL_SEED = 1;	// ふつうのひつじ（2.0 秒）
	const int FEMALE_SEED = 12;	// めすひつじ（2.5 秒、星 3）

	/// <summary>
	/// The seed is set before Build so that the game's own first draws use it; the single frame
	/// runs every Start.
	/// </summary>
	static GameManager Start (int seed)
	{
		Random.InitState (seed);
		GameManager manager = SheepScene.Build ();
		SheepScene.Frames (1);
		return manager;
	}

	static GameObject[] Sheep ()
	{
		// Spawned sheep are Instantiate copies, whose names end in “(Clone)”; the prefabs never
		// appear in SceneObjects.
		return Engine.SceneObjects ().Where (obj => obj.name.EndsWith ("_sheep(Clone)")).ToArray ();
	}

	static void TapOn (GameObject obj)
	{
		// Taps the screen pixel over the object's centre, so the tap falls inside its collider.
		Vector3 p = SheepScene.ScreenPoint (obj.transform.position);
		SheepScene.Tap (p.x, p.y);
	}

	static Animator CanvasAnimator ()
	{
		return GameObject.Find ("Canvas").GetComponent<Animator> ();
	}

	// 最初の羊が出てから 1.5 秒（ゲーム時間）待ってタップする
	static GameManager Catch (int seed)
	{
		GameManager manager = Start (seed);
		while (Sheep ().Length == 0) SheepScene.Frames (1);
		SheepScene.Frames (150);
		TapOn (Sheep ()[0]);
		return manager;
	}

	static GameManager CatchAndClose (int seed)
	{
		GameManager manager = Catch (seed);
		SheepScene.Frames (200);
		SheepScene.Click (manager.CloseButton);
		// 90 frames after closing is past the 87 frames after which the close test finds the
		// particle already gone.
		SheepScene.Frames (90);
		return manager;
	}

	[Fact]
	public void StartBuildsTheListAndSpawnsTheFirstSheepAfterItsInterval ()
	{
		GameManager manager = Start (NORMAL_SEED);
		Assert.False (manager.SheepGetDialogPanel.activeSelf);
		Assert.False (manager.SheepGetParticle.activeSelf);
		// The game slows time to 0.6, so each frame adds 0.01 game seconds.
		Assert.Equal (0.6f, Time.timeScale);
		string screen = SheepScene.Describe (manager);
		for (int i = 0; i < 17; i++) Assert.Contains ("No." + i.ToString ("000") + " Locked (1, 1, 1)\n", screen);

		// The ordinary sheep's 2.0 s is reached at frame 200: after 196 frames (1.96 s) no sheep
		// exists, and after 206 frames (2.06 s) exactly one does.
		SheepScene.Frames (195);
		Assert.Empty (Sheep ());
		SheepScene.Frames (10);
		Assert.Equal ("normal_sheep(Clone)", Assert.Single (Sheep ()).name);
	}

	// どのシードも CreateSheepWithDelay の別の枝に入る
	[Theory]
	[InlineData (2, "gray_sheep")]
	[InlineData (2112, "monster_sheep")]
	[InlineData (2223, "tall_sheep")]
	[InlineData (18688, "naked_sheep")]
	[InlineData (10029, "SSR_sheep")]
	public void CreateSheepSpawnsOneSheepOfTheDrawnType (int seed, string name)
	{
		GameManager manager = Start (NORMAL_SEED);
		Random.InitState (seed);
		manager.CreateSheep ();
		SheepScene.Frames (410);
		// OrderBy puts false before true, so the drawn sheep is expected first and the ordinary
		// first sheep last, with exactly two sheep in the scene.
		Assert.Equal (new[] { name + "(Clone)", "normal_sheep(Clone)" }, Sheep ().Select (obj => obj.name).OrderBy (n => n == "normal_sheep(Clone)"));
	}

	[Fact]
	public void CloudsDriftLeftAndComeBackBeyondTheRightEdge ()
	{
		GameManager manager = Start (NORMAL_SEED);
		Transform cloud = manager.Cloud1.transform;
		float x = cloud.position.x;
		SheepScene.Frames (1);
		// 0.003 per frame is 0.3 world units per game second.
		Assert.Equal (x - 0.003f, cloud.position.x, 4);
		Assert.NotEqual (0.3806f, cloud.localScale.x);
		Assert.NotEqual (0.0f, cloud.rotation.z);

		// Pushed far past the left edge, the cloud must reappear beyond the right edge, in the top
		// quarter of the view.
		cloud.position = new Vector3 (-10.0f, 0, 0);
		SheepScene.Frames (1);
		Vector3 v = Camera.main.WorldToViewportPoint (cloud.position);
		Assert.True (v.x > 1.0f);
		Assert.InRange (v.y, 0.75f, 1.0f);
		x = cloud.position.x;
		SheepScene.Frames (1);
		Assert.InRange (x - cloud.position.x, 0.001f, 0.004f);

		Random.InitState (43576);	// 13 番目の値で雲の羊が出る
		SheepScene.Frames (1);
		GameObject cloudSheep = GameObject.Find ("cloud_sheep(Clone)");
		v = Camera.main.WorldToViewportPoint (cloudSheep.transform.position);
		Assert.True (v.x > 1.0f);
		Assert.InRange (v.y, 0.75f, 1.0f);
	}

	[Fact]
	public void TappingANewSheepOpensTheCatchDialogAndLightsItsStars ()
	{
		GameManager manager = Catch (FEMALE_SEED);
		string screen = SheepScene.Describe (manager);
		// Right after the tap, every star is still unlit and the particle is hidden.
		Assert.Contains ("ダイアログ: めすひつじ、ゲットしたったぜ！！！ / リボンがおしゃれなひつじ。 / File No.5\n  画像 sheep_female (1, 1, 1)\n  星 ☆☆☆☆☆☆☆", screen);
		Assert.Contains ("KeyInvalidPanel 表示", screen);
		Assert.Equal ("panel_popup", CanvasAnimator ().state);
		Assert.False (manager.SheepGetParticle.activeSelf);

		SheepScene.Frames (83);
		Assert.Contains ("星 ★☆☆☆☆☆☆", SheepScene.Describe (manager));
		Assert.True (manager.SheepGetParticle.activeSelf);
		// 1.5 is the height that Build gives Image_sheep.
		Assert.Equal (1.5f, manager.SheepGetParticle.transform.position.y);

		SheepScene.Frames (100);
		Assert.Contains ("星 ★★★☆☆☆☆", SheepScene.Describe (manager));
		// Only the z component is compared, which is enough to show that the lit star keeps
		// turning.
		float angle = manager.SheepGetDialogPanel.transform.Find ("Image_star3").rotation.z;
		SheepScene.Frames (5);
		Assert.NotEqual (angle, manager.SheepGetDialogPanel.transform.Find ("Image_star3").rotation.z);
	}

	[Fact]
	public void CloseRecordsTheCatchAndTheParticleFliesToItsListEntry ()
	{
		GameManager manager = Catch (FEMALE_SEED);
		SheepScene.Frames (200);
		SheepScene.Click (manager.CloseButton);
		Assert.True (manager.GetKeyValid ());
		Assert.False (manager.KeyInvalidPanel.activeSelf);
		// Index 5 is FEMALE_SHEEP in both the table and the enum.
		Assert.Equal (SheepCollection.COLLECTED, GlobalVariables.Sheep[5].Collected);
		Assert.Equal ("panel_close_normal", CanvasAnimator ().state);

		SheepScene.Frames (52);
		Assert.False (manager.SheepGetDialogPanel.activeSelf);
		Transform particle = manager.SheepGetParticle.transform;
		Vector3 entry = GlobalVariables.SheepIcon[5].transform.position;
		// The particle must reach the list entry's position in x and y; its shrinking scale is
		// checked below.
		Assert.Equal ((entry.x, entry.y), (particle.position.x, particle.position.y));
		Assert.True (particle.localScale.x < 1.0f);

		SheepScene.Frames (35);
		Assert.False (manager.SheepGetParticle.activeSelf);
		Assert.Contains ("No.005 sheep_female (1, 1, 1) Glow\n", SheepScene.Describe (manager));
	}

	[Fact]
	public void AListEntryReviewsItsSheepAndAnotherEntryChangesTheOpenReview ()
	{
		GameManager manager = CatchAndClose (FEMALE_SEED);
		SheepScene.Click (GlobalVariables.SheepIcon[5]);
		Assert.Contains ("ダイアログ: めすひつじ / リボンがおしゃれなひつじ。 / File No.5\n  画像 sheep_female (1, 1, 1)\n  星 ★★★☆☆☆☆", SheepScene.Describe (manager));
		Assert.Equal ("panel_popup_normal", CanvasAnimator ().state);

		// Clearing the state lets the next assert prove that the second click played no animation.
		CanvasAnimator ().state = null;
		SheepScene.Click (GlobalVariables.SheepIcon[3]);
		Assert.Contains ("ダイアログ: ??? / まだ出現していません / File No.3\n  画像 question (1, 1, 1)\n  星 ☆☆☆☆☆☆☆", SheepScene.Describe (manager));
		Assert.Null (CanvasAnimator ().state);
	}

	[Fact]
	public void AListEntryClickedRightAfterStartOpensItsReview ()
	{
		GameManager manager = Start (NORMAL_SEED);
		SheepScene.Click (GlobalVariables.SheepIcon[3]);
		Assert.Contains ("ダイアログ: ??? / まだ出現していません / File No.3\n  画像 question (1, 1, 1)", SheepScene.Describe (manager));
	}

	[Fact]
	public void HomeAsksForTheTitleScene ()
	{
		GameManager manager = Start (NORMAL_SEED);
		SheepScene.Click (manager.HomeButton);
		Assert.Equal ("Title", UnityEngine.SceneManagement.SceneManager.requested);
	}

	[Fact]
	public void ASheepThatWalksOffIsCountedReadOutAndFollowed ()
	{
		GameManager manager = Start (NORMAL_SEED);
		SheepScene.Frames (205);
		GameObject first = Assert.Single (Sheep ());
		SheepScene.Frames (430);
		// False through the Object bool conversion, which means the sheep has been destroyed.
		Assert.False (first);
		Assert.Equal (1, GlobalVariables.SheepCount);
		Assert.Equal ("ひつじが1ひき", manager.TextReader.GetComponent<Text> ().text);
		Assert.Equal ("sheep_reader", manager.TextReader.GetComponent<Animator> ().state);
		SheepScene.Frames (410);
		Assert.Single (Sheep ());

		SheepScene.Click (GlobalVariables.SheepIcon[0]);
		// A type that has been seen but never caught shows ??? and a black-tinted sprite, unlike
		// the question sprite of an unseen one.
		Assert.Contains ("ダイアログ: ??? / まだゲットしていません / File No.0\n  画像 sheep_normal (0, 0, 0)", SheepScene.Describe (manager));
	}

	[Fact]
	public void SpecifyMyTypeKnowsEachSheepByItsNamePrefix ()
	{
		// No frame is run, so SpecifyMyType is tested on the prefabs before any Start.
		GameManager manager = SheepScene.Build ();
		GameObject[] sheep = {
			manager.SheepObjectNormal, manager.SheepObjectClone, manager.SheepObjectBlack, manager.SheepObjectGray,
			manager.SheepObjectPink, manager.SheepObjectFemale, manager.SheepObjectChild, manager.SheepObjectBig,
			manager.SheepObjectMonster, manager.SheepObjectBold, manager.SheepObjectMecha, manager.SheepObjectSpeed,
			manager.SheepObjectSphere, manager.SheepObjectTall, manager.SheepObjectStealth, manager.SheepObjectSSR, manager.CloudSheep };
		// Array position i must give SheepType i, so the array follows the enum order, with the
		// cloud sheep last.
		for (int i = 0; i < sheep.Length; i++) Assert.Equal ((SheepType)i, manager.SpecifyMyType (sheep[i]));
	}

	// 捕まえた羊、7 文字より短い名前、ロック中のタップ、図鑑の 16 番、新しいゲット中の図鑑は何もしない
	[Fact]
	public void IgnoredTapsAndClicks ()
	{
		GameManager manager = Start (FEMALE_SEED);
		var stone = new GameObject ("stone");
		stone.AddComponent<Collider2D> ();
		// “stone” has a collider but a five-letter name, so the hit opens nothing.
		TapOn (stone);
		Assert.False (manager.SheepGetDialogPanel.activeSelf);
		Object.Destroy (stone);

		while (Sheep ().Length == 0) SheepScene.Frames (1);
		SheepScene.Frames (150);
		GameObject sheep = Sheep ()[0];
		TapOn (sheep);
		CanvasAnimator ().state = null;
		TapOn (sheep);
		// A second tap on the caught sheep while its dialog is open plays nothing.
		Assert.Null (CanvasAnimator ().state);
		SheepScene.Click (GlobalVariables.SheepIcon[3]);
		Assert.Contains ("ダイアログ: めすひつじ、ゲットしたったぜ！！！", SheepScene.Describe (manager));

		SheepScene.Click (manager.CloseButton);
		SheepScene.Frames (90);
		TapOn (sheep);
		// Entry 16 is CLOUD_SHEEP.
		SheepScene.Click (GlobalVariables.SheepIcon[16]);
		Assert.False (manager.SheepGetDialogPanel.activeSelf);
	}
}
