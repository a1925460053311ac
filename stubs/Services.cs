// Stand-ins for two outside packages that src/ calls: the ads service (never has a video ready,
// unless a test's own call makes one ready) and the Standard Assets' cross-platform input with
// its touch Joystick (axes and buttons set by the host's keys or by a drag). Written from their callers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		internal static ShowResult? video;

		/// <summary>For tests only: the next video is ready and ends with the given result.</summary>
		public static void MakeVideoReadyForTest(ShowResult result) => video = result;

		public static bool IsReady(string placementId) => video != null;

		public static void Show(string placementId, ShowOptions options) {
			if (video is ShowResult result) {
				video = null;
				options.resultCallback(result);
			}
		}
	}
}

namespace UnityStandardAssets.CrossPlatformInput {
	public static class CrossPlatformInputManager {
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> buttons = new HashSet<string>();

		public static float GetAxis(string name) => axes.TryGetValue(name, out float value) ? value : 0;
		/// <summary>True in the frame the button was pressed.</summary>
		public static bool GetButtonDown(string name) => buttons.Contains(name);
		public static void SetAxis(string name, float value) => axes[name] = value;
		public static void SetButtonDown(string name) => buttons.Add(name);
	}

	/// <summary>A touch stick: a drag away from its start position sets the axes, clamped to its range.</summary>
	public class Joystick : MonoBehaviour {
		public int MovementRange = 100;
		Vector2 start;

		public void SetStartPos(Vector2 position) {
			start = position;
		}

		public void OnDrag(PointerEventData data) {
			CrossPlatformInputManager.SetAxis("Horizontal", Math.Clamp(data.position.x - start.x, -MovementRange, MovementRange) / MovementRange);
			CrossPlatformInputManager.SetAxis("Vertical", Math.Clamp(data.position.y - start.y, -MovementRange, MovementRange) / MovementRange);
		}
	}
}
