/*
 * Forwards drags on this UI zone to a Joystick: drag start sets its start position at the touch
 * point, and each later drag goes to its OnDrag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;

public class StickZoneController : MonoBehaviour, IDragHandler, IBeginDragHandler {

	public Joystick joy;
	public void OnBeginDrag (PointerEventData eventData) {
		joy.SetStartPos(eventData.position);
	}

	public void OnDrag (PointerEventData eventData) {
		joy.OnDrag (eventData);
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
