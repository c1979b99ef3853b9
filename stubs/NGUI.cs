// Stand-in for the NGUI interface library: the widgets that the game's scripts use, each a
// MonoBehaviour. A checkbox or popup calls its change handler (onChange) when its value changes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UIProgressBar : MonoBehaviour {
	public float value;
}

public class UIToggle : MonoBehaviour {
	bool on;
	public Action onChange;
	public bool value {
		get => on;
		set { if (on == value) return; on = value; onChange?.Invoke(); }
	}
}

public class UIPopupList : MonoBehaviour {
	string choice;
	public readonly List<string> items = new List<string>();
	public Action onChange;
	public void AddItem(string item) => items.Add(item);
	public string value {
		get => choice;
		set { choice = value; onChange?.Invoke(); }
	}
}
