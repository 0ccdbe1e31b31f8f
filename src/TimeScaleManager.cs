/*
 * Decides who controls Time.timeScale: a request applies only if its priority is at least that of
 * the last recorded setter.
 */
using UnityEngine;

[AllalorManager]
public class TimeScaleManager : MonoSingleton<TimeScaleManager>
{
	
	GameEnums.TIME_SCALE_SETTER m_PreviousTimeScalePriority;
	
	protected override void Init() {
	}
	
	public void SetTimeScale(float aTimeScale,GameEnums.TIME_SCALE_SETTER aSetterPriprity) {	
		
		if((int)aSetterPriprity >= (int)m_PreviousTimeScalePriority) {				
			Time.timeScale = aTimeScale;
			// Setting 1.0 resets the holder to NONE, so the next request is compared against NONE.
			// Any other value keeps this setter's priority.
			if(aTimeScale == 1.0f) {
				m_PreviousTimeScalePriority = GameEnums.TIME_SCALE_SETTER.NONE;	
			}
			else {
				m_PreviousTimeScalePriority = aSetterPriprity;
			}
		}
	}
}
