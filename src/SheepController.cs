/*
 * Moves the sheep right each frame by Speed times the scaled frame time. Once its left edge passes
 * the right screen edge, it bumps the shared count, has the manager read the count out and create
 * the next sheep, then destroys itself. Start only ever promotes its type from unseen to seen.
 */
using UnityEngine;

// 羊: 右へ歩き、画面の右端を越えたら数を数えて、次の羊を呼ぶ
public class SheepController : MonoBehaviour {
	public float Speed = 2.0f;	// 歩く速さ（ゲーム時間 1 秒あたり）

	void Start ()
	{
		SheepType type = GlobalVariables.Manager.SpecifyMyType (gameObject);
		if (GlobalVariables.Sheep [(int)type].Collected == SheepCollection.NOT_SEEN) {
			GlobalVariables.Sheep [(int)type].Collected = SheepCollection.SEEN;
		}
	}

	void Update ()
	{
		transform.Translate (Speed * Time.deltaTime, 0, 0);

		// 左端が画面の右端を越えたら
		float half_width = GetComponent<SpriteRenderer> ().bounds.size.x / 2.0f;
		if (Camera.main.WorldToViewportPoint (transform.position + new Vector3 (-half_width, 0, 0)).x > 1.0f) {
			GlobalVariables.SheepCount++;
			GlobalVariables.Manager.ReadUpSheepCount ();
			GlobalVariables.Manager.CreateSheep ();
			Destroy (gameObject);
		}
	}
}
