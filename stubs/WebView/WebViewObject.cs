// Stand-in for unity-webview: WebViewObject (no browser; keeps the loaded URL and visibility readable).
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> callback;

	/// <summary>The last URL given to LoadURL, or null.</summary>
	public string Url { get; private set; }
	public bool Visibility { get; private set; }

	public void Init(Action<string> cb) { callback = cb; }
	public void LoadURL(string url) { Url = url; }
	public void SetVisibility(bool v) { Visibility = v; }

	/// <summary>What the page sends through the native bridge ("close", "inquiry" ...); handed to the Init callback.</summary>
	public void CallFromJS(string message) { if (callback != null) callback(message); }
}
