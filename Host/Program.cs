/*
 * Starts the game's host from the command line and then lets standard input drive it. Main reads
 * the optional --data and --level flags, registers and starts the first scene, and steps one
 * frame. It then turns each input line into words for Execute until input ends or
 * Engine.QuitRequested is set. Most commands act through Input, GUI, reflection or Engine's
 * trigger sending, then step frames with Engine so their effects play out before the next line is
 * read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Plays Unity's part: sets persistentDataPath, registers the scenes, starts the first scene and runs
/// frames, driven by typed commands on standard input.
/// </summary>
public static class Program
{
	public const float FRAME_SECONDS = 1f / 30f;

	private const string HELP =
		"commands: wait SECONDS | frame [N] | tap [X Y] | key NAME | button LABEL | call METHOD [ARGS...] | trigger OBJECT | screens | objects | help | quit";

	public static int Main(string[] aArgs)
	{
		string lScene = Scenes.BOOT;
		// The loop stops one short of the end, so every flag it reads has a value after it; a
		// trailing flag with no value is ignored, and a repeated flag keeps its last value.
		for (int i = 0; i < aArgs.Length - 1; i++)
		{
			if (aArgs[i] == "--data")
			{
				Application.persistentDataPath = aArgs[i + 1];
			}
			else if (aArgs[i] == "--level")
			{
				lScene = aArgs[i + 1];
			}
		}
		Debug.Log("[Host] persistentDataPath: " + Application.persistentDataPath);
		Debug.Log("[Host] " + HELP);
		Scenes.Register();
		Scenes.Start(lScene);
		// One frame runs before any input is read, so the first command meets a scene that has
		// already run a frame.
		Engine.Step(FRAME_SECONDS);

		string lLine;
		while (!Engine.QuitRequested && (lLine = Console.ReadLine()) != null)
		{
			try
			{
				// Empty entries are dropped, so "  frame   3 " becomes the words "frame" and "3",
				// and a blank line becomes no words at all.
				Execute(lLine.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception lException)
			{
				// Any failing command, such as a missing word, a bad number or an unknown key
				// name, is printed, and the loop goes on to the next line.
				Console.WriteLine("[Host] " + lException.Message);
			}
		}
		return 0;
	}

	public static void Execute(string[] aWords)
	{
		if (aWords.Length == 0)
		{
			return;
		}
		switch (aWords[0])
		{
			case "wait":
				// The invariant culture makes "0.5" parse the same under any system locale.
				Engine.Run(float.Parse(aWords[1], CultureInfo.InvariantCulture), FRAME_SECONDS);
				break;
			case "frame":
				// With no count one frame runs; a count of 0 or less runs none.
				for (int i = aWords.Length > 1 ? int.Parse(aWords[1]) : 1; i > 0; i--)
				{
					Engine.Step(FRAME_SECONDS);
				}
				break;
			case "tap":
				// With fewer than two coordinates the mouse keeps its last position.
				if (aWords.Length > 2)
				{
					Input.mousePosition = new Vector3(float.Parse(aWords[1], CultureInfo.InvariantCulture), float.Parse(aWords[2], CultureInfo.InvariantCulture), 0f);
				}
				Press(0);
				break;
			case "key":
				// The name is matched case-insensitively, so "escape" finds KeyCode.Escape.
				Press(Enum.Parse(typeof(KeyCode), aWords[1], true));
				break;
			case "button":
				// The label is rejoined with single spaces, and a typed backslash-n becomes a
				// newline, so "button Play\nNow" presses the label "Play", newline, "Now".
				GUI.Press(string.Join(" ", aWords, 1, aWords.Length - 1).Replace("\\n", "\n"));
				Engine.Step(FRAME_SECONDS);
				break;
			case "call":
				Call(aWords);
				Engine.Step(FRAME_SECONDS);
				break;
			case "trigger":
				if (!Engine.SendTriggerEnter(EnemyManager.GetCurrentPlayer().collider, GameObject.Find(aWords[1])))
				{
					Console.WriteLine("[Host] " + aWords[1] + " has no trigger");
				}
				Engine.Step(FRAME_SECONDS);
				break;
			case "screens":
				foreach (GameObject lScreen in ScreenManager.Instance.GetShownScreens())
				{
					Console.WriteLine("[Host] screen " + lScreen.name + " on " + lScreen.transform.parent.name);
				}
				break;
			case "objects":
				foreach (GameObject lObject in Engine.RootObjects())
				{
					Console.WriteLine("[Host] object " + lObject.name + (lObject.activeSelf ? "" : " (inactive)"));
				}
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("[Host] " + HELP);
				break;
		}
	}

	/// <summary>
	/// Presses a mouse button or a key for one frame, then releases it in the next.
	/// </summary>
	private static void Press(object aButtonOrKey)
	{
		Input.Press(aButtonOrKey);
		Engine.Step(FRAME_SECONDS);
		Input.Release(aButtonOrKey);
		Engine.Step(FRAME_SECONDS);
	}

	/// <summary>
	/// Calls a method of a shown screen's scripts, as the screen's button would: the newest screen that
	/// has a method of that name takes the call; else a manager on the ApplicationManager object.
	/// </summary>
	private static void Call(string[] aWords)
	{
		List<GameObject> lScreens = ScreenManager.Instance.GetShownScreens();
		// The list is searched from its end, so the last listed screen is tried first and the
		// ApplicationManager object, put at index 0, is tried last.
		lScreens.Insert(0, GameObject.Find("ApplicationManager"));
		for (int i = lScreens.Count - 1; i >= 0; i--)
		{
			foreach (MonoBehaviour lScript in lScreens[i].GetComponentsInChildren<MonoBehaviour>())
			{
				// Only the name and the number of arguments are matched; the first method that
				// fits takes the call.
				MethodInfo lMethod = FindMethod(lScript.GetType(), aWords[1], aWords.Length - 2);
				if (lMethod != null)
				{
					ParameterInfo[] lParameters = lMethod.GetParameters();
					object[] lValues = new object[lParameters.Length];
					for (int j = 0; j < lValues.Length; j++)
					{
						Type lType = lParameters[j].ParameterType;
						// Enum arguments parse case-insensitively; the others go through
						// Convert.ChangeType, so "2.5" fills a float parameter.
						lValues[j] = lType.IsEnum ? Enum.Parse(lType, aWords[j + 2], true) : Convert.ChangeType(aWords[j + 2], lType, CultureInfo.InvariantCulture);
					}
					// A void method returns null, which prints as nothing after the arrow.
					Console.WriteLine("[Host] " + lScript.GetType().Name + "." + lMethod.Name + " -> " + lMethod.Invoke(lScript, lValues));
					return;
				}
			}
		}
		Console.WriteLine("[Host] no shown screen has a method " + aWords[1]);
	}

	private static MethodInfo FindMethod(Type aType, string aName, int aCount)
	{
		// The walk stops before MonoBehaviour, so Unity's own methods are never matched.
		// DeclaredOnly makes each level list only its own methods, so a derived class's method is
		// found before a base method of the same shape.
		for (Type lType = aType; lType != null && lType != typeof(MonoBehaviour); lType = lType.BaseType)
		{
			foreach (MethodInfo lMethod in lType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (lMethod.Name == aName && lMethod.GetParameters().Length == aCount)
				{
					return lMethod;
				}
			}
		}
		return null;
	}
}
