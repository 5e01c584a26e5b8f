/*
 * Wraps Unity debugging calls. Methods marked Conditional("DEBUG") are dropped from call sites
 * when DEBUG is undefined. Log, LogWarning, LogError and Break act only in a debug build, while
 * Assert throws a bare exception on false.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class DebugUtils {

	[Conditional("DEBUG")]
	public static void Assert(bool condition) {
		if (!condition) {
			throw new System.Exception();
		}
	}

	// ログを表示する.
	[Conditional("DEBUG")]
	public static void Log(object log) {
		if (DebugUtils.IsEnable) {
			Debug.Log(log);
		}
	}

	// ログを表示する.
	[Conditional("DEBUG")]
	public static void LogWarning(object log) {
		if (DebugUtils.IsEnable) {
			Debug.LogWarning(log);
		}
	}

	// ログを表示する.
	[Conditional("DEBUG")]
	public static void LogError(object log) {
		if (DebugUtils.IsEnable) {
			Debug.LogError(log);
		}
	}

	// ブレークかける.
	public static void Break() {
		if (DebugUtils.IsEnable) {
			Debug.Break();
		}
	}

	// デバッグモードならtrue
	private static bool IsEnable {
		get {
			return Debug.isDebugBuild;
		}
	}
}
