// iTween の置き換え（本物ではない）。GameManager が呼ぶ MoveTo と Hash だけを持つ。
// MoveTo は対象を path に沿ってゲーム時間で time 秒かけて動かし、終わると oncompletetarget に oncomplete を送る。
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutQuad }

	Vector3[] path;
	float time;
	float elapsed;
	bool easeOutQuad;
	string oncomplete;
	GameObject oncompletetarget;

	// キーと値を交互に並べて表を作る
	public static Hashtable Hash (params object[] args)
	{
		var table = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		var tween = target.AddComponent<iTween> ();
		tween.path = (Vector3[])args["path"];
		tween.time = (float)args["time"];
		// Any other ease type moves linearly here, where iTween applies it; iTween's default is
		// easeOutExpo.
		tween.easeOutQuad = args["easetype"] is EaseType.easeOutQuad;
		tween.oncomplete = (string)args["oncomplete"];
		tween.oncompletetarget = (GameObject)args["oncompletetarget"];
	}

	void Update ()
	{
		elapsed += Time.deltaTime;
		float t = System.Math.Min (elapsed / time, 1.0f);
		if (easeOutQuad) t = t * (2.0f - t);

		// 点と点の間はまっすぐ進む
		float f = t * (path.Length - 1);
		int i = System.Math.Min ((int)f, path.Length - 2);
		Vector3 a = path[i], b = path[i + 1];
		f -= i;
		transform.position = new Vector3 (a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);

		if (elapsed >= time) {
			Destroy (this);
			if (oncompletetarget) oncompletetarget.SendMessage (oncomplete);
		}
	}
}
