/*
 * Exercises the game's service wrappers: posting analytics events over HTTP, the Flurry test
 * screen, the native-function fallbacks and the cloud-backup flags on profiles. For the HTTP path,
 * a single loopback listener becomes the process proxy. It parses each request into its request
 * line and unescaped form fields and queues them. The test blocks on that queue, then waits frames
 * for the log line the game writes once the reply arrives. The listener's status field is set
 * before each report, and the status it sends back decides whether success or a warning is logged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class ServiceTests : GameTest
{
	/// <summary>
	/// A listener on this machine that the run points HTTP_PROXY at (an HTTP client keeps its proxy, so
	/// there is one for the whole run): it answers each request with the status set for it and keeps
	/// the request line and the form it received.
	/// </summary>
	private class ProxyListener
	{
		/// <summary>
		/// Created the first time the class is used, so the proxy variable and default proxy are in
		/// place before the first analytics request; every later test reuses the same port and
		/// accept loop.
		/// </summary>
		public static readonly ProxyListener Instance = new ProxyListener();
		/// <summary>
		/// The accept loop fills this on its background thread and Next drains it on the test
		/// thread; the blocking collection hands requests between the two threads.
		/// </summary>
		public readonly BlockingCollection<Tuple<string, Dictionary<string, string>>> m_Received = new BlockingCollection<Tuple<string, Dictionary<string, string>>>();
		/// <summary>
		/// Volatile because the test thread writes it while the accept loop reads it to build each
		/// reply; a request is answered with the value current once its body has been read.
		/// </summary>
		public volatile string m_Status = "200 OK";

		private ProxyListener()
		{
			// Port 0 lets the OS pick a free port, which is read back from LocalEndpoint when the
			// proxy address is built.
			TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
			lListener.Start();
			string lProxy = "http://127.0.0.1:" + ((IPEndPoint)lListener.LocalEndpoint).Port;
			// Both the environment variable and HttpClient.DefaultProxy point at the listener, so
			// requests using either setting reach it.
			Environment.SetEnvironmentVariable("HTTP_PROXY", lProxy);
			System.Net.Http.HttpClient.DefaultProxy = new WebProxy(lProxy);
			Task.Run(() =>
			{
				// Serves one connection at a time and never leaves the loop; the reply carries
				// Connection: close, so each request arrives on its own connection.
				while (true)
				{
					using (TcpClient lClient = lListener.AcceptTcpClient())
					using (NetworkStream lStream = lClient.GetStream())
					{
						StreamReader lReader = new StreamReader(lStream, Encoding.ASCII);
						string lRequestLine = lReader.ReadLine();
						int lLength = 0;
						// Headers end at the first empty line, or at end of stream where ReadLine
						// gives null; only Content-Length is kept, and without it the body is read
						// as empty.
						for (string lHeader = lReader.ReadLine(); !string.IsNullOrEmpty(lHeader); lHeader = lReader.ReadLine())
						{
							if (lHeader.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
							{
								// 15 is the length of "Content-Length:", so the rest is the number
								// after the colon.
								lLength = int.Parse(lHeader.Substring(15).Trim());
							}
						}
						char[] lBody = new char[lLength];
						// Read can return fewer characters than requested, so it repeats until the
						// declared length is filled; with the ASCII reader one character is one
						// byte.
						for (int lRead = 0; lRead < lLength;)
						{
							lRead += lReader.Read(lBody, lRead, lLength - lRead);
						}
						// Empty body with the current status; a 503 here is what the game later
						// logs as a WWW error.
						byte[] lAnswer = Encoding.ASCII.GetBytes("HTTP/1.1 " + m_Status + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
						lStream.Write(lAnswer, 0, lAnswer.Length);
						Dictionary<string, string> lForm = new Dictionary<string, string>();
						// Decodes the body as a URL-encoded form: pairs split on '&', key and
						// value on '=', both unescaped; a repeated key keeps its last value.
						foreach (string lPair in new string(lBody).Split('&'))
						{
							string[] lParts = lPair.Split('=');
							lForm[WWW.UnEscapeURL(lParts[0])] = WWW.UnEscapeURL(lParts[1]);
						}
						m_Received.Add(Tuple.Create(lRequestLine, lForm));
					}
				}
			});
		}

		public Tuple<string, Dictionary<string, string>> Next()
		{
			Tuple<string, Dictionary<string, string>> lRequest;
			// Waits up to 20 seconds for the next request, so a post that never comes fails the
			// assertion instead of hanging the run.
			Assert.True(m_Received.TryTake(out lRequest, 20000));
			return lRequest;
		}
	}

	[Fact]
	public void AnalyticsEventsArePostedWithTheirParameters()
	{
		BelmeZa.GoogleAnalytics lAnalytics = BelmeZa.GoogleAnalytics.Instance;
		// Before Init, both reporting an event and adding a parameter throw
		// InvalidOperationException.
		Assert.Throws<InvalidOperationException>(() => lAnalytics.ReportEvent("Level", "Start", "Fire01", 1));
		Assert.Throws<InvalidOperationException>(() => lAnalytics.AddAdditionalParam("cd1", "x"));
		// Set before Init; the first post carries it as sr=800x600.
		Screen.width = 800;
		Screen.height = 600;
		lAnalytics.Init("UA-1", "client-7", "fr", false);
		lAnalytics.AddAdditionalParam("cd1", "tahu");

		ProxyListener lProxy = ProxyListener.Instance;
		lProxy.m_Status = "200 OK";
		lAnalytics.ReportEvent("Level", "Start", "Fire01", 3);
		// Next returns as soon as the listener has the request; the frames loop then waits for the
		// game to log success after the 200 reply.
		Tuple<string, Dictionary<string, string>> lFirst = lProxy.Next();
		FramesUntil(() => m_Logs.Contains("GoogleAnalytics: Request sent successfully."));
		Assert.StartsWith("POST http://www.google-analytics.com/collect", lFirst.Item1);
		Dictionary<string, string> lForm = lFirst.Item2;
		Assert.Equal("1", lForm["v"]);
		Assert.Equal("UA-1", lForm["tid"]);
		Assert.Equal("client-7", lForm["cid"]);
		Assert.Equal("event", lForm["t"]);
		Assert.Equal("Level", lForm["ec"]);
		Assert.Equal("Start", lForm["ea"]);
		Assert.Equal("Fire01", lForm["el"]);
		Assert.Equal("3", lForm["ev"]);
		Assert.Equal("800x600", lForm["sr"]);
		Assert.Equal("fr", lForm["ul"]);
		Assert.Equal("tahu", lForm["cd1"]);
		Assert.False(lForm.ContainsKey("an"));

		lProxy.m_Status = "503 Service Unavailable";
		// With a null label and a value of -1, the second post holds exactly these six keys in
		// this order, so el, ev and the cd1 parameter added earlier are absent.
		lAnalytics.ReportEvent("Level", "End", null, -1);
		Assert.Equal(new[] { "v", "tid", "cid", "t", "ec", "ea" }, new List<string>(lProxy.Next().Item2.Keys));
		FramesUntil(() => m_Logs.Exists(aLine => aLine.StartsWith("Warning: GoogleAnalytics: WWW error:")));
		Assert.Contains("Warning: GoogleAnalytics: WWW error: 503 Service Unavailable", m_Logs);

		lAnalytics.AddAdditionalParam("cd2", "y");
		// Once the object is destroyed, reporting through Instance throws again, as it did before
		// Init.
		UnityEngine.Object.DestroyImmediate(lAnalytics.gameObject);
		Assert.Throws<InvalidOperationException>(() => BelmeZa.GoogleAnalytics.Instance.ReportEvent("a", "b", null, -1));
	}

	[Fact]
	public void FlurryTestScreenLogsEachButtonsEventAndEscapeQuits()
	{
		// Cleared first, so the list holds only the events this test's presses make.
		FlurryAnalytics.Instance().Events.Clear();
		Scenes.Start(Scenes.FLURRY_TEST);
		Frame();
		// Each button is pressed once with a frame after it, in the order the event lists below
		// are checked.
		foreach (string lLabel in new[] { "Log Event", "Log Event\n(With params)", "Log Timed Event", "Log Timed Event\n(With params)", "End Timed Event", "End Timed Event\n(With params)" })
		{
			GUI.Press(lLabel);
			Frame();
		}
		List<FlurryAnalytics.Event> lEvents = FlurryAnalytics.Instance().Events;
		// Timed events keep the same name for start and end; Timed marks the last four, Ended the
		// last two, and the plain end press carries no parameters.
		Assert.Equal(new[] { "TEST_EVENT_NO_PARAMS_LinuxPlayer", "TEST_EVENT_WITH_PARAMS_LinuxPlayer", "TEST_EVENT_TIMED_LinuxPlayer", "TEST_EVENT_TIMED_LinuxPlayer", "TEST_EVENT_TIMED_LinuxPlayer", "TEST_EVENT_TIMED_LinuxPlayer" }, lEvents.ConvertAll(aEvent => aEvent.Name));
		Assert.Equal(new[] { false, false, true, true, true, true }, lEvents.ConvertAll(aEvent => aEvent.Timed));
		Assert.Equal(new[] { false, false, false, false, true, true }, lEvents.ConvertAll(aEvent => aEvent.Ended));
		Assert.Equal("val1", lEvents[1].Parameters["key1"]);
		Assert.Equal("end_val2", lEvents[5].Parameters["end_key2"]);
		Assert.Empty(lEvents[4].Parameters);
		Assert.Contains("[Flurry] TEST_EVENT_WITH_PARAMS_LinuxPlayer {key0=val0, key1=val1, key2=val2}", m_Logs);

		// Escape on this screen sets the engine's quit request.
		Assert.False(Engine.QuitRequested);
		Input.Press(KeyCode.Escape);
		Frame();
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void NativeFunctionsGiveTheirCachedValuesAndNeedKernel32ForFreeSpace()
	{
		// The cached values come back as empty strings, while the free-space call throws
		// DllNotFoundException because its native library cannot be loaded in this run.
		Assert.Equal(string.Empty, NativeFunctions.GetBundleVersion());
		Assert.Equal(string.Empty, NativeFunctions.GetApplicationName());
		Assert.Throws<DllNotFoundException>(() => NativeFunctions.GetStorageFreeSpace());
	}

	/// <summary>
	/// Adds each path flagged as no-backup and removes it when the flag is reset.
	/// </summary>
	private class RecordingBackup : BelmeZa.CloudBackupUtil.ICloudBackup
	{
		public readonly List<string> m_Flagged = new List<string>();
		public void SetNoBackupFlag(string aPath) { m_Flagged.Add(aPath); }
		public void ResetNoBackupFlag(string aPath) { m_Flagged.Remove(aPath); }
	}

	[Fact]
	public void CloudBackupImplementationIsTheImportedOneAndProfilesStayOutOfBackup()
	{
		// Import makes CloudBackupImpl the active implementation; the recorder then replaces it
		// before Boot so the flags set during boot are captured.
		CloudBackupImpl.Import();
		Assert.IsType<CloudBackupImpl>(BelmeZa.CloudBackupUtil.Impl);
		RecordingBackup lBackup = new RecordingBackup();
		BelmeZa.CloudBackupUtil.SetCloudBackupImpl(lBackup);
		Boot();
		// GetRange(0, 1) takes the first recorded path ending in PlayerProfile.dat, which must be
		// the profile manager's path for PlayerProfile; it throws if none was recorded.
		Assert.Equal(new[] { ProfileManager.GetFilePath("PlayerProfile") }, lBackup.m_Flagged.FindAll(aPath => aPath.EndsWith("PlayerProfile.dat")).GetRange(0, 1));
		// Clears the implementation so later tests don't record into this one.
		BelmeZa.CloudBackupUtil.SetCloudBackupImpl(null);
	}
}
