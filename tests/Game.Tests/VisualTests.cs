/*
 * Drives the game's small visual components by building objects in code and stepping simulated
 * time: material and colour animators, rotation and following, an FPS label, mat-cap and hero
 * colour mapping, device-type removers, camera depth, chained animations, sprite animations,
 * avatar building, hierarchy extension methods, a token state machine and the VPaint behaviour.
 * Add disables an object while a component is attached and configured, then re-enables it, so the
 * component's start-up code sees the configured fields rather than defaults. Most checks read
 * values after Run at chosen times and compare them with the interpolation those times imply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExtensionsMethods;

public class VisualTests : GameTest
{
	/// <summary>
	/// Gives the object its own material, so per-material changes can be read back through
	/// renderer.material.
	/// </summary>
	private static GameObject WithRenderer(string aName)
	{
		GameObject lObject = new GameObject(aName, typeof(MeshRenderer));
		lObject.renderer.material = new Material();
		return lObject;
	}

	private static T Add<T>(GameObject aObject, Action<T> aSetUp) where T : Component
	{
		aObject.SetActive(false);
		T lComponent = aObject.AddComponent<T>();
		aSetUp(lComponent);
		aObject.SetActive(true);
		return lComponent;
	}

	/// <summary>
	/// Opaque white at time 0 to fully transparent red at time 1; at the midpoint both green and
	/// alpha are 0.5, which the Main checks use.
	/// </summary>
	private static Gradient WhiteToClearRed()
	{
		Gradient lGradient = new Gradient();
		lGradient.SetKeys(new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.red, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0f, 1f) });
		return lGradient;
	}

	[Fact]
	public void MaterialAndColourAnimatorsRampOverTime()
	{
		GameObject lRamp = WithRenderer("Ramp");
		// _Cutoff ramps from 0 to 2 over 2 s: 1 at 1 s, 1.5 at 1.5 s, 2 at 2.5 s.
		Add<AnimateSetFloat>(new GameObject("Animator"), a => { a.meshRendererObject = lRamp; a.floatToChange = "_Cutoff"; a.minMaxValues = new Vector2(0f, 2f); a.duration = 2f; });
		GameObject lPing = WithRenderer("Ping");
		lPing.renderer.material.SetColor("_TintColor", new Color(1f, 0.5f, 0f, 1f));
		// Ping-pongs the alpha of _TintColor: 1 at 1 s and 0.5 at 1.5 s, while green keeps its
		// 0.5.
		AnimateSetFloat lPingPong = Add<AnimateSetFloat>(new GameObject("PingPong"), a => { a.meshRendererObject = lPing; a.floatToChange = "_TintColor"; a.isColorAplha = true; a.isPingPong = true; a.duration = 2f; });
		GameObject lDelayed = WithRenderer("Delayed");
		// After a 1 s delay _Fill runs from 1 to 3 over 1 s, giving 1 at 1 s and 2 at 1.5 s.
		Add<SetFloatOverTime>(lDelayed, a => { a.nameOfFloat = "_Fill"; a.minMaxRange = new Vector2(1f, 3f); a.transitionTime = 1f; a.startDelay = 1f; });
		GameObject lMain = WithRenderer("Main");
		// Over a 2 s life, alpha and green are 0.5 at 1 s and alpha is 0 at 2.5 s.
		Add<MainColorOverTime>(lMain, a => { a.life = 2f; a.colorOverLife = WhiteToClearRed(); });
		GameObject lVertices = new GameObject("Vertices", typeof(MeshFilter));
		Mesh lMesh = lVertices.GetComponent<MeshFilter>().mesh;
		lMesh.vertices = new Vector3[2];
		lMesh.colors = new[] { Color.blue, Color.green };
		// Starts after 1 s and lasts 1 s: the first vertex alpha is 1 at 1 s and 0.5 at 1.5 s.
		Add<VertexColorOverTime>(lVertices, a => { a.delay = 1f; a.life = 1f; a.colorOverLife = WhiteToClearRed(); });

		Run(1f);
		Assert.Equal(1f, lRamp.renderer.material.GetFloat("_Cutoff"), 1);
		Assert.Equal(1f, lPing.renderer.material.GetColor("_TintColor").a, 1);
		Assert.Equal(1f, lDelayed.renderer.material.GetFloat("_Fill"), 1);
		Assert.Equal(0.5f, lMain.renderer.material.GetColor("_Color").a, 1);
		Assert.Equal(0.5f, lMain.renderer.material.GetColor("_Color").g, 1);
		Assert.Equal(1f, lMesh.colors[0].a, 1);
		Run(0.5f);
		Assert.Equal(1.5f, lRamp.renderer.material.GetFloat("_Cutoff"), 1);
		Assert.Equal(0.5f, lPing.renderer.material.GetColor("_TintColor").a, 1);
		Assert.Equal(0.5f, lPing.renderer.material.GetColor("_TintColor").g, 3);
		Assert.Equal(2f, lDelayed.renderer.material.GetFloat("_Fill"), 1);
		Assert.Equal(0.5f, lMesh.colors[0].a, 1);
		Assert.Equal(Color.green.g, lMesh.colors[1].g);
		Run(1f);
		Assert.Equal(2f, lRamp.renderer.material.GetFloat("_Cutoff"), 1);
		Assert.Equal(0f, lMain.renderer.material.GetColor("_Color").a, 3);

		// Deactivating and reactivating restarts the ping-pong, so one frame later the alpha is
		// back under 0.1.
		lPingPong.gameObject.SetActive(false);
		lPingPong.gameObject.SetActive(true);
		Frame();
		Assert.True(lPing.renderer.material.GetColor("_TintColor").a < 0.1f);
	}

	[Fact]
	public void AutoRotateTurnsInItsSpaceAndSmoothFollowCloses()
	{
		GameObject lParent = new GameObject("Parent");
		// The parent is turned 90° about x. A local-space 90°/s turn about y brings the child's
		// forward to world right after 1 s; the world-space turn spins about world up, so forward
		// stays down and right moves away from x.
		lParent.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		AutoRotate lWorld = Add<AutoRotate>(new GameObject("World"), a => a.rotation = new Vector3(0f, 90f, 0f));
		lWorld.transform.SetParent(lParent.transform, false);
		AutoRotate lLocal = Add<AutoRotate>(new GameObject("Local"), a => { a.rotation = new Vector3(0f, 90f, 0f); a.localSpace = true; });
		lLocal.transform.SetParent(lParent.transform, false);
		Run(1f);
		Assert.True(Vector3.Angle(Vector3.right, lLocal.transform.forward) < 1f);
		Assert.True(Vector3.Angle(Vector3.down, lWorld.transform.forward) < 1f);
		Assert.True(Vector3.Angle(Vector3.right, lWorld.transform.right) > 80f);

		GameObject lTarget = new GameObject("Target");
		lTarget.transform.position = new Vector3(0f, 0f, 3f);
		SmoothFollow lFollow = Add<SmoothFollow>(new GameObject("Follow"), a => a.speed = 2f);
		// Setting Target snaps the follower onto it; setting null afterwards keeps the previous
		// target.
		lFollow.Target = lTarget.transform;
		Assert.Equal(lTarget.transform.position, lFollow.transform.position);
		lFollow.Target = null;
		Assert.Same(lTarget.transform, lFollow.Target);
		lTarget.transform.position = new Vector3(0f, 0f, 10f);
		Run(1f);
		// From z = 3 toward 10 at speed 2, one second gives 3 + 2 = 5; five more seconds would
		// pass 10, and the position ends on the target.
		Assert.Equal(5f, lFollow.transform.position.z, 2);
		Run(5f);
		Assert.Equal(10f, lFollow.transform.position.z, 3);
	}

	[Fact]
	public void FpsCounterShowsTheMeanRateInItsColour()
	{
		GameObject lObject = new GameObject("Fps", typeof(UILabel));
		// Over 0.5 s intervals, 1/50 s frames give "50.00 FPS" in green, 1/20 s frames turn it
		// yellow, and 1/5 s frames give "5.00 FPS" in red.
		HUDFPS lFps = Add<HUDFPS>(lObject, a => a.updateInterval = 0.5f);
		Run(0.6f, 1f / 50f);
		Assert.Equal("50.00 FPS", lObject.GetComponent<UILabel>().text);
		Assert.Equal(Color.green, lObject.GetComponent<UILabel>().material.color);
		Run(1f, 1f / 20f);
		Assert.Equal(Color.yellow, lObject.GetComponent<UILabel>().material.color);
		Run(1f, 1f / 5f);
		Assert.Equal("5.00 FPS", lObject.GetComponent<UILabel>().text);
		Assert.Equal(Color.red, lObject.GetComponent<UILabel>().material.color);
	}

	/// <summary>
	/// Fixes the frame delta, so the mean rate HUDFPS shows is 1 / aDelta.
	/// </summary>
	private static void Run(float aSeconds, float aDelta)
	{
		Engine.Run(aSeconds, aDelta);
	}

	[Fact]
	public void MatCapsFollowTheElementAndHeroPalettesTheHero()
	{
		// Outside the game the mat-cap follows the hero's element, so Gali's transparent and
		// opaque materials get the two water textures.
		StartInHeroSelector(GameEnums.HEROES.GALI_WATER);
		MatCapMapper lMapper = ScriptableObject.CreateInstance<MatCapMapper>();
		foreach (string lName in new[] { "WaterTransparent", "WaterOpaque", "StoneOpaque", "MakersCryptOpaque", "RuinOpaque" })
		{
			// Names each texture after its field, so each assertion can tell which field was
			// chosen.
			typeof(MatCapMapper).GetField(lName).SetValue(lMapper, new Texture2D { name = lName });
		}
		Resources.Register("Prefabs/MatCapMapper", lMapper);
		GameObject lHero = new GameObject("Hero", typeof(ToaFXHandler));
		lHero.GetComponent<ToaFXHandler>().m_HeroType = GameEnums.HEROES.GALI_WATER;
		MeshRenderer lBody = new GameObject("Body", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		lBody.transform.SetParent(lHero.transform);
		lBody.sharedMaterials = new[] { new Material(Shader.Find("Hero_Transparent")), new Material(Shader.Find("Hero")) };
		MatCapSetter lSetter = lHero.AddComponent<MatCapSetter>();
		Frame();
		Assert.Equal("WaterTransparent", lBody.materials[0].GetTexture("_MatCap").name);
		Assert.Equal("WaterOpaque", lBody.materials[1].GetTexture("_MatCap").name);

		// In game the texture follows the map element: stone gives StoneOpaque, and the ruined
		// city gives MakersCryptOpaque on map 3 but RuinOpaque on map 1.
		ApplicationManager.Instance.m_IsInGame = true;
		PlayerProfileManager.Instance.m_CurrentMapElement = GameEnums.ELEMENTS.STONE;
		lSetter.Refresh();
		Assert.Equal("StoneOpaque", lBody.materials[1].GetTexture("_MatCap").name);
		PlayerProfileManager.Instance.m_CurrentMapElement = GameEnums.ELEMENTS.RUINED_CITY;
		PlayerProfileManager.Instance.m_CurrentMapId = 3;
		lSetter.Refresh();
		Assert.Equal("MakersCryptOpaque", lBody.materials[1].GetTexture("_MatCap").name);
		PlayerProfileManager.Instance.m_CurrentMapId = 1;
		lSetter.Refresh();
		Assert.Equal("RuinOpaque", lBody.materials[1].GetTexture("_MatCap").name);

		HeroColorManager lColors = ScriptableObject.CreateInstance<HeroColorManager>();
		lColors.m_Tahu_Fire = new List<Color> { Color.red };
		lColors.m_Kopaka_Ice = new List<Color> { Color.white };
		lColors.m_Onua_Earth = new List<Color> { Color.black };
		// The special Kopaka variant returns the same list object as the plain hero's.
		Assert.Same(lColors.m_Kopaka_Ice, lColors.GetColorListByHero(GameEnums.HEROES.KOPAKA_ICE_SPECIAL));
		Assert.Same(lColors.m_Tahu_Fire, lColors.GetColorListByHero(GameEnums.HEROES.TAHU_FIRE));
	}

	[Fact]
	public void LowEndRemoversActOnlyOnTheirDeviceType()
	{
		GameObject lKept = new GameObject("Kept");
		// The remover with its default target keeps its object, while the one aimed at OTHERS
		// deactivates it.
		Add<IPhone4Remover>(lKept, a => { });
		GameObject lRemoved = new GameObject("Removed");
		Add<IPhone4Remover>(lRemoved, a => a.m_TargettedDeviceType = ApplicationManager.DEVICE_TYPE.OTHERS);
		Material lOriginal = new Material();
		Material lSwapped = new Material();
		Material lMostSpecific = new Material();
		GameObject lSwap = new GameObject("Swap", typeof(MeshRenderer));
		lSwap.renderer.sharedMaterials = new[] { lOriginal };
		// Of the two configs only the OTHERS entry applies here, so the swapped material is used
		// and not the IPHONE4_LIKE one.
		Add<IPhone4MaterialSwapper>(lSwap, a => a.m_MaterialToSwapByDeviceType = new List<IPhone4MaterialSwapper.SwapConfig>
		{
			new IPhone4MaterialSwapper.SwapConfig { TargettedDeviceType = ApplicationManager.DEVICE_TYPE.OTHERS, MaterialToSwap = new List<Material> { lSwapped } },
			new IPhone4MaterialSwapper.SwapConfig { TargettedDeviceType = ApplicationManager.DEVICE_TYPE.IPHONE4_LIKE, MaterialToSwap = new List<Material> { lMostSpecific } }
		});
		GameObject lUnchanged = new GameObject("Unchanged", typeof(MeshRenderer));
		lUnchanged.renderer.sharedMaterials = new[] { lOriginal };
		// A swapper given only m_MaterialToSwap leaves the original material in place.
		Add<IPhone4MaterialSwapper>(lUnchanged, a => a.m_MaterialToSwap = new List<Material> { lSwapped });
		Frame();
		Assert.True(lKept.activeSelf);
		Assert.False(lRemoved.activeSelf);
		Assert.Same(lSwapped, lSwap.renderer.sharedMaterial);
		Assert.Same(lOriginal, lUnchanged.renderer.sharedMaterial);
		// IPHONE4_LIKE is a combination of two flags.
		Assert.Equal(2, ApplicationManager.DEVICE_TYPE.IPHONE4_LIKE.FlagsCount());
	}

	[Fact]
	public void CameraDepthIsTurnedOnOnlyWhenNoneIsSet()
	{
		// With no depth mode set the component turns on Depth; a camera already set to
		// DepthNormals keeps that mode unchanged.
		GameObject lCamera = new GameObject("Camera", typeof(Camera), typeof(EnableCameraDepthInForward));
		GameObject lNormals = new GameObject("Normals", typeof(Camera));
		lNormals.camera.depthTextureMode = DepthTextureMode.DepthNormals;
		lNormals.AddComponent<EnableCameraDepthInForward>();
		Frame();
		Assert.Equal(DepthTextureMode.Depth, lCamera.camera.depthTextureMode);
		Assert.Equal(DepthTextureMode.DepthNormals, lNormals.camera.depthTextureMode);
	}

	[Fact]
	public void AnimationsPlayAfterTheirDelayAndCallBackWhenAllSubAnimationsEnd()
	{
		GameObject lDelayed = new GameObject("Delayed", typeof(Animation));
		lDelayed.animation.clip = new AnimationClip { name = "Idle", length = 1f };
		// Delay 0.5 s: not playing at 0.4 s, playing at 0.6 s.
		Add<AnimationDelay>(lDelayed, a => a.delay = 0.5f);
		Run(0.4f);
		Assert.False(lDelayed.animation.isPlaying);
		Run(0.2f);
		Assert.True(lDelayed.animation.isPlaying);

		AllalorAnimation lSub = new GameObject("Sub", typeof(Animation), typeof(AllalorAnimation)).GetComponent<AllalorAnimation>();
		lSub.animation.AddClip(new AnimationClip { length = 2f }, "Open");
		GameObject lMainObject = new GameObject("Main", typeof(Animation));
		lMainObject.animation.AddClip(new AnimationClip { length = 0.5f }, "Show");
		AllalorAnimation lMain = Add<AllalorAnimation>(lMainObject, a => a.m_SubAnims = new List<AllalorAnimation.AllalorSetting> { new AllalorAnimation.AllalorSetting { m_NameAnim = "Open", m_AllalorAnim = lSub } });
		List<AllalorAnimation> lEnded = new List<AllalorAnimation>();
		// The main clip lasts 0.5 s and its sub-animation 2 s; the private StartSubAnim is invoked
		// by reflection for sub 0, and the callback fires only after both end, none by 1 s and
		// once by 2.2 s.
		lMain.PlayAnim("Show", aAnimation => lEnded.Add(aAnimation));
		typeof(AllalorAnimation).GetMethod("StartSubAnim", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(lMain, new object[] { 0 });
		Run(1f);
		Assert.Empty(lEnded);
		Run(1.2f);
		Assert.Equal(new[] { lMain }, lEnded);

		// Two plays before the clip ends add only one callback entry after 0.6 s.
		lMain.PlayAnim("Show", aAnimation => lEnded.Add(aAnimation));
		lMain.PlayAnim("Show", aAnimation => lEnded.Add(aAnimation));
		Run(0.6f);
		Assert.Equal(2, lEnded.Count);
		AllalorAnimation lNoAnimation = new GameObject("NoAnimation", typeof(AllalorAnimation)).GetComponent<AllalorAnimation>();
		// Without an Animation component the callback runs at once, inside PlayAnim.
		lNoAnimation.PlayAnim(aAnimation => lEnded.Add(aAnimation));
		Assert.Equal(lNoAnimation, lEnded[2]);
	}

	/// <summary>
	/// Builds the object inactive, fills the first animation slot with frames a, b, c at 10 FPS,
	/// registers OnFrame on the listener at frame index 2, then activates it so the default
	/// animation starts.
	/// </summary>
	private static UISpriteAnimationAllalor SpriteAnimation(OptionAnimation.TypePlayAnimation aType, bool aLoop, List<string> aFired)
	{
		GameObject lObject = new GameObject("Sprite", typeof(UISprite));
		lObject.SetActive(false);
		UISpriteAnimationAllalor lAnimation = lObject.AddComponent<UISpriteAnimationAllalor>();
		lAnimation.Reset();
		lAnimation.NamesAnumation[0] = "Walk";
		OptionAnimation lOption = lAnimation.OptionsAnimation[0];
		lOption.m_FPS = 10;
		lOption.m_Loop = aLoop;
		lOption.m_TypeAnime = aType;
		foreach (string lFrame in new[] { "a", "b", "c" })
		{
			lOption.m_SpriteNames.Add(new FrameInfo { m_NameFrame = lFrame });
		}
		GameObject lListener = new GameObject("Listener", typeof(FrameListener));
		lListener.GetComponent<FrameListener>().m_Fired = aFired;
		Assert.True(lAnimation.SetEventOnAnimation("Walk", 2, lListener, "OnFrame"));
		lAnimation.m_DefaultAnim = "Walk";
		lObject.SetActive(true);
		return lAnimation;
	}

	/// <summary>
	/// Each step of 0.101 s is just over the 0.1 s frame time at 10 FPS, and the sprite name is
	/// sampled after every step.
	/// </summary>
	private static List<string> Frames(UISpriteAnimationAllalor aAnimation, int aCount)
	{
		List<string> lFrames = new List<string>();
		for (int i = 0; i < aCount; i++)
		{
			Engine.Step(0.101f);
			lFrames.Add(aAnimation.Sprite.spriteName);
		}
		return lFrames;
	}

	[Fact]
	public void SpriteAnimationsPlayTheirFramesInOrderWithEvents()
	{
		List<string> lFired = new List<string>();
		UISpriteAnimationAllalor lNormal = SpriteAnimation(OptionAnimation.TypePlayAnimation.Normal, false, lFired);
		// The non-looping run holds on c and stops, and the frame event fires once.
		Assert.Equal(new[] { "a", "b", "b", "c", "c", "c", "c", "c" }, Frames(lNormal, 8));
		Assert.False(lNormal.isPlaying);
		Assert.Equal(new[] { "OnFrame" }, lFired);
		// PlayAnimation(0) restarts the stopped animation, so b shows again.
		lNormal.PlayAnimation(0);
		Assert.True(lNormal.isPlaying);
		Assert.Contains("b", Frames(lNormal, 3));

		UISpriteAnimationAllalor lPing = SpriteAnimation(OptionAnimation.TypePlayAnimation.Pingpong, true, lFired);
		// Ping-pong runs back down through b to a and up again; reverse starts at c and wraps from
		// a back to c.
		Assert.Equal(new[] { "a", "b", "b", "c", "c", "b", "b", "a", "a", "b", "b" }, Frames(lPing, 11));
		UISpriteAnimationAllalor lReverse = SpriteAnimation(OptionAnimation.TypePlayAnimation.Reverse, true, lFired);
		Assert.Equal(new[] { "c", "b", "b", "a", "a", "c", "c" }, Frames(lReverse, 7));
		// Index 9 lies past the three frames, so registering an event there throws.
		Assert.Throws<ArgumentOutOfRangeException>(() => lReverse.SetEventOnAnimation("Walk", 9, null, "Never"));
	}

	/// <summary>
	/// The animation calls OnFrame by the name given to SetEventOnAnimation, so the method can stay
	/// private.
	/// </summary>
	private class FrameListener : MonoBehaviour
	{
		public List<string> m_Fired;

		private void OnFrame()
		{
			m_Fired.Add("OnFrame");
		}
	}

	[Fact]
	public void AvatarIsBuiltAtItsPlace()
	{
		GameObject lMain = new GameObject("Body");
		lMain.SetActive(false);
		GameObject lArm = new GameObject("Arm");
		GameObject lBuilder = new GameObject("Builder");
		// After 0.2 s a root object named from m_CreatedAvatarName exists at z = -5 with the
		// combined Arm as its child.
		Add<AvatarBuilder>(lBuilder, a => { a.m_MainObject = lMain; a.m_ObjectMeshToCombine = new List<GameObject> { lArm }; a.m_CreatedAvatarName = "Toa"; });
		Run(0.2f);
		GameObject lAvatar = Engine.RootObjects().ToList().Find(aObject => aObject.name == "Toa");
		Assert.Equal(new Vector3(0f, 0f, -5f), lAvatar.transform.position);
		Assert.NotNull(lAvatar.transform.Find("Arm"));
	}

	[Fact]
	public void ExtensionMethodsWalkTheHierarchyInPreOrder()
	{
		GameObject lRoot = new GameObject("Root");
		GameObject lA = new GameObject("A");
		lA.transform.SetParent(lRoot.transform);
		GameObject lA1 = new GameObject("A1");
		lA1.transform.SetParent(lA.transform);
		GameObject lB = new GameObject("B");
		lB.transform.SetParent(lRoot.transform);
		lA.layer = 3;
		lA1.layer = 4;
		lB.layer = 5;
		// Layers are saved in pre-order, Root, A, A1, B giving 0, 3, 4, 5; RestoreLayerHierarchy
		// walks in the same order, so A1 gets 4 back after everything was set to 9.
		lRoot.SaveLayerHierarchy(out List<int> lLayers);
		Assert.Equal(new[] { 0, 3, 4, 5 }, lLayers);
		lRoot.SetLayerRecursively(9);
		Assert.Equal(9, lA1.layer);
		lRoot.RestoreLayerHierarchy(lLayers);
		Assert.Equal(4, lA1.layer);
		List<string> lVisited = new List<string>();
		lRoot.DoActionRecursively(aObject => lVisited.Add(aObject.name));
		Assert.Equal(new[] { "Root", "A", "A1", "B" }, lVisited);
		Assert.Same(lA1.transform, lRoot.transform.FindChildRecursively("A1"));
		Assert.Null(lRoot.transform.FindChildRecursively("C"));

		lA1.transform.localPosition = new Vector3(1f, 2f, 3f);
		lB.transform.position = new Vector3(10f, 0f, 0f);
		// The local position (1,2,3) is kept, so under B at x = 10 the world position becomes
		// (11,2,3).
		lA1.transform.SetParentKeepLocalInfo(lB.transform);
		Assert.Equal(new Vector3(1f, 2f, 3f), lA1.transform.localPosition);
		Assert.Equal(new Vector3(11f, 2f, 3f), lA1.transform.position);
	}

	/// <summary>
	/// The test's states; the token predicates compare them through Equals against the boxed
	/// current state.
	/// </summary>
	private enum Step { Start, Loading, Done, Failed }

	[Fact]
	public void TokenStateMachineConsumesTokensOneAtATime()
	{
#pragma warning disable CS0618
		TokenStateMachine lMachine = new TokenStateMachine();
		// true makes Start the initial state; adding Done a second time throws ArgumentException.
		lMachine.AddState(Step.Start, true);
		lMachine.AddState(Step.Loading);
		lMachine.AddState(Step.Done);
		lMachine.AddState(Step.Failed);
		Assert.Throws<ArgumentException>(() => lMachine.AddState(Step.Done));
		List<string> lRan = new List<string>();
		TokenStateMachine.Token lPending = null;
		// Only the third token's success would reach Loading and that token always fails, so this
		// one never runs.
		lMachine.AddToken(aState => Step.Loading.Equals(aState), aToken => lRan.Add("never"), null, null, false);
		lMachine.AddToken(aState => Step.Start.Equals(aState), aToken => { lRan.Add("load"); lPending = aToken; }, Step.Done, Step.Failed);
		lMachine.AddToken(aState => Step.Done.Equals(aState), aToken => { lRan.Add("after"); aToken.ActionCompleted(false); }, Step.Loading, Step.Failed, true);
		// The first Update runs the start token; while its action is pending, another Update
		// leaves the state at Start.
		lMachine.Update();
		Assert.Equal(new[] { "load" }, lRan);
		lMachine.Update();
		Assert.Equal(Step.Start, lMachine.CurrentState);
		// Success moves the machine to Done; the next Updates run the third token, which reports
		// failure, ending in Failed.
		lPending.ActionCompleted(true);
		lMachine.Update();
		Assert.Equal(Step.Done, lMachine.CurrentState);
		lMachine.Update();
		lMachine.Update();
		Assert.Equal(new[] { "load", "after" }, lRan);
		Assert.Equal(Step.Failed, lMachine.CurrentState);

		// Its success state, 42, was never added; the first Update runs the token, and the Update
		// after it throws.
		lMachine.AddToken(aState => true, aToken => aToken.ActionCompleted(true), (Step)42);
		lMachine.Update();
		Assert.Throws<InvalidOperationException>(() => lMachine.Update());
		// Dispose clears the current state to null.
		lMachine.Dispose();
		Assert.Null(lMachine.CurrentState);
#pragma warning restore CS0618
	}

	[Fact]
	public void VPaintHidesItsObjectAndExplainsItsException()
	{
		// Adding the component sets its object's hideFlags to HideInHierarchy.
		GameObject lObject = new GameObject("Paint", typeof(VPaintEditorBehaviour));
		Assert.Equal(HideFlags.HideInHierarchy, lObject.hideFlags);
		Assert.StartsWith("Method called requires VPaint Object to be dynamic.", new VPaintObjectNotDynamicException().Message);
	}
}
