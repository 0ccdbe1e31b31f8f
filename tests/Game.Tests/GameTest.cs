using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh player for each test: the engine reset, static game state cleared, persistentDataPath in a
/// temporary folder, the Host's scenes registered and the log kept.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string m_DataPath;
	protected readonly List<string> m_Logs = new List<string>();

	protected GameTest()
	{
		Engine.Reset();
		Messenger.Cleanup();
		ApplicationManager.FoooFoooDone = false;
		foreach (FieldInfo lField in new[] { typeof(ManagerLauncher).GetField("OnManagersLaunched", BindingFlags.Static | BindingFlags.NonPublic) }
			.Concat(typeof(EnemyManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)))
		{
			lField.SetValue(null, null);
		}
		EnemyManager.CurrentBoss = GameEnums.Boss.None;
		UnityEngine.Random.InitState(1);
		m_DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Prepare();
	}

	private void Prepare()
	{
		Application.persistentDataPath = m_DataPath;
		Application.logMessageReceived += (aMessage, aStack, aType) => m_Logs.Add(aType == LogType.Log ? aMessage : aType + ": " + aMessage);
		Scenes.Register();
	}

	/// <summary>
	/// Starts the program anew in aScene with the files now in persistentDataPath, as a new run would.
	/// </summary>
	protected void Restart(string aScene = Scenes.BOOT)
	{
		Engine.Reset();
		ApplicationManager.FoooFoooDone = false;
		Prepare();
		Scenes.Start(aScene);
		Frame();
	}

	protected static void Run(float aSeconds)
	{
		Engine.Run(aSeconds, Program.FRAME_SECONDS);
	}

	protected static void Frame()
	{
		Engine.Step(Program.FRAME_SECONDS);
	}

	/// <summary>
	/// Runs frames until aDone holds, waiting on real time for background work such as a WWW request.
	/// </summary>
	protected static void FramesUntil(Func<bool> aDone)
	{
		DateTime lGiveUp = DateTime.UtcNow.AddSeconds(20);
		while (!aDone() && DateTime.UtcNow < lGiveUp)
		{
			System.Threading.Thread.Sleep(5);
			Frame();
		}
	}

	/// <summary>
	/// Starts the boot scene as the Host does and runs its first frame.
	/// </summary>
	protected static void Boot()
	{
		Scenes.Start(Scenes.BOOT);
		Frame();
	}

	/// <summary>
	/// Starts in the HeroSelector scene with the managers launched and the profile loaded, as after the
	/// title screen, with aHero chosen.
	/// </summary>
	protected static void StartInHeroSelector(GameEnums.HEROES aHero)
	{
		Scenes.Start(Scenes.HERO_SELECTOR);
		UnityEngine.Object.Instantiate(Scenes.APPLICATION_MANAGER.target).name = "ApplicationManager";
		Frame();
		PlayerProfileManager.Instance.SetCurrentHero(aHero);
	}

	protected static void Tap()
	{
		Input.Press(0);
		Frame();
		Input.Release(0);
		Frame();
	}

	/// <summary>
	/// Presses a button of the shown screens, as the Host's call command does.
	/// </summary>
	protected static void Press(params string[] aMethodAndArguments)
	{
		List<string> lWords = new List<string> { "call" };
		lWords.AddRange(aMethodAndArguments);
		Program.Execute(lWords.ToArray());
	}

	/// <summary>
	/// The state an enemy's or a boss's state machine is in.
	/// </summary>
	protected static string State(object aEnemy)
	{
		for (Type lType = aEnemy.GetType(); lType != null; lType = lType.BaseType)
		{
			FieldInfo lField = lType.GetField("mStateMachine", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (lField != null)
			{
				return typeof(StateMachine).GetField("m_CurrentState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lField.GetValue(aEnemy)).ToString();
			}
		}
		return null;
	}

	protected static List<string> ShownScreens()
	{
		return ScreenManager.Instance.GetShownScreens().ConvertAll(aScreen => aScreen.name);
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(m_DataPath))
		{
			Directory.Delete(m_DataPath, true);
		}
	}
}
