/*
 * Each frame, drives a named float or colour alpha on the object's material from minMaxValues.x
 * toward minMaxValues.y over duration seconds, counted from restartTime. Ping-pong mode rises and
 * falls within duration and then stops changing; otherwise the value ramps up until it reaches the
 * maximum. OnEnable restarts the animation.
 */
using UnityEngine;

public class AnimateSetFloat : MonoBehaviour
{
    public GameObject meshRendererObject;
    public Vector2 minMaxValues = new Vector2 (0,1);
    public bool isColorAplha = false; 
    public float duration = 1.0F; 
    public string floatToChange; 
    public bool isPingPong; 
    
    private float restartTime; 
    private float setFloatValue; 

    // Use this for initialization
    void Start () {
    
        restartTime = Time.time; 
    }

        
    // Update is called once per frame
    void Update () {
        
        Material material = meshRendererObject.renderer.material; 
            if (isPingPong == true) { 
                if (Time.time - restartTime < duration) { 
                    // Dividing by half the duration makes one full rise and fall fit in duration,
                    // e.g. range 0 to 1 and duration 1: t=0.25 gives 0.5, t=0.5 gives 1, t=0.75
                    // gives 0.5.
                    setFloatValue = (minMaxValues.y - minMaxValues.x) * Mathf.PingPong ((Time.time - restartTime) / (duration/2f), 1f) + minMaxValues.x; 

                }
            }

            else if (setFloatValue < minMaxValues.y) { 
                // The check comes before the update, so the last value written can pass the
                // maximum slightly.
                setFloatValue = (minMaxValues.y - minMaxValues.x) * (Time.time - restartTime) / duration + minMaxValues.x; 
            }
            

            if (isColorAplha == false) { 
                material.SetFloat(floatToChange, setFloatValue); 
            }
            
            // In alpha mode the colour's RGB is kept and only alpha changes.
            if (isColorAplha == true) { 
                Color setColor = material.GetColor(floatToChange); 
                material.SetColor (floatToChange, new Color (setColor.r, setColor.g, setColor.b, setFloatValue)); 
            }

    }

    /// <summary>
    /// Handles the effect when being enabled after being disable - resets the anim.
    /// </summary>
    void OnEnable (){
        // This resets the value to zero, not to minMaxValues.x.
        setFloatValue = 0; 
        restartTime = Time.time; 
    }
    
}
