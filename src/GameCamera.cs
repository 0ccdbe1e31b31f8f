using UnityEngine;

/// <summary>
/// The main camera's script: follows its target from the gameplay or the close-up distance, blends
/// between the two over a given time, and adds shakes that fade out.
/// </summary>
public class GameCamera : MonoBehaviour
{
	public Vector3 m_GameplayOffset = new Vector3(0f, 18f, -12f);
	public Vector3 m_CloseUpOffset = new Vector3(0f, 8f, -6f);
	public float m_FollowSpeed = 5f;

	private GameObject mTarget;
	private bool mFollowSmoothly;
	private Vector3 mOffset;
	private Vector3 mOffsetFrom;
	private Vector3 mOffsetTo;
	private float mBlendTime;
	private float mBlendDone;
	private float mShakeIntensity;
	private float mShakeTimeLeft;
	private float mShakeDecay;

	private void Awake()
	{
		mOffset = m_GameplayOffset;
		mOffsetFrom = m_GameplayOffset;
		mOffsetTo = m_GameplayOffset;
	}

	/// <summary>
	/// Follows aTarget; with aSmooth the camera glides to it, otherwise it cuts to it.
	/// </summary>
	public void SetTarget(GameObject aTarget, bool aSmooth)
	{
		mTarget = aTarget;
		mFollowSmoothly = aSmooth;
	}

	public GameObject GetTarget()
	{
		return mTarget;
	}

	public void GotoCloseUpView(float aDuration)
	{
		BlendTo(m_CloseUpOffset, aDuration);
	}

	public void GotoGameplayView(float aDuration)
	{
		BlendTo(m_GameplayOffset, aDuration);
	}

	private void BlendTo(Vector3 aOffset, float aDuration)
	{
		mOffsetFrom = mOffset;
		mOffsetTo = aOffset;
		mBlendTime = aDuration;
		mBlendDone = 0f;
	}

	/// <summary>
	/// Shakes by up to aIntensity for aDuration seconds, each frame keeping aDecay of the last frame's
	/// strength.
	/// </summary>
	public void AddCameraShake(float aIntensity, float aDuration, float aDecay)
	{
		mShakeIntensity = Mathf.Max(mShakeIntensity, aIntensity);
		mShakeTimeLeft = Mathf.Max(mShakeTimeLeft, aDuration);
		mShakeDecay = aDecay;
	}

	private void LateUpdate()
	{
		mBlendDone += Time.unscaledDeltaTime;
		mOffset = mBlendTime > 0f ? Vector3.Lerp(mOffsetFrom, mOffsetTo, mBlendDone / mBlendTime) : mOffsetTo;
		Vector3 lShake = Vector3.zero;
		if (mShakeTimeLeft > 0f)
		{
			mShakeTimeLeft -= Time.deltaTime;
			mShakeIntensity *= mShakeDecay;
			lShake = Random.insideUnitSphere * mShakeIntensity;
		}
		if (mTarget != null)
		{
			Vector3 lWanted = mTarget.transform.position + mOffset;
			transform.position = (mFollowSmoothly ? Vector3.Lerp(transform.position, lWanted, m_FollowSpeed * Time.deltaTime) : lWanted) + lShake;
			transform.LookAt(mTarget.transform.position);
		}
	}
}
