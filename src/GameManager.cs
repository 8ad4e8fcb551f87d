/*
 * Runs the main sheep-watching screen. It spawns one randomly chosen sheep prefab at a time at a
 * fixed start point, drifts four decorative clouds and now and then a cloud sheep, and turns a tap
 * on a sheep into a capture dialog. Taps go from Update through GetTapObject and SpecifyMyType,
 * and open the new-capture dialog only for sheep whose GlobalVariables.Sheep entry is not yet
 * COLLECTED; closing that dialog marks the entry collected and flies a particle to the matching
 * list icon. The list icons built in RegisterSheepType reopen the same panel in a read-only mode.
 * flagKeyValid and sheepDialogType together keep taps and list clicks from opening a second dialog
 * while one is showing, and Start must run InitVariables before the list is built because the
 * icons read the collection data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Registers itself in GlobalVariables.Manager on Awake so other scripts can reach CreateSheep,
/// ReadUpSheepCount and SpecifyMyType.
/// </summary>
public class GameManager : MonoBehaviour {
	//// 羊
	public GameObject SheepObjectNormal;
	/// <summary>
	/// Each sheep prefab is spawned by CreateSheepWithDelay, and tapped instances are typed by
	/// their name prefix in SpecifyMyType, so names need a recognised prefix and at least seven
	/// characters.
	/// </summary>
	public GameObject SheepObjectBlack;
	public GameObject SheepObjectPink;
	public GameObject SheepObjectFemale;
	public GameObject SheepObjectChild;
	public GameObject SheepObjectBig;
	public GameObject SheepObjectMecha;
	public GameObject SheepObjectBold;
	public GameObject SheepObjectTall;
	public GameObject SheepObjectSSR;
	public GameObject SheepObjectStealth;
	public GameObject SheepObjectSphere;
	public GameObject SheepObjectMonster;
	public GameObject SheepObjectSpeed;
	public GameObject SheepObjectGray;
	public GameObject SheepObjectClone;

	// ゲットした時のエフェクト
	public GameObject SheepGetParticle;

	// 雲
	public GameObject Cloud1;
	/// <summary>
	/// Cloud1 to Cloud4 are gathered into the cloud array in Start and moved every frame; each
	/// needs a SpriteRenderer, whose bounds give MoveCloud the cloud's width.
	/// </summary>
	public GameObject Cloud2;
	public GameObject Cloud3;
	public GameObject Cloud4;
	/// <summary>
	/// Instantiated by MoveCloud at a very low per-frame chance; it also needs a SpriteRenderer for
	/// its width.
	/// </summary>
	public GameObject CloudSheep;

	// 羊ゲット表示のパネル
	public GameObject SheepGetDialogPanel;
	public GameObject CloseButton;
	public GameObject HomeButton;

	/// <summary>
	/// Shown exactly while taps are locked, since SetKeyValid sets it active to the opposite of the
	/// flag.
	/// </summary>
	public GameObject KeyInvalidPanel;

	/// <summary>
	/// Needs a Text and an Animator with a sheep_reader state; ReadUpSheepCount writes to it and
	/// replays it.
	/// </summary>
	public GameObject TextReader;


	/// <summary>
	/// Parallel arrays indexed 0 to 3: cloud[i] moves by cloudSpeed[i] and is scaled to
	/// cloudScale[i], a random walk that MoveCloud keeps apart from the transform.
	/// </summary>
	GameObject[] cloud;
	Vector3[] cloudScale;
	float[] cloudSpeed;

	/// <summary>
	/// ListItemPrefab is cloned once per collection entry under ListContentsObject; the prefab
	/// needs a Button and children named Text, Image and Glow.
	/// </summary>
	public GameObject ListItemPrefab;
	public GameObject ListContentsObject;
	private int count;
	// 定数
	private const float SHEEP_POSITION_Y = 0.13f;
	/// <summary>
	/// With the Y value above, this is the spawn point shared by every sheep and by the cloud sheep
	/// before it is moved.
	/// </summary>
	private const float SHEEP_POSITION_X = -5.0f;
	/// <summary>
	/// Viewport x bounds: a cloud whose right edge passes below 0 is sent back to just beyond 1.
	/// </summary>
	private const float CLOUD_LEFT_MAX_VIEW_PORT = -0.0f;
	private const float CLOUD_RIGHT_MAX_VIEW_PORT = 1.0f;
	/// <summary>
	/// Each ratio R is used as Random.value * R &gt; R - 1, so a draw passes with a chance of about
	/// 1 in R; for example BLACK at 30 passes when Random.value exceeds 29/30, about 3.3 percent.
	/// </summary>
	private const float NORMAL_SHEEP_RATIO = 100.0f;
	private const float CLONE_SHEEP_RATIO = 3.0f;
	private const float BLACK_SHEEP_RATIO =  30.0f;
	private const float GRAY_SHEEP_RATIO = 50.0f;
	private const float PINK_SHEEP_RATIO =  100.0f;
	private const float FEMALE_SHEEP_RATIO =  200.0f;
	private const float CHILD_SHEEP_RATIO =  1000.0f;
	private const float BIG_SHEEP_RATIO =  2000.0f;
	private const float MONSTER_SHEEP_RATIO =  2000.0f;
	private const float TALL_SHEEP_RATIO =  3000.0f;
	private const float NAKED_SHEEP_RATIO =  8000.0f;
	private const float MECHA_SHEEP_RATIO =  12000.0f;
	private const float SPEED_SHEEP_RATIO =  15000.0f;
	private const float SPHERE_SHEEP_RATIO =  20000.0f;
	private const float STEALTH_SHEEP_RATIO =  40000.0f;
	private const float SSR_SHEEP_RATIO =  100000.0f;
	private const float CLOUD_SHEEP_RATIO =  600000.0f;
	/// <summary>
	/// Allowed band for each cloud's x and y scale; the start value 0.3806 lies inside it.
	/// </summary>
	private const float CLOUD_MAX_SCALE =  0.43f;
	private const float CLOUD_MIN_SCALE =  0.3f;
	private const float CLOUD_MAX_ANGLE =  3.0f;
	private const float CLOUD_MIN_ANGLE =  -3.0f;
	/// <summary>
	/// Number of star images on the dialog panel, named Image_star1 to Image_star7.
	/// </summary>
	private const int MAX_STAR_COUNT = 7;

	/// <summary>
	/// Set when the new-capture dialog opens and copied into the saved field on close, so the
	/// collection and icon update use the type that was shown.
	/// </summary>
	SheepType currentCatchType = SheepType.NORMAL_SHEEP;	// 直前につかまえた羊のタイプ
	SheepType currentCatchTypeSaved = SheepType.NORMAL_SHEEP;	// 表示する羊のタイプ
	/// <summary>
	/// While false, GetPushEvent reports no press, so Update opens no dialog; both dialog builders
	/// clear it and OnCloseButton sets it again.
	/// </summary>
	bool flagKeyValid = true;
	/// <summary>
	/// NEW_GET blocks list clicks in OnSelectSheepButton and makes OnCloseButton record a capture;
	/// CHECK and CLOSED do neither.
	/// </summary>
	SheepDialogType sheepDialogType = SheepDialogType.CLOSED;

	// マネージャの取得キーロック状態の設定
	public void SetKeyValid (bool value) { flagKeyValid = value; KeyInvalidPanel.SetActive(!flagKeyValid); }
	public bool GetKeyValid () { return flagKeyValid; }	// キーの受付状態を取得
	// Use this for initialization
	void Awake()
	{
		// Set in Awake so the reference exists before any object's Start runs.
		GlobalVariables.Manager = this;


	}
	void Start () {
		cloud = new GameObject[4];
		cloud[0] = Cloud1;
		cloud[1] = Cloud2;
		cloud[2] = Cloud3;
		cloud[3] = Cloud4;
		cloudScale = new Vector3[4];
		cloudSpeed = new float[4];
		for(int i=0;i<4;i++)
		{
			// Every cloud starts at scale 0.3806 and speed 0.003 units per frame; MoveCloud picks
			// a new random speed only after a cloud wraps around.
			cloudScale[i] = new Vector3(0.3806f,0.3806f,1.0f);
			cloudSpeed[i] = 0.003f;
		}

		// Must run before RegisterSheepType, which reads each entry's Collected state and sprite
		// name.
		GlobalVariables.InitVariables ();

		SheepGetDialogPanel.SetActive (false);	// ダイアログパネルは初めは見えない
		SheepGetParticle.SetActive (false);	// パーティクルも見えない

		var button = CloseButton.GetComponent<Button>();
		button.onClick.AddListener( () => { OnCloseButton(); } );
		button = HomeButton.GetComponent<Button>();
		button.onClick.AddListener( () => { OnHomeButton(); } );

		RegisterSheepType ();

		// Scales game time to 60 percent, which slows every WaitForSeconds here, such as spawn
		// waits and star timing, but not MoveCloud's per-frame steps, which are not multiplied by
		// deltaTime.
		Time.timeScale = 0.6f;

		// Queues the first spawn; this class itself queues no further spawns, so later ones depend
		// on calls to the public CreateSheep.
		CreateSheep ();

	}
	
	// Update is called once per frame
	void Update () {
		// Clouds move on every frame, even while a dialog is open.
		MoveCloud ();

		var obj = GetTapObject();

		if ( obj )
		{
			// SpecifyMyType reads prefixes of up to seven characters with Substring, which throws
			// on shorter names, so such objects are skipped here.
			if (obj.name.Length < 7)
			{
				return;
			}

			SheepType type = SpecifyMyType (obj);

			// A tap on an already collected kind does nothing; once the dialog opens, the key lock
			// stops GetTapObject from reporting taps, so holding the button does not reopen it.
			if (GlobalVariables.Sheep [(int)type].Collected != SheepCollection.COLLECTED)
			{
				CreateSheepGetDialogBox (type);
			}
		}

	}

	private void CreateSheepGetDialogBox(SheepType sheeptype)
	{
		// Locks taps and marks the dialog as a new capture before anything is shown, so list
		// clicks are ignored until OnCloseButton.
		SetKeyValid (false);
		sheepDialogType = SheepDialogType.NEW_GET;
		SheepGetDialogPanel.SetActive (true);	// ダイアログパネルを見えるようにする

		var cv = GameObject.Find ("Canvas");

		// Rebind resets the Canvas animator so panel_popup plays from its start even if another
		// panel clip was midway.
		cv.GetComponent<Animator> ().Rebind ();
		cv.GetComponent<Animator> ().Play ("panel_popup");

		Transform sheep_obj = SheepGetDialogPanel.transform.Find ("Image_sheep");	// 羊の画像表示オブジェクトを取得
		sheep_obj.gameObject.GetComponent<Image> ().sprite = Resources.Load<Sprite> (GlobalVariables.Sheep [(int)sheeptype].SpriteName);		// 羊の画像を設定
		// A white tint undoes the black silhouette tint that CreateExplanationDialogBox may have
		// left on this shared image.
		sheep_obj.gameObject.GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f);


		Transform comment_obj = SheepGetDialogPanel.transform.Find ("Text_explanation");	// 解説テキストオブジェクトを取得
		comment_obj.GetComponent<Text> ().text = GlobalVariables.Sheep [(int)sheeptype].Explanation;	// テキストを設定

		SheepGetDialogPanel.transform.Find ("Text_type").GetComponent<Text> ().text = GlobalVariables.Sheep [(int)sheeptype].Name + "、ゲットしたったぜ！！！";
		// The file number is the SheepType's integer value, the same index used into
		// GlobalVariables.Sheep and SheepIcon.
		SheepGetDialogPanel.transform.Find ("Text_file_no").GetComponent<Text> ().text = "File No." + ((int)sheeptype);
		this.currentCatchType = sheeptype;

		// Started by name so OnCloseButton can stop it with the same string; otherwise it never
		// ends.
		StartCoroutine ("SheepGetDialogStar", sheeptype);

		StartCoroutine ("SheepGetDialogDelayedParticleOn");

	}

	IEnumerator SheepGetDialogDelayedParticleOn()
	{
		Transform sheep_obj = SheepGetDialogPanel.transform.Find ("Image_sheep");	// 羊の画像表示オブジェクトを取得

		// Waits 0.8 seconds of scaled time, the same delay as before the first star lights.
		yield return new WaitForSeconds (0.8f);

		SheepGetParticle.transform.localScale = new Vector3 (1, 1, 1);
		// Reset to full size and placed over the sheep image, since
		// CompleteSheepGetParticleAnimation2nd leaves it shrunk and elsewhere.
		SheepGetParticle.transform.position = sheep_obj.position;
		SheepGetParticle.SetActive (true);
		yield break;
	}

	IEnumerator SheepGetDialogStar(SheepType type)
	{
		// Resets all seven stars to gray and unrotated, clearing lit and spinning stars from an
		// earlier dialog.
		for(int i = 1; i <= MAX_STAR_COUNT; i++)
		{ 
			SheepGetDialogPanel.transform.Find ("Image_star"+i).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("star_gray");
			Quaternion r = Quaternion.Euler (0.0f, 0.0f, 0.0f);
			SheepGetDialogPanel.transform.Find ("Image_star"+i).transform.rotation = r;
		}
		int count = 1;
		yield return new WaitForSeconds (0.8f);


		// Lights stars one by one up to the entry's Star count; the check comes after lighting, so
		// at least one star lights even if Star is zero.
		while (true) {
			GameObject obj = SheepGetDialogPanel.transform.Find ("Image_star" + count).gameObject;
			Vector3 scale = obj.transform.localScale;

			SheepGetDialogPanel.transform.Find ("Image_star" + count).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("star");

			// Pops the star from four times its scale down in steps of half the scale: with scale
			// 1 the sizes are 4, 3.5, 3, 2.5, 2, 1.5, 1, set 0.01 seconds apart.
			for (float size = scale.x * 4.0f; size >= scale.x; size -= scale.x / 2.0f) {
				obj.transform.localScale = new Vector3 (size, size, scale.z);
				yield return new WaitForSeconds (0.01f);
			}
			// Ends at exactly 1 whatever scale was read above.
			obj.transform.localScale = new Vector3 (1.0f, 1.0f, scale.z);

			if (count >= GlobalVariables.Sheep [(int)type].Star) {
				break;
			}

			count++;
		}

	

		// Spins the lit stars forever, 2 degrees every 0.04 seconds up to 360000 degrees, then
		// pauses one second and restarts from 0; only StopCoroutine in OnCloseButton ends it.
		while (true) {
			float angle = 0.0f;
			while (angle < 360000.0f) {
				for (int i = 1; i <= count; i++) {
					Quaternion r = Quaternion.Euler (0.0f, 0.0f, angle);
					SheepGetDialogPanel.transform.Find ("Image_star" + i).transform.rotation = r;
				}
					yield return new WaitForSeconds (0.04f);
					angle += 2.0f;

			
			}
			yield return new WaitForSeconds (1.0f);

		}
	}

	// 既に捕まえている場合に解説を表示する
	private void CreateExplanationDialogBox(SheepType sheeptype, bool panel_on)
	{
		// Locks taps like the new-capture dialog but marks CHECK, so list clicks can still swap
		// the content and closing records no capture.
		SetKeyValid (false);
		sheepDialogType = SheepDialogType.CHECK;

		// 羊の画像を表示
		Transform sheep_obj = SheepGetDialogPanel.transform.Find ("Image_sheep");	// 羊の画像表示オブジェクトを取得
		// Clears any silhouette tint first; only the SEEN branch below turns it black again.
		sheep_obj.gameObject.GetComponent<Image> ().color = new Color(1.0f, 1.0f, 1.0f);
		SheepGetDialogPanel.transform.Find ("Text_file_no").GetComponent<Text> ().text = "File No." + ((int)sheeptype);

		// Three display states: collected shows the full sprite and text, seen shows the sprite
		// tinted black with no name, and not seen shows the question image.
		if (GlobalVariables.Sheep[(int)sheeptype].Collected == SheepCollection.COLLECTED)
		{
			sheep_obj.gameObject.GetComponent<Image> ().sprite = Resources.Load<Sprite> (GlobalVariables.Sheep [(int)sheeptype].SpriteName);		// 羊の画像を設定


			Transform comment_obj = SheepGetDialogPanel.transform.Find ("Text_explanation");	// 解説テキストオブジェクトを取得
			comment_obj.GetComponent<Text> ().text = GlobalVariables.Sheep [(int)sheeptype].Explanation;	// テキストを設定

			SheepGetDialogPanel.transform.Find ("Text_type").GetComponent<Text> ().text = GlobalVariables.Sheep [(int)sheeptype].Name;
		}
		else if (GlobalVariables.Sheep[(int)sheeptype].Collected == SheepCollection.SEEN)
		{
			sheep_obj.gameObject.GetComponent<Image> ().sprite = Resources.Load<Sprite> (GlobalVariables.Sheep [(int)sheeptype].SpriteName);		// 羊の画像を設定
			sheep_obj.gameObject.GetComponent<Image> ().color = new Color (0.0f, 0.0f, 0.0f);

			Transform comment_obj = SheepGetDialogPanel.transform.Find ("Text_explanation");	// 解説テキストオブジェクトを取得
			comment_obj.GetComponent<Text> ().text = "まだゲットしていません";	// テキストを設定

			SheepGetDialogPanel.transform.Find ("Text_type").GetComponent<Text> ().text = "???";
		}
		else if (GlobalVariables.Sheep[(int)sheeptype].Collected == SheepCollection.NOT_SEEN)
		{
			sheep_obj.gameObject.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("question");		// 羊の画像を設定

			Transform comment_obj = SheepGetDialogPanel.transform.Find ("Text_explanation");	// 解説テキストオブジェクトを取得
			comment_obj.GetComponent<Text> ().text = "まだ出現していません";	// テキストを設定

			SheepGetDialogPanel.transform.Find ("Text_type").GetComponent<Text> ().text = "???";
		}

		Vector3[] path = new Vector3[2];
		path[0].Set(GlobalVariables.SheepIcon[(int)sheeptype].transform.position.x, GlobalVariables.SheepIcon[(int)sheeptype].transform.position.y,0);
		path[1].Set(SheepGetDialogPanel.transform.position.x, SheepGetDialogPanel.transform.position.y, SheepGetDialogPanel.transform.position.z);
		// Stars stay gray unless the entry is collected, in which case the first Star of them are
		// lit; no animation plays here.
		for(int i = 1; i <= MAX_STAR_COUNT; i++)
		{ 
			SheepGetDialogPanel.transform.Find ("Image_star"+i).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("star_gray");

			if (GlobalVariables.Sheep [(int)sheeptype].Collected == SheepCollection.COLLECTED) {
				if (i <= GlobalVariables.Sheep [(int)sheeptype].Star) {
					SheepGetDialogPanel.transform.Find ("Image_star" + i).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("star");
				}
			}
		}

		// パネルをポップアップさせる
		SheepGetDialogPanel.SetActive (true);

		// panel_on is the panel's active state before this call; the popup plays only if the panel
		// was hidden, so clicking another icon while it is open just replaces the content.
		if (!panel_on) {
			var cv = GameObject.Find ("Canvas");

			cv.GetComponent<Animator>().Rebind();
			cv.GetComponent<Animator> ().Play ("panel_popup_normal");
		} else {

		}
	}


	/// <summary>
	/// True on every frame that mouse button 0 is held, not only on the press, and false whenever
	/// taps are locked.
	/// </summary>
	private bool GetPushEvent(){
		// クリック・タップしている間 true を返す

		bool result = Input.GetMouseButton (0);
		if (result && GetKeyValid ())
		{
			return true;
		}
		else {
			return false;
		}
	}

	private GameObject GetTapObject ()
	{
		GameObject hitObj = null;

		if (GetPushEvent ()) {
			var screenPosition = Input.mousePosition;
			// z is the distance from the camera that ScreenToWorldPoint needs; only x and y matter
			// to OverlapPoint.
			screenPosition.z = 10f;
			var targetPosition = Camera.main.ScreenToWorldPoint (screenPosition);
			// Returns one collider at that point or null, so where sheep overlap only one of them
			// is picked.
			var hitCollider = Physics2D.OverlapPoint (targetPosition);
			if (hitCollider) {
				hitObj = hitCollider.transform.gameObject;

			}
		}
		return hitObj;
	}


	// ひつじを生成する（外部から呼び出すことができるインタフェース）
	public void CreateSheep()
	{
		// Started by name; each call queues one spawn, and calls made while an earlier one is
		// still waiting run side by side.
		StartCoroutine ("CreateSheepWithDelay");
	}


	IEnumerator CreateSheepWithDelay()
	{

		GameObject obj = SheepObjectNormal;
		// Each test draws its own Random.value and the first to pass wins, so the chances chain:
		// female about 0.5 percent, then clone about a third of the remaining draws, then black
		// about 3.3 percent of what is left, and so on; normal, entry 0, is the default.
		float wait = GlobalVariables.Sheep [0].SheepAppearInterval;

		if ((Random.value * FEMALE_SHEEP_RATIO) > 199.0f) {
			obj = SheepObjectFemale;
			wait = GlobalVariables.Sheep [5].SheepAppearInterval;
		} else if (((Random.value * CLONE_SHEEP_RATIO) > 2.0f)) {
			obj = SheepObjectClone;
			wait = GlobalVariables.Sheep [1].SheepAppearInterval;
		}else if ((Random.value * BLACK_SHEEP_RATIO) > 29.0f) {
			obj = SheepObjectBlack;
			wait = GlobalVariables.Sheep [2].SheepAppearInterval;
		} else if ((Random.value * GRAY_SHEEP_RATIO) > 49.0f) {
			obj = SheepObjectGray;
			wait = GlobalVariables.Sheep [3].SheepAppearInterval;
		} else if ((Random.value *PINK_SHEEP_RATIO) > 99.0f) {
			obj = SheepObjectPink;
			wait = GlobalVariables.Sheep [4].SheepAppearInterval;
		} else if ((Random.value * CHILD_SHEEP_RATIO) > 999.0f) {
			obj = SheepObjectChild;
			wait = GlobalVariables.Sheep [6].SheepAppearInterval;
		} else if ((Random.value * BIG_SHEEP_RATIO) > 1999.0f) {
			obj = SheepObjectBig;
			wait = GlobalVariables.Sheep [7].SheepAppearInterval;
		} else if ((Random.value * MONSTER_SHEEP_RATIO) > 1999.0f) {
			obj = SheepObjectMonster;
			wait = GlobalVariables.Sheep [8].SheepAppearInterval;
		} else if ((Random.value * TALL_SHEEP_RATIO) > 2999.0f) {
			obj = SheepObjectTall;
			wait = GlobalVariables.Sheep [13].SheepAppearInterval;
		} else if ((Random.value * STEALTH_SHEEP_RATIO) > 39999.0f) {
			obj = SheepObjectStealth;
			wait = GlobalVariables.Sheep [14].SheepAppearInterval;
		} else if ((Random.value * SPHERE_SHEEP_RATIO) > 19999.0f) {
			obj = SheepObjectSphere;
			wait = GlobalVariables.Sheep [12].SheepAppearInterval;
		} else if ((Random.value * SPEED_SHEEP_RATIO) > 14999.0f) {
			obj = SheepObjectSpeed;
			wait = GlobalVariables.Sheep [11].SheepAppearInterval;
		} else if ((Random.value * MECHA_SHEEP_RATIO) > 11999.0f) {
			obj = SheepObjectMecha;
			wait = GlobalVariables.Sheep [10].SheepAppearInterval;
		} else if ((Random.value * NAKED_SHEEP_RATIO) > 7999.0f) {
			obj = SheepObjectBold;
			wait = GlobalVariables.Sheep [9].SheepAppearInterval;
		} else if ((Random.value * SSR_SHEEP_RATIO) > 99999.0f) {
			obj = SheepObjectSSR;
			wait = GlobalVariables.Sheep [15].SheepAppearInterval;
		}

		// The wait is the chosen entry's SheepAppearInterval in scaled time, after which the
		// prefab appears at the fixed spawn point.
		yield return new WaitForSeconds (wait);
		Instantiate (obj, new Vector3(SHEEP_POSITION_X, SHEEP_POSITION_Y,0), Quaternion.identity);
		yield break;

	}

	/// <summary>
	/// Steps are in world units per frame with no deltaTime, so cloud speed follows the frame rate.
	/// </summary>
	private void MoveCloud()
	{
		for(int i=0;i<4;i++)
		{
			float half_width = cloud[i].GetComponent<SpriteRenderer>().bounds.size.x/2.0f;

			// Tests the cloud's right edge, its center plus half the sprite width, so it wraps
			// only after leaving the left side completely.
			if(Camera.main.WorldToViewportPoint(cloud[i].transform.position+new Vector3(half_width,0,0)).x<CLOUD_LEFT_MAX_VIEW_PORT)
			{
				// Respawns just past the right edge at a random height between 75 and 100 percent
				// of the viewport, with a new speed between 0.001 and 0.004.
				Vector3 v = Camera.main.ViewportToWorldPoint( new Vector3(CLOUD_RIGHT_MAX_VIEW_PORT,Random.value * 0.25f + 0.75f,0) );
				cloud[i].transform.position = new Vector3(v.x+half_width,v.y,0);
				cloudSpeed[i] = Random.value * 0.003f + 0.001f;
			}	
			cloud[i].transform.Translate(-cloudSpeed[i],0,0);

			// Random walk of up to ±0.0005 per axis per frame; a value past a bound is pulled back
			// by 0.01, e.g. 0.4305 becomes 0.4205.
			cloudScale[i] += new Vector3( (Random.value*0.001f) - 0.0005f, (Random.value*0.001f) - 0.0005f, 0 );

			if(	cloudScale[i].x > CLOUD_MAX_SCALE ){ cloudScale[i].x -= 0.01f; }
			if( cloudScale[i].x < CLOUD_MIN_SCALE ){ cloudScale[i].x += 0.01f; }
			if( cloudScale[i].y > CLOUD_MAX_SCALE ){ cloudScale[i].y -= 0.01f; }
			if( cloudScale[i].y < CLOUD_MIN_SCALE ){ cloudScale[i].y += 0.01f; }
			cloud[i].transform.localScale = cloudScale[i];

			// Replaces the rotation each frame with a random z angle of at most ±0.005 degrees, so
			// no tilt builds up.
			cloud[i].transform.rotation = Quaternion.Euler( 0,0,(Random.value*0.01f) - 0.005f );
			if( cloud[i].transform.rotation.z > CLOUD_MAX_ANGLE ){ cloud[i].transform.rotation = Quaternion.Euler( 0,0, CLOUD_MAX_ANGLE - 0.02f ); }
			if( cloud[i].transform.rotation.z < CLOUD_MIN_ANGLE ){ cloud[i].transform.rotation = Quaternion.Euler( 0,0, CLOUD_MIN_ANGLE + 0.02f ); }
		}

		// Passes only when Random.value is at least 599999/600000, roughly once in 600000 frames;
		// the cloud sheep then starts off-screen to the right, like a wrapped cloud.
		if (((Random.value) * CLOUD_SHEEP_RATIO) >= 599999.0f) {
			GameObject tmp = Instantiate (CloudSheep, new Vector3(SHEEP_POSITION_X, SHEEP_POSITION_Y,0), Quaternion.identity);
			float half_width = tmp.GetComponent<SpriteRenderer> ().bounds.size.x / 2.0f;
			Vector3 v = Camera.main.ViewportToWorldPoint (new Vector3 (CLOUD_RIGHT_MAX_VIEW_PORT, Random.value * 0.25f + 0.75f, 0));
			tmp.transform.position = new Vector3 (v.x + half_width, v.y, 0);
		}
	}

	private void RegisterSheepType()
	{
		GameObject SheepIcon;
		Button button;
		// Builds 17 list entries, indices 0 to 16, so GlobalVariables.Sheep and SheepIcon must
		// hold at least 17 entries.
		const int SHEEP_COUNT = 17;
		for(int i = 0; i < SHEEP_COUNT; i++)
		{
			GlobalVariables.SheepIcon[i] = Instantiate (ListItemPrefab);
			GlobalVariables.SheepIcon [i].transform.SetParent (ListContentsObject.transform, false);

			button = GlobalVariables.SheepIcon [i].GetComponent<Button>();
			// Copies the loop variable so each listener captures its own index; capturing i
			// directly would give every button 17.
			int index = i;
			button.onClick.AddListener( () => { OnSelectSheepButton(index); } );

			SheepIcon = GlobalVariables.SheepIcon [i];
			// Labels are zero-padded to three digits, e.g. index 5 shows No.005.
			SheepIcon.transform.Find ("Text").GetComponent<Text> ().text = "No." + i.ToString("000");

			if (GlobalVariables.Sheep [i].Collected == SheepCollection.NOT_SEEN) {
				SheepIcon.transform.Find ("Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Locked");

			} else if (GlobalVariables.Sheep [i].Collected == SheepCollection.SEEN) {
				SheepIcon.transform.Find ("Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> (GlobalVariables.Sheep [i].SpriteName);
				// A black tint shows a seen but uncaught sheep as a silhouette.
				SheepIcon.transform.Find ("Image").GetComponent<Image>().color = new Color(0,0,0);

			} else {
				SheepIcon.transform.Find ("Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> (GlobalVariables.Sheep [i].SpriteName);
			}
		}
	}



	void OnSelectSheepButton(int n)
	{
		// Ignores index 16 and above, so only icons 0 to 15 open a dialog.
		if ((n+1) >= 17) {
			return;
		}

		// List clicks are ignored while a new-capture dialog is shown; activeInHierarchy tells the
		// dialog whether to play its popup.
		if (sheepDialogType != SheepDialogType.NEW_GET) {
			CreateExplanationDialogBox ((SheepType)n, SheepGetDialogPanel.activeInHierarchy);
		}
	}

	void OnHomeButton()
	{
		// Time.timeScale is a static setting, so the 0.6 set in Start stays in effect after this
		// load unless something resets it.
		SceneManager.LoadScene ("Title");
	}

	void OnCloseButton()
	{
		// Unlocks taps at once, while the panel stays visible for another 0.5 seconds during the
		// close animation.
		SetKeyValid (true);

		// Saves the type before a later capture can overwrite currentCatchType, so the particle
		// flight and the icon update refer to this one.
		currentCatchTypeSaved = currentCatchType;

		var cv = GameObject.Find ("Canvas");

		cv.GetComponent<Animator>().Rebind();
		cv.GetComponent<Animator>().Play ("panel_close_normal");

		// A CHECK dialog only closes; the rest of the method runs only for a new capture.
		if (sheepDialogType != SheepDialogType.NEW_GET) {

			sheepDialogType = SheepDialogType.CLOSED;
			StartCoroutine ("PanelCloseDelayed");
			return;
		}

		sheepDialogType = SheepDialogType.CLOSED;
		StartCoroutine ("PanelCloseDelayed");

		// Stops the spinning star coroutine by the name it was started with.
		StopCoroutine ("SheepGetDialogStar");

		// Records the capture once; the particle flies from the world origin to the icon's
		// position over 0.5 seconds, and iTween then calls CompleteSheepGetParticleAnimation on
		// this object.
		if (GlobalVariables.Sheep [(int)currentCatchTypeSaved].Collected != SheepCollection.COLLECTED) {
			GlobalVariables.Sheep [(int)currentCatchTypeSaved].Collected = SheepCollection.COLLECTED;
			SheepGetParticle.SetActive (true);
			Vector3[] path = new Vector3[2];
			path [0].Set (0, 0, 0);
			path [1].Set (GlobalVariables.SheepIcon [(int)currentCatchTypeSaved].transform.position.x, GlobalVariables.SheepIcon [(int)currentCatchType].transform.position.y, 0);
			iTween.MoveTo (SheepGetParticle, 
				iTween.Hash (
					"path", path,      
					"time", 0.5f,
					"easetype", iTween.EaseType.easeOutQuad,
					"oncomplete", "CompleteSheepGetParticleAnimation",
					"oncompletetarget", this.gameObject));
		}
	}

	IEnumerator PanelCloseDelayed()
	{
		// Half a second of scaled time lets the close animation finish before the panel is hidden.
		yield return new WaitForSeconds (0.5f);	// 0.5秒待ってから羊ゲット画面を消す

		SheepGetDialogPanel.SetActive (false);	// ダイアログパネルを見えなくする


		yield break;
	}

	void CompleteSheepGetParticleAnimation()
	{
		// iTween calls this method by name, so it starts the coroutine that finishes the effect.
		StartCoroutine ("CompleteSheepGetParticleAnimation2nd");
	}

	IEnumerator CompleteSheepGetParticleAnimation2nd()
	{

		float size = 1f;
		// Shrinks the effect by 0.03 per frame over 30 frames, from 1 down to 0.13 at the last
		// step.
		for (int i = 0; i < 30; i++) {
			SheepGetParticle.transform.localScale = new Vector3 (size,size,size);
			size -= 0.03f;
			yield return new WaitForEndOfFrame ();
		}
		// The icon switches to the full-color sprite only after the shrink.
		var obj = GlobalVariables.SheepIcon [(int)currentCatchTypeSaved].transform.Find ("Image").GetComponent<Image> ();

		obj.sprite = Resources.Load<Sprite> (GlobalVariables.Sheep [(int)currentCatchTypeSaved].SpriteName);
		obj.color = new Color (1, 1, 1);

		// Turned off and on again so the Glow object goes through a fresh activation even if it
		// was already active.
		GlobalVariables.SheepIcon [(int)currentCatchTypeSaved].transform.Find ("Glow").gameObject.SetActive(false);
		GlobalVariables.SheepIcon [(int)currentCatchTypeSaved].transform.Find ("Glow").gameObject.SetActive(true);

		SheepGetParticle.SetActive (false);


		yield break;
	}

	public SheepType SpecifyMyType(GameObject obj)
	{
		// Returns NORMAL_SHEEP if no prefix matches; the big_ test sits outside the chain, but no
		// prefix in the chain matches a big_ name, so it keeps BIG_SHEEP.
		SheepType type = SheepType.NORMAL_SHEEP;
		for (int i = 0; i < 17; i++) {

			if (obj.name.Substring (0, 4) == "big_") {
				type = SheepType.BIG_SHEEP;
			}
			if (obj.name.Substring (0, 6) == "clone_") {
				type = SheepType.CLONE_SHEEP;
			}   else if (obj.name.Substring (0, 6) == "child_") {
				type = SheepType.CHILD_SHEEP;
			}  else if (obj.name.Substring (0, 5) == "tall_") {
				type = SheepType.TALL_SHEEP;
			} else if (obj.name.Substring (0, 7) == "sphere_") {
				type = SheepType.SPHERE_SHEEP;
			} else if (obj.name.Substring (0, 6) == "mecha_") {
				type = SheepType.MECHA_SHEEP;
			} else if (obj.name.Substring (0, 7) == "monster") {
				type = SheepType.MONSTER_SHEEP;
			} else if (obj.name.Substring (0, 6) == "speed_") {
				type = SheepType.SPEED_SHEEP;
			} else if (obj.name.Substring (0, 4) == "SSR_") {
				type = SheepType.SSR_SHEEP;
			} else if (obj.name.Substring (0, 6) == "naked_") {
				type = SheepType.NAKED_SHEEP;
			} else if (obj.name.Substring (0, 6) == "cloud_") {
				type = SheepType.CLOUD_SHEEP;
			} else if (obj.name.Substring (0, 7) == "normal_") {
				type = SheepType.NORMAL_SHEEP;
			} else if (obj.name.Substring (0, 7) == "female_") {
				type = SheepType.FEMALE_SHEEP;
			}  else if (obj.name.Substring (0, 6) == "black_") {
				type = SheepType.BLACK_SHEEP;
			}  else if (obj.name.Substring (0, 5) == "pink_") {
				type = SheepType.PINK_SHEEP;
			} else if (obj.name.Substring (0, 5) == "gray_") {
				type = SheepType.GRAY_SHEEP;
			} else if (obj.name.Substring (0, 7) == "stealth" ) {
				type = SheepType.STEALTH_SHEEP;
			}
		}

		return type;
	}
	/// <summary>
	/// Spawns a fixed round of sixteen sheep, gray twice, 0.2 to 2.2 seconds apart, and repeats it
	/// forever.
	/// </summary>
	IEnumerator test()
	{
		while (true) {

			Instantiate (SheepObjectChild, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);
			Instantiate (SheepObjectBig, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);

			Instantiate (SheepObjectTall, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);
			Instantiate (SheepObjectStealth, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);

			Instantiate (SheepObjectSphere, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);
			Instantiate (SheepObjectSpeed, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (0.2f);

			Instantiate (SheepObjectMonster, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (2.2f);


			Instantiate (SheepObjectGray, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);
			Instantiate (SheepObjectPink, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);
			Instantiate (SheepObjectBlack, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);
			Instantiate (SheepObjectNormal, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);
			Instantiate (SheepObjectFemale, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);

		
			Instantiate (SheepObjectGray, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);
			Instantiate (SheepObjectSSR, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);
			Instantiate (SheepObjectMecha, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (2.2f);
			Instantiate (SheepObjectBold, new Vector3 (SHEEP_POSITION_X, SHEEP_POSITION_Y, 0), Quaternion.identity);
			yield return new WaitForSeconds (1.2f);


		}
	}

	/// <summary>
	/// Shows the current GlobalVariables.SheepCount in TextReader and replays its sheep_reader clip
	/// from the start via Rebind.
	/// </summary>
	public void ReadUpSheepCount()
	{
		MakeString ();

		TextReader.GetComponent<Text> ().text = "ひつじが" + GlobalVariables.SheepCount + "ひき";
		TextReader.GetComponent<Animator> ().Rebind ();
		TextReader.GetComponent<Animator> ().Play ("sheep_reader");
	}

	List<string> MakeString()
	{
		// Adds the reading of the hundred-million group to the list; for 250000000, n is 2 and the
		// list becomes ひつじが, に, while an n above 9 adds an empty string.
		int num = GlobalVariables.SheepCount;
		List<string> list = new List<string>();

		list.Add ("ひつじが");
		int n = num / 100000000;
		if (n > 0) {
			list.Add (Make1to10_NormalDigit_Number (n));
		}
		return list;
	}

	string Make1to10_NormalDigit_Number(int num)
	{
		// Returns the reading for 1 to 9, and an empty string for anything else, including 0.
		string str = string.Empty;
		if (num == 1) {
			str = "いち";
		} else if (num == 2) {
			str = "に";
		} else if (num == 3) {
			str = "さん";
		} else if (num == 4) {
			str = "よん";
		} else if (num == 5) {
			str = "ご";
		} else if (num == 6) {
			str = "ろく";
		} else if (num == 7) {
			str = "なな";
		} else if (num == 8) {
			str = "はち";
		} else if (num == 9) {
			str = "きゅう";
		}
		return str;
	}

	string Make1to10_1000_Number(int num)
	{
		// Same readings, except that 1 gives an empty string, so a leading one before the unit is
		// left unspoken.
		string str = string.Empty;
		if (num == 1) {
			str = string.Empty;
		} else if (num == 2) {
			str = "に";
		} else if (num == 3) {
			str = "さん";
		} else if (num == 4) {
			str = "よん";
		} else if (num == 5) {
			str = "ご";
		} else if (num == 6) {
			str = "ろく";
		} else if (num == 7) {
			str = "なな";
		} else if (num == 8) {
			str = "はち";
		} else if (num == 9) {
			str = "きゅう";
		}
		return str;
	}
}
