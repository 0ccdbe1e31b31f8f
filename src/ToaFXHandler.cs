/*
 * Attaches pooled trail effects to a hero's rig. Awake finds the head, spine, root and weapon
 * bones by paths built from the hero type, with a separate layout for EKIMU_BLACKSMITH. Setting
 * TrailIntensity to a new value pools the current trails and asks FXManager for that level's
 * trails. Weapon trails go on each found weapon bone, and one move trail's tip and base follow rig
 * bones. Each trail is enabled by a coroutine after a 0.6-second wait.
 */
using UnityEngine;
using BelmeZa;
using System.Collections;

public class ToaFXHandler : MonoBehaviour
{
	public GameEnums.HEROES m_HeroType;

	public Transform mHead;
	public Transform mSpine;
	public Transform mRoot;
	public Transform mWeaponR;
	public Transform mWeaponL;

	private GameObject mMoveTrail;
	private GameObject mWeaponTrailR;
	private GameObject mWeaponTrailL;
	
	private GameEnums.FXIntensity mTrailIntensity;
	public GameEnums.FXIntensity TrailIntensity
	{
		get
		{
			return mTrailIntensity;
		}
		set
		{
			// Setting the current value does nothing. Because the field starts at enum value 0,
			// setting that value first creates no trails.
			if (mTrailIntensity != value)
			{
				UpdateTrailVisual(value);
				mTrailIntensity = value;
			}
		}
	}

	void Awake()
	{
		if (m_HeroType == GameEnums.HEROES.EKIMU_BLACKSMITH)
		{
			// This rig's bones are found by chaining from the root, so each step depends on the
			// bone before it.
			mRoot = transform.Find("Ekimu/Ekimu_Rig:Ekimu_Rig:jnts/Ekimu_Rig:Ekimu_Rig:jnt_root");
			mSpine = mRoot.Find("Ekimu_Rig:Ekimu_Rig:jnt_cog/Ekimu_Rig:Ekimu_Rig:jnt_spine_01");
			mHead = mSpine.Find("Ekimu_Rig:Ekimu_Rig:jnt_torso/Ekimu_Rig:Ekimu_Rig:jnt_head");

			mWeaponR = mRoot.Find("Ekimu_Rig:Ekimu_Rig:jnt_Weapon_R");
			// Only a right weapon bone is set here, so AddWeaponFX creates a single weapon trail
			// for this hero.
			mWeaponL = null;
			return;
		}

		string heroName = m_HeroType.Prepend();
		// For a prefix P the head path is
		// P/P:jnts/P:jnt_root/P:jnt_cog/P:jnt_spine_01/P:jnt_torso/P:jnt_head. A weapon bone that
		// is not found stays null and gets no trail.
		mHead = transform.Find(heroName + "/" + heroName + ":jnts/" + heroName + ":jnt_root/" + heroName + ":jnt_cog/" + heroName + ":jnt_spine_01/" + heroName + ":jnt_torso/" + heroName + ":jnt_head");
		mSpine = transform.Find(heroName + "/" + heroName + ":jnts/" + heroName + ":jnt_root/" + heroName + ":jnt_cog/" + heroName + ":jnt_spine_01");
		mRoot = transform.Find(heroName + "/" + heroName + ":jnts/" + heroName + ":jnt_root");

		mWeaponR = transform.Find(heroName + "/" + heroName + ":jnts/" + heroName + ":jnt_Weapon_R");
		mWeaponL = transform.Find(heroName + "/" + heroName + ":jnts/" + heroName + ":jnt_Weapon_L");
	}

	private void UpdateTrailVisual(GameEnums.FXIntensity aIntensity)
	{
		// Existing trails always go back to the pool first, and their pending enables are dropped. A
		// hero never carries more than one move trail and one trail per weapon.
		StopCoroutine("WantAndEnableTrail");
		if (mMoveTrail != null)
		{
			PoolManager.Instance.PoolObject(mMoveTrail);
			mMoveTrail = null;
		}
		
		if (mWeaponTrailR != null)
		{
			PoolManager.Instance.PoolObject(mWeaponTrailR);
			mWeaponTrailR = null;
		}
		
		if (mWeaponTrailL != null)
		{
			PoolManager.Instance.PoolObject(mWeaponTrailL);
			mWeaponTrailL = null;
		}

		// Any value not listed leaves the hero with no trails after the pooling above. DASH_TRAIL
		// adds only a move trail, and only SIGANTURE_TWO_READY ties the move trail's base to the
		// root instead of the spine.
		switch (aIntensity)
		{
		case GameEnums.FXIntensity.NORMAL:
			AddWeaponFX(FXManager.Instance.GetHeroFXData(FXManager.EHeroFX.NORMAL_WEAPON_TRAIL, m_HeroType));
			AddMoveFX(FXManager.Instance.GetHeroFXData(FXManager.EHeroFX.NORMAL_MOVE_TRAIL, m_HeroType), mSpine);
			break;
		case GameEnums.FXIntensity.SIGNATURE_ONE_READY:
			AddWeaponFX(FXManager.Instance.GetHeroFXData(FXManager.EHeroFX.CHARGE1_WEAPON_TRAIL, m_HeroType));
			AddMoveFX(FXManager.Instance.GetHeroFXData(FXManager.EHeroFX.CHARGE1_MOVE_TRAIL, m_HeroType), mSpine);
			break;
		case GameEnums.FXIntensity.SIGANTURE_TWO_READY:
			AddWeaponFX(FXManager.Instance.GetHeroFXData(FXManager.EHeroFX.CHARGE2_WEAPON_TRAIL, m_HeroType));
			AddMoveFX(FXManager.Instance.GetHeroFXData(FXManager.EHeroFX.CHARGE2_MOVE_TRAIL, m_HeroType), mRoot);
			break;
		case GameEnums.FXIntensity.DASH_TRAIL:
			AddMoveFX(FXManager.Instance.GetHeroFXData(FXManager.EHeroFX.SPECIAL_TRAIL, m_HeroType), mSpine);
			break;
		}
	}

	void AddWeaponFX(RData aWantedTrailPrefab)
	{
		if (mWeaponL != null)
		{
			// When the pool returns nothing, that side simply gets no trail.
			mWeaponTrailL = FXManager.Instance.GetFromPool(aWantedTrailPrefab, false);
			
			if (mWeaponTrailL != null)
			{
				mWeaponTrailL.transform.parent = mWeaponL;
				mWeaponTrailL.transform.localPosition = Vector3.zero;
				mWeaponTrailL.transform.localRotation = Quaternion.Euler(0, 0, 0);
				// Each trail starts its own run of the named coroutine. UpdateTrailVisual's
				// StopCoroutine by name drops every pending run at once.
				StartCoroutine("WantAndEnableTrail", mWeaponTrailL.GetComponent<MeleeWeaponTrail>());
			}
		}
		
		if (mWeaponR != null)
		{
			mWeaponTrailR = FXManager.Instance.GetFromPool(aWantedTrailPrefab, false);
			
			if (mWeaponTrailR != null)
			{
				mWeaponTrailR.transform.parent = mWeaponR;
				mWeaponTrailR.transform.localPosition = Vector3.zero;
				// The right trail is turned 180 degrees about Y relative to its bone, while the
				// left keeps the bone's orientation.
				mWeaponTrailR.transform.localRotation = Quaternion.Euler(0, 180, 0);
				StartCoroutine("WantAndEnableTrail", mWeaponTrailR.GetComponent<MeleeWeaponTrail>());
			}
		}
	}
	
	IEnumerator WantAndEnableTrail(MeleeWeaponTrail aTrail)
	{
		if (aTrail == null)
			yield break;
		
		//NOTE: This is to wait for the smooth follow positioni to be the good one at runtime... It's ugly... it works...
		yield return new WaitForSeconds(0.6f);
		
		// This check after the wait skips a trail destroyed in the meantime.
		if (aTrail != null)
		{
			aTrail.ClearAndReset();
			aTrail.Emit = true;
			aTrail.gameObject.SetActive(true);
		}
	}

	void AddMoveFX(RData aWantedTrailPrefab, Transform aBaseParent)
	{
		mMoveTrail = FXManager.Instance.GetFromPool(aWantedTrailPrefab, false);
		if (mMoveTrail == null)
		{
			return;
		}
		
		// The move trail sits at the hero's origin. Its Tip child follows mHead and its Base child
		// follows the given bone, and either child may be absent.
		mMoveTrail.transform.parent = transform;
		mMoveTrail.transform.localPosition = Vector3.zero;
		mMoveTrail.transform.localRotation = Quaternion.Euler(Vector3.zero);	
		
		Transform hitHead = mMoveTrail.transform.Find("Tip");
		Transform hitTail = mMoveTrail.transform.Find("Base");
		
		if (hitHead != null)
		{
			SmoothFollow component = hitHead.gameObject.GetComponent<SmoothFollow>();
			component.Target = mHead;
		}
		
		if (hitTail != null)
		{
			SmoothFollow component2 = hitTail.gameObject.GetComponent<SmoothFollow>();
			component2.Target = aBaseParent;
		}
		
		MeleeWeaponTrail tempTrail = mMoveTrail.GetComponent<MeleeWeaponTrail>();
		if (tempTrail != null)
		{
			//NOTE: This is to wait for the smooth follow position to be the good one at runtime... It's ugly... it works...
			StartCoroutine("WantAndEnableTrail", tempTrail);
		}
	}
}
