/*
 * Shows text with a trailing underscore that blinks every half second through two methods that
 * Invoke each other, while FixedUpdate pulses the alpha between about 0.1 and 0.9 unless text is
 * empty.
 */
using UnityEngine;

public class EmptyText : MonoBehaviour {

    private tk2dTextMesh textmesh;
    public string text;
    bool sub;
    Color color;

    // Use this for initialization
    void Start () {
        sub = false;
        textmesh = GetComponent<tk2dTextMesh>();
        EffectAdd();
        // Alpha changes go to this copy and are written back to the mesh each step.
        color = textmesh.color;
	}
	
    void FixedUpdate()
    {
        if (text != string.Empty)
        {
            if (sub)
            {
                // At 2 alpha per second, fading from 0.9 to 0.1 takes about 0.4 seconds.
                color.a -= 2 * Time.fixedDeltaTime;
                if (color.a < 0.1f)
                {
                    sub = false;
                }
            }
            else
            {
                color.a += 2 * Time.fixedDeltaTime;
                if (color.a > 0.9f)
                {
                    sub = true;
                }
            }
            textmesh.color = color;
        }
    }

    private void EffectAdd()
    {
        textmesh.text = text;
        Invoke("EffectRemove", 0.5f);
    }

    private void EffectRemove()
    {
        textmesh.text = text + "_";
        Invoke("EffectAdd", 0.5f);
    }
}
