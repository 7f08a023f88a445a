/*
 * Registers this GameObject as Global.Splash when its Start runs.
 */
using UnityEngine;

public class ViewDemo : MonoBehaviour {

	void Start () {
		Global.Splash = gameObject;
	}
	
}
