using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The in-game log panel: keeps the last 30 lines put to it.
/// </summary>
public class debugview : MonoBehaviour {
	public static debugview view;

	public Text text;

	private Queue<string> lines = new Queue<string>();

	void Awake () {
		view = this;
	}

	public void put(string line) {
		lines.Enqueue(line);
		while(lines.Count > 30) {
			lines.Dequeue();
		}
		text.text = string.Join("\n", lines.ToArray());
	}
}
