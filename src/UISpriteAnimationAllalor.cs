using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Basic sprite animation. Attach to a sprite that has more than one sprite defined within the atlas.
/// </summary>

[AddComponentMenu("NGUI/UI/Sprite Animation Allalor")]
[RequireComponent(typeof(UISprite))]
[ExecuteInEditMode]
public class UISpriteAnimationAllalor : MonoBehaviour
{
	/// <summary>
	/// Parallel to m_Animations: the name at index i selects the animation at index i, so both
	/// lists must keep the same order and length.
	/// </summary>
	[SerializeField] private List<string> m_NameAnimations;

	[SerializeField] private List<OptionAnimation> m_Animations;

	// current animation settings
	[SerializeField] private OptionAnimation m_CurrentConfigAnim;

	 // Setting this field will only have an effect for the first animation played.
	public string m_DefaultAnim = string.Empty;

	/// <summary>
	/// Start sets this; UpdateAnimation uses the field directly, so it must not be null once frames
	/// advance.
	/// </summary>
	UISprite m_Sprite;
	float m_Delta = 0f;
	int m_Index = 0;
	/// <summary>
	/// Counts ticks spent on the current sprite, from 0 to that sprite's m_QtyFrame, before the
	/// sprite index moves on.
	/// </summary>
	int m_CurrentFrameIndex = 0;

	// current sprite configs
	private SpriteInfo m_CurrentSprite;

	private bool m_Active =  true;

	/// <summary>
	/// How many frames does this animation have?
	/// </summary>

	public int frames { get { return m_CurrentConfigAnim.m_SpriteNames.Count; } }

	/// <summary>
	/// Animation frames per second.
	/// </summary>

	public int framesPerSecond { get { return m_CurrentConfigAnim.m_FPS; } set { m_CurrentConfigAnim.m_FPS = value; } }

	/// <summary>
	/// Set whether the animation should repeat itself when it reaches the end.
	/// </summary>

	public bool loop { get { return m_CurrentConfigAnim.m_Loop; } set { m_CurrentConfigAnim.m_Loop = value; } }

	/// <summary>
	/// Whther playing some animation 
	/// </summary>

	private bool m_PlayPing = true;
	public bool isPlaying { get { return m_Active; } }	

	/// <summary>
	/// Save all the animation name in the sprite.
	/// </summary>
	public List<string> NamesAnumation
	{
		get
		{
			return m_NameAnimations;
		}

		set
		{
			m_NameAnimations = value;
		}
	}

	/// <summary>
	/// Save all the animation information in the sprite.
	/// </summary>
	public List<OptionAnimation> OptionsAnimation
	{
		get
		{
			return m_Animations;
		}

		set
		{
			m_Animations = value;
		}
	}

	/// <summary>
	/// Sprite reference
	/// </summary>
	public UISprite Sprite
	{
		get
		{
			if(m_Sprite == null)
			{
				m_Sprite = GetComponent<UISprite>();
			}
			return m_Sprite;
		}
	}
	
	void Start()
	{
		m_Sprite = GetComponent<UISprite>();
		InitSpriteAnimation();
	}

	// Called every frame
	void Update()
	{
		UpdateAnimation();
	}

	/// <summary>
	/// Init the Params
	/// </summary>
	private void InitBase()
	{
		// init Index
		switch(m_CurrentConfigAnim.m_TypeAnime)
		{
			// Reverse starts on the last sprite and counts down; Normal and Pingpong start at the
			// first and count up.
			case OptionAnimation.TypePlayAnimation.Reverse: m_Index = m_CurrentConfigAnim.m_SpriteNames.Count - 1; m_PlayPing = false; break;
			case OptionAnimation.TypePlayAnimation.Pingpong:
			case OptionAnimation.TypePlayAnimation.Normal: m_Index = 0; m_PlayPing = true; break;
		}

		// With an empty sprite list only the index is set, and the displayed sprite stays as it
		// was.
		if(m_Sprite != null && m_CurrentConfigAnim.m_SpriteNames.Count > 0)
		{
			m_Sprite.spriteName = m_CurrentConfigAnim.m_SpriteNames[m_Index].m_NameFrame;
		}
	}

	/// <summary>
	/// Clean all the animation and sprite played.
	/// </summary>
	public void Reset()
	{
		// Reset rebuilds the lists with one default animation so that the name and option lists
		// stay aligned.
		m_Active = true;
		m_NameAnimations = new List<string>();
		m_Animations = new List<OptionAnimation>();
		m_NameAnimations.Add("New Animation - 0");
		m_Animations.Add(new OptionAnimation());
		m_CurrentConfigAnim = m_Animations[0];
		InitBase();
	}

	/// <summary>
	/// Play the animation of the Sprite with NAME ANIMATION
	/// </summary>
	public void PlayAnimation(string a_NameAnim)
	{
		if(m_Animations != null)
		{
			if (!string.IsNullOrEmpty(a_NameAnim) && m_NameAnimations.Contains(a_NameAnim))
			{
				// FindIndex on the name list gives the matching slot in m_Animations; with
				// duplicate names the first one wins.
				m_CurrentConfigAnim = m_Animations[m_NameAnimations.FindIndex((x)=>{ return x == a_NameAnim; })];
				m_Active = true;
				InitBase();
			}
			else
			{
				Debug.LogError("No Animation on this object ", this);
			}
		}
		else
		{
			Debug.LogError("No Animation on this object ", this);
		}
	}

	/// <summary>
	/// Play the animation of the Sprite with INDEX ANIMATION
	/// </summary>
	public void PlayAnimation(int a_IndexAnim)
	{
		// An index past the end is ignored silently, with no error logged, unlike an unknown name.
		if(m_Animations.Count > a_IndexAnim)
		{
			PlayAnimation(m_NameAnimations[a_IndexAnim]);
		}
	}


	public bool SetEventOnAnimation(string a_NameAnim, int a_GlobalFrame, Object a_ObjectCallScript,string a_CallMethode)
	{
		// An unknown name gives -1, and the index overload will then throw on m_Animations[-1].
		int l_Index = m_NameAnimations.FindIndex((x)=>{ return x == a_NameAnim; });
		return SetEventOnAnimation(l_Index, a_GlobalFrame, a_ObjectCallScript, a_CallMethode);
	}

	/// <summary>
	/// Set On Event in animation the currentLocalFrame.
	/// </summary>
	/// <param name="a_IndexAnim">Index anim.</param>
	/// <param name="a_GlobalFrame">A global frame. (Frame gere by the Animation)</param>
	public bool SetEventOnAnimation(int a_IndexAnim, int a_GlobalFrame, Object a_ObjectCallScript,string a_CallMethode)
	{
		int l_IndexSprite = 0;
		int aux = 0;
		// Walks the sprites, summing their tick counts, to find the sprite that holds the global
		// frame. Example: counts 3,2,4 and global frame 4 give sprite 1, local frame 1.
		for(int i=0;i<m_Animations[a_IndexAnim].m_SpriteNames.Count;i++)
		{
			if( (aux+m_Animations[a_IndexAnim].m_SpriteNames[i].m_QtyFrame) > a_GlobalFrame)
			{
				break;
			}
			aux+= m_Animations[a_IndexAnim].m_SpriteNames[i].m_QtyFrame;
			l_IndexSprite++;
		}

		// If the global frame is past the total, l_IndexSprite equals Count and the following
		// lookup throws.
		int l_IndexFrame = a_GlobalFrame - aux;
		int l_Event = m_Animations[a_IndexAnim].m_SpriteNames[l_IndexSprite].m_SpriteEvents.FindIndex((SpriteInfo x)=>{ return x.m_IndexFrame == l_IndexFrame; });

		EventInfo l_TheEvent = new EventInfo(a_ObjectCallScript, a_CallMethode);
		// Events on the same local frame share one SpriteInfo entry; new events are appended to
		// it.
		if(l_Event >= 0)
		{
			m_Animations[a_IndexAnim].m_SpriteNames[l_IndexSprite].m_SpriteEvents[l_Event].m_Events.Add(l_TheEvent);
			return true;
		}
		else
		{
			// The local frame may equal m_QtyFrame, one past the last tick that UpdateAnimation
			// plays for that sprite.
			if(m_Animations[a_IndexAnim].m_SpriteNames[l_IndexSprite].m_QtyFrame >= l_IndexFrame)
			{
				List<EventInfo> l_IEvents = new List<EventInfo>();
				l_IEvents.Add(l_TheEvent);
				m_Animations[a_IndexAnim].m_SpriteNames[l_IndexSprite].m_SpriteEvents.Add(new SpriteInfo(l_IndexFrame, l_IEvents));
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Initializes the sprite animation and check if play the default animation.
	/// </summary>
	private void InitSpriteAnimation()
	{
		if(m_Animations != null)
		{
			if( !string.IsNullOrEmpty(m_DefaultAnim) && m_NameAnimations.Contains(m_DefaultAnim))
			{
				PlayAnimation(m_DefaultAnim);
			}
			else if(m_Animations.Count > 0 && m_Animations[0] != null)
			{
				PlayAnimation(0);
			}
			else
			{
				Debug.LogError("No Animation on this object ", this);
			}
		}
	}
	
	void UpdateAnimation()
	{
		// Loop each frame if playing and game running
		if (m_Active && 
		    m_CurrentConfigAnim.m_SpriteNames.Count > 1 && 
		    Application.isPlaying && 
		    m_CurrentConfigAnim.m_FPS > 0.0f)
		{
			// Add to the delta
			m_Delta += Time.deltaTime;

			// How long should each frame last?
			float rate = 1f / m_CurrentConfigAnim.m_FPS;

			// If the delta is high enough, it's time to advance to next frame
			if (rate < m_Delta)
			{
				// Carry over the remaining delta
				m_Delta = (rate > 0f) ? m_Delta - rate : 0f;

				// Each sprite stays on screen for m_QtyFrame ticks plus one more tick in which the
				// index advances. Events fire only on ticks 0 to m_QtyFrame-1.
				if(m_CurrentFrameIndex < m_CurrentConfigAnim.m_SpriteNames[m_Index].m_QtyFrame)
				{
					CallEvent();
					++m_CurrentFrameIndex;
				}
				else
				{
					switch(m_CurrentConfigAnim.m_TypeAnime)
					{
						case OptionAnimation.TypePlayAnimation.Reverse:ReversePlayAnimIndex();break;
						case OptionAnimation.TypePlayAnimation.Normal:NormalPlayAnimIndex();break;
						case OptionAnimation.TypePlayAnimation.Pingpong:PingPongPlayAnimIndex();break;
					}
					m_CurrentFrameIndex = 0;
					// The change of sprite is skipped only when the animation has just stopped, so
					// the sprite stays on its last frame.
					if(m_Active)
					{
						m_Sprite.spriteName = m_CurrentConfigAnim.m_SpriteNames[m_Index].m_NameFrame;
					}
				}
			}
		}
	}

	/// <summary>
	/// Call the event of the current frame
	/// </summary>
	private void CallEvent()
	{
		// CallEvent casts the target to GameObject, so event targets must be GameObjects or the
		// cast throws.
		m_CurrentSprite = m_CurrentConfigAnim.m_SpriteNames[m_Index].m_SpriteEvents.Find((x)=>{return x.m_IndexFrame == m_CurrentFrameIndex; });
		if(m_CurrentSprite != null && m_CurrentSprite.m_Events != null && m_CurrentSprite.m_Events.Count > 0)
		{
			foreach(EventInfo ev in m_CurrentSprite.m_Events)
			{
				if(!string.IsNullOrEmpty(ev.m_CallMethod) && ev.m_ScriptEvent != null)
				{
					((GameObject)ev.m_ScriptEvent).SendMessage(ev.m_CallMethod);
				}
			}
		}
	}

	/// <summary>
	/// Alg to PLAY ANIMATION
	/// </summary>
	private void ReversePlayAnimIndex()
	{
		// When the start is passed, the index wraps to the last sprite and playback stops unless
		// loop is set.
		if(--m_Index < 0)
		{
			m_Index = m_CurrentConfigAnim.m_SpriteNames.Count - 1;
			m_Active = loop;
		}
	}

	private void NormalPlayAnimIndex()
	{
		if( ++m_Index >= m_CurrentConfigAnim.m_SpriteNames.Count )
		{
			m_Index = 0;
			m_Active = loop;
		}
	}

	private void PingPongPlayAnimIndex()
	{
		if(m_PlayPing)
		{
			if( ++m_Index >= m_CurrentConfigAnim.m_SpriteNames.Count )
			{
				// At the end, Pingpong turns back from the second to last sprite, so the last
				// sprite is not shown twice; this needs at least 2 sprites.
				m_Index = m_CurrentConfigAnim.m_SpriteNames.Count - 2;
				m_PlayPing = false;
			}
		}
		else
		{
			if(--m_Index < 0)
			{
				// A full cycle ends going back past index 0. It resumes at index 1 if loop is set;
				// otherwise it stops.
				m_Index = 1;
				m_PlayPing = true;
				m_Active = loop;
			}
		}
	}
}
