// Stand-in for Ultimate Mobile's UM_ShareUtility and Android Native's MNPopup (nothing shown; the last request is recorded).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UM_ShareUtility
{
	// Stand-in record of the last share.
	public static int ShareCount;
	public static string LastCaption, LastMessage;
	public static Texture2D LastTexture;

	public static void ShareMedia(string caption, string message) { ShareMedia(caption, message, null); }

	public static void ShareMedia(string caption, string message, Texture2D texture) {
		ShareCount++;
		LastCaption = caption;
		LastMessage = message;
		LastTexture = texture;
	}
}

public class MNPopup
{
	// Stand-in record: every popup shown, oldest first.
	public static List<MNPopup> Shown = new List<MNPopup>();
	public static MNPopup Last { get { return Shown.Count > 0 ? Shown[Shown.Count - 1] : null; } }

	public string title, message;
	public List<KeyValuePair<string, Action>> actions = new List<KeyValuePair<string, Action>>();
	public bool IsOpen;

	public MNPopup(string title, string message) { this.title = title; this.message = message; }

	public void AddAction(string title, Action callback) { actions.Add(new KeyValuePair<string, Action>(title, callback)); }

	public void Show() {
		IsOpen = true;
		Shown.Add(this);
	}

	// Stand-in only: the user taps the button named action; the popup closes. False when it has no such button.
	public bool Press(string action) {
		var a = actions.Find(x => x.Key == action);
		if (!IsOpen || a.Key == null) return false;
		IsOpen = false;
		a.Value?.Invoke();
		return true;
	}
}

