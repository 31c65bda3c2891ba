/*
 * Component with empty Start and Update callbacks that does nothing.
 */
using UnityEngine;

public class ShieldController : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	
	}
}
