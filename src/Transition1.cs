using BelmeZa;
using UnityEngine;

public class Transition1 : UIScreen
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
