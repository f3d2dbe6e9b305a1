/*
 * Empty component: its Start and Update hooks have no bodies.
 */
using UnityEngine;

public class PanelSelectProfile : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
