using UnityEngine;
using BelmeZa;

/// <summary>
/// No behaviour of its own beyond what UIScreen provides.
/// </summary>
public class ResultScreenStandAlone : UIScreen {
	
	// Use this for initialization
	void Start () {

	}
	// Update is called once per frame
	void Update () {
	
	}
}
