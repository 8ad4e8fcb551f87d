// Unity エンジンのスタンドイン（本物ではない）。ここには Unity が無いので、GameManager が使うメンバーと、
// ホスト（example）がシーンを作ってフレームを回すための少しのメンバー（「ホスト用」）だけを持つ。
// 描画、物理エンジン、エディタは無い。位置はすべてワールド座標で、親は子を動かさない。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public void Set (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1.0f }; } }

		// Unity と同じく z、x、y の順に回す
		public static Quaternion Euler (float x, float y, float z)
		{
			double h = Math.PI / 360.0;
			double cx = Math.Cos (x * h), sx = Math.Sin (x * h), cy = Math.Cos (y * h), sy = Math.Sin (y * h), cz = Math.Cos (z * h), sz = Math.Sin (z * h);
			return new Quaternion {
				x = (float)(cy * sx * cz + sy * cx * sz), y = (float)(sy * cx * cz - cy * sx * sz),
				z = (float)(cy * cx * sz - sy * sx * cz), w = (float)(cy * cx * cz + sy * sx * sz) };
		}
	}

	public struct Color
	{
		public float r, g, b;
		public Color (float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object obj) { return obj != null && !obj.destroyed; }

		public static GameObject Instantiate (GameObject original)
		{
			return Instantiate (original, original.transform.position, original.transform.rotation);
		}

		// コピーはシーンに入り、子とコンポーネントもコピーされ、コピーの MonoBehaviour は Awake を受ける
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation)
		{
			var awake = new List<MonoBehaviour> ();
			GameObject copy = original.Copy (null, awake);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var behaviour in awake) behaviour.Call ("Awake");
			return copy;
		}

		public static void Destroy (Object obj)
		{
			// Takes effect at once here, with children destroyed and the object dropped from the
			// scene list immediately, whereas Unity destroys at the end of the current frame.
			obj.destroyed = true;
			if (obj is Component component) {
				component.gameObject.components.Remove (component);
				return;
			}
			var go = (GameObject)obj;
			foreach (var c in go.components) c.destroyed = true;
			foreach (var child in go.transform.children.ToArray ()) Destroy (child.gameObject);
			go.transform.SetParent (null, true);
			Engine.objects.Remove (go);
		}
	}

	public class GameObject : Object
	{
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();
		public bool isPrefab;	// ホスト用: プレハブ（とその子）はシーンに入らない
		bool active = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform ();
			transform.gameObject = this;
			components.Add (transform);
			Engine.objects.Add (this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool inScene { get { return transform.parent == null ? !isPrefab : transform.parent.gameObject.inScene; } }

		public void SetActive (bool value) { active = value; }

		public T GetComponent<T> () where T : Component
		{
			foreach (var c in components) if (c is T found) return found;
			return null;
		}

		// ホスト用: シーンの中なら MonoBehaviour はすぐ Awake を受ける
		public T AddComponent<T> () where T : Component, new ()
		{
			var c = new T ();
			c.gameObject = this;
			components.Add (c);
			if (c is MonoBehaviour behaviour && inScene) behaviour.Call ("Awake");
			return c;
		}

		public void SendMessage (string methodName)
		{
			foreach (var c in components.ToArray ()) if (c is MonoBehaviour behaviour) behaviour.Call (methodName);
		}

		// シーンの中の、アクティブなオブジェクトだけを探す
		public static GameObject Find (string name)
		{
			// Only exact names match here; Unity also treats a name containing '/' as a hierarchy
			// path.
			foreach (var obj in Engine.SceneObjects ()) if (obj.name == name && obj.activeInHierarchy) return obj;
			return null;
		}

		internal GameObject Copy (Transform parent, List<MonoBehaviour> awake)
		{
			var copy = new GameObject (name) { active = active };
			copy.transform.SetParent (parent, true);
			copy.transform.position = transform.position;
			copy.transform.localScale = transform.localScale;
			copy.transform.rotation = transform.rotation;
			foreach (var c in components) {
				if (c == transform) continue;
				var k = c.Copy ();
				k.gameObject = copy;
				copy.components.Add (k);
				if (k is MonoBehaviour behaviour) awake.Add (behaviour);
			}
			foreach (var child in transform.children) child.gameObject.Copy (copy.transform, awake);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T> (); }
		internal virtual Component Copy () { return (Component)MemberwiseClone (); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		public Quaternion rotation = Quaternion.identity;
		public Transform parent { get; private set; }
		internal readonly List<Transform> children = new List<Transform> ();

		// 直接の子だけを、非アクティブでも探す
		public Transform Find (string n)
		{
			foreach (var child in children) if (child.gameObject.name == n) return child;
			return null;
		}

		// 位置はワールド座標のままなので、worldPositionStays は何も変えない
		public void SetParent (Transform p, bool worldPositionStays)
		{
			if (parent != null) parent.children.Remove (this);
			parent = p;
			if (p != null) p.children.Add (this);
		}

		// Unity と同じく自分の向きで動かす（向きで回したベクトルを足す）
		public void Translate (float x, float y, float z)
		{
			Quaternion q = rotation;
			float tx = 2 * (q.y * z - q.z * y), ty = 2 * (q.z * x - q.x * z), tz = 2 * (q.x * y - q.y * x);
			position += new Vector3 (x + q.w * tx + q.y * tz - q.z * ty, y + q.w * ty + q.z * tx - q.x * tz, z + q.w * tz + q.x * ty - q.y * tx);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		// private なメソッドも、エンジンと同じく名前で探す
		MethodInfo Method (string name) { return GetType ().GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); }

		internal object Call (string name, params object[] args)
		{
			MethodInfo m = Method (name);
			return m == null ? null : m.Invoke (this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? null : args, null);
		}

		public void StartCoroutine (string methodName) { StartCoroutine (methodName, null); }

		// 最初の yield まではすぐに進む
		public void StartCoroutine (string methodName, object value)
		{
			var routine = new Engine.Routine { owner = this, name = methodName, it = (IEnumerator)Call (methodName, value) };
			Engine.Step (routine);
			if (!routine.done) Engine.routines.Add (routine);
		}

		public void StopCoroutine (string methodName)
		{
			foreach (var routine in Engine.routines) if (routine.owner == this && routine.name == methodName) routine.done = true;
		}
	}

	public class WaitForSeconds
	{
		public readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame {}

	// ホスト用: シーンのオブジェクトと動いているコルーチンを持ち、フレームを回す
	public static class Engine
	{
		public const float frameStep = 1.0f / 60.0f;	// 1 フレームの実時間（秒）
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Routine> routines = new List<Routine> ();

		internal class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator it;
			public object wait;
			public int frame;
			public float until;
			public bool done;
		}

		static int frameCount;

		// 新しいシーンを始める
		public static void Reset ()
		{
			objects.Clear ();
			routines.Clear ();
			frameCount = 0;
			Time.time = 0.0f;
			Time.timeScale = 1.0f;
			Input.mouseHeld = false;
			SceneManagement.SceneManager.requested = null;
		}

		// シーンの中の（プレハブでない）オブジェクト
		public static IEnumerable<GameObject> SceneObjects ()
		{
			foreach (var obj in objects.ToArray ()) if (obj && obj.inScene) yield return obj;
		}

		// 1 フレーム: Start と Update、次に null と WaitForSeconds で待つコルーチン、最後に WaitForEndOfFrame で待つコルーチン
		public static void RunFrame ()
		{
			frameCount++;
			Time.deltaTime = frameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var obj in SceneObjects ()) {
				foreach (var c in obj.components.ToArray ()) {
					if (!(c is MonoBehaviour behaviour) || !behaviour || !obj.activeInHierarchy) continue;
					if (!behaviour.started) { behaviour.started = true; behaviour.Call ("Start"); }
					behaviour.Call ("Update");
				}
			}
			Resume (r => r.wait is WaitForSeconds ? Time.time >= r.until : !(r.wait is WaitForEndOfFrame) && r.frame < frameCount);
			Resume (r => r.wait is WaitForEndOfFrame);
			routines.RemoveAll (r => r.done);
		}

		static void Resume (Predicate<Routine> ready)
		{
			foreach (var routine in routines.ToArray ()) if (!routine.done && ready (routine)) Step (routine);
		}

		internal static void Step (Routine routine)
		{
			if (!routine.owner || !routine.it.MoveNext ()) { routine.done = true; return; }
			routine.wait = routine.it.Current;
			routine.frame = frameCount;
			if (routine.wait is WaitForSeconds w) routine.until = Time.time + w.seconds;
		}
	}

	// ゲーム時間は timeScale に従う
	public static class Time
	{
		public static float timeScale = 1.0f;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Random
	{
		static System.Random random = new System.Random ();
		/// <summary>
		/// System.Random stands in for Unity's generator, so a seed gives other draws than in
		/// Unity, and value never reaches 1.0, although Unity's range is inclusive.
		/// </summary>
		public static float value { get { return (float)random.NextDouble (); } }
		public static void InitState (int seed) { random = new System.Random (seed); }
	}

	public static class Input
	{
		public static bool mouseHeld;	// ホスト用: 左ボタンが押されているか
		public static Vector3 mousePosition;	// ホスト用に書ける
		/// <summary>
		/// Only button 0 can be held here; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton (int button) { return button == 0 && mouseHeld; }
	}

	// 正射影で、z 方向を向いたカメラ
	public class Camera : Component
	{
		public float orthographicSize = 5.0f;
		public int pixelWidth = 1080, pixelHeight = 1920;

		public static Camera main {
			get {
				// Takes the first active camera; Unity's Camera.main takes the first enabled
				// camera tagged MainCamera, and no tag is checked here.
				foreach (var obj in Engine.SceneObjects ()) if (obj.activeInHierarchy && obj.GetComponent<Camera> ()) return obj.GetComponent<Camera> ();
				return null;
			}
		}

		float halfWidth { get { return orthographicSize * pixelWidth / pixelHeight; } }

		public Vector3 ViewportToWorldPoint (Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3 (p.x + (v.x - 0.5f) * 2 * halfWidth, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
		}

		public Vector3 WorldToViewportPoint (Vector3 w)
		{
			Vector3 p = transform.position;
			return new Vector3 ((w.x - p.x) / (2 * halfWidth) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 s) { return ViewportToWorldPoint (new Vector3 (s.x / pixelWidth, s.y / pixelHeight, s.z)); }
	}

	// 位置を中心とする箱
	public class Collider2D : Component
	{
		public Vector3 size = new Vector3 (1.0f, 1.0f, 0.0f);	// ホスト用
	}

	public static class Physics2D
	{
		// 点を含む、シーンの中の最初のアクティブなコライダー
		public static Collider2D OverlapPoint (Vector3 point)
		{
			foreach (var obj in Engine.SceneObjects ()) {
				var c = obj.GetComponent<Collider2D> ();
				Vector3 p = obj.transform.position;
				// Tests a box of this size centred on the position, ignoring scale and rotation;
				// Unity tests the collider's real shape.
				if (c && obj.activeInHierarchy && Math.Abs (point.x - p.x) <= c.size.x / 2 && Math.Abs (point.y - p.y) <= c.size.y / 2) return c;
			}
			return null;
		}
	}

	public class Sprite : Object {}

	public struct Bounds { public Vector3 size; }

	public class SpriteRenderer : Component
	{
		public Vector3 size = new Vector3 (1.0f, 1.0f, 0.0f);	// ホスト用: 大きさ 1 のときの絵の大きさ
		public Bounds bounds { get { Vector3 s = transform.localScale; return new Bounds { size = new Vector3 (size.x * s.x, size.y * s.y, 0.0f) }; } }
	}

	public static class Resources
	{
		// ビルドの横の Resources フォルダにその名前の PNG があるときだけ返す
		public static T Load<T> (string path) where T : Object, new ()
		{
			// Unity loads assets packed into the build; here the result is an empty object named
			// after the path, or null when no such PNG file exists.
			return File.Exists (Path.Combine (AppContext.BaseDirectory, "Resources", path + ".png")) ? new T { name = path } : null;
		}
	}

	public class Animator : Component
	{
		public string state;	// ホスト用: 最後に再生したステート
		public void Rebind () { state = null; }
		/// <summary>
		/// Only records the name; no animation runs and nothing that it would animate changes.
		/// </summary>
		public void Play (string stateName) { state = stateName; }
	}
}

namespace UnityEngine.UI
{
	public class Button : Component
	{
		public class ButtonClickedEvent
		{
			readonly List<Action> listeners = new List<Action> ();
			public void AddListener (Action call) { listeners.Add (call); }
			public void Invoke () { foreach (var call in listeners.ToArray ()) call (); }
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent ();

		// コピーは自分のリスナーを持つ
		internal override Component Copy ()
		{
			var button = (Button)base.Copy ();
			button.onClick = new ButtonClickedEvent ();
			return button;
		}
	}

	public class Text : Component { public string text; }

	public class Image : Component
	{
		public Sprite sprite;
		public Color color = new Color (1.0f, 1.0f, 1.0f);
	}

	// 子を上から下へ spacing ずつ並べる
	public class VerticalLayoutGroup : MonoBehaviour
	{
		public float spacing = 1.0f;

		void Update ()
		{
			// Places every child, inactive ones included, with no child heights or padding;
			// Unity's layout skips inactive children.
			for (int i = 0; i < transform.children.Count; i++) transform.children[i].position = transform.position + new Vector3 (0.0f, -spacing * i, 0.0f);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static string requested;	// ホスト用: 読み込みを頼まれたシーン
		/// <summary>
		/// Only records the name; nothing is unloaded or loaded, unlike Unity.
		/// </summary>
		public static void LoadScene (string sceneName) { requested = sceneName; }
	}
}
