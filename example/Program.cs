// 例: シーンを作り、標準入力のコマンド（1 行に 1 つ）でゲームを遊ぶ。引数があれば Random のシードにする
using System;
using UnityEngine;

public static class Program {
	const string USAGE = "使い方: tap X Y（画面の点を押す） | close | home | list N（図鑑の項目 N） | wait S（S 秒待つ）";

	public static void Main (string[] args)
	{
		// A first argument that is not an integer makes int.Parse throw before any scene exists; a
		// valid one fixes every later UnityEngine.Random draw, so a run can be repeated.
		if (args.Length > 0) UnityEngine.Random.InitState (int.Parse (args[0]));
		GameManager manager = SheepScene.Build ();
		// One frame runs first so that every MonoBehaviour's Start has run before the opening
		// screen is printed.
		Engine.RunFrame ();
		Console.Write (SheepScene.Describe (manager));
		string line;
		while ((line = Console.ReadLine ()) != null) {
			string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			float x = 0, y = 0;
			int n = 0;
			if (w.Length == 3 && w[0] == "tap" && float.TryParse (w[1], out x) && float.TryParse (w[2], out y)) {
				SheepScene.Tap (x, y);
			} else if (w.Length == 1 && w[0] == "close") {
				SheepScene.Click (manager.CloseButton);
			} else if (w.Length == 1 && w[0] == "home") {
				SheepScene.Click (manager.HomeButton);
			} else if (w.Length == 2 && w[0] == "list" && int.TryParse (w[1], out n) && n >= 0 && n < GlobalVariables.SheepIcon.Length) {
				SheepScene.Click (GlobalVariables.SheepIcon[n]);
			} else if (w.Length == 2 && w[0] == "wait" && float.TryParse (w[1], out x)) {
				SheepScene.Wait (x);
			} else {
				Console.WriteLine (USAGE);
				// Skips the redraw, since a rejected command ran no frame.
				continue;
			}
			Console.Write (SheepScene.Describe (manager));
		}
	}
}
