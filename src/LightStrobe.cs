/*
 * Recolors the attached light with a random pale color every 0.4 seconds, in a coroutine that
 * loops forever.
 */
using UnityEngine;
using System.Collections;

public class LightStrobe : MonoBehaviour {

    private Light l;
    	
	void Start () 
    {
		l = GetComponent<Light>();
		StartCoroutine(Blink());
	}

    IEnumerator Blink()
    {
        while (true)
        {
            // Integer RandomRange excludes 255, so each channel falls between about 0.67 and
            // 0.996.
            l.color = new Color(Random.RandomRange(170, 255) / 255f, Random.RandomRange(170, 255) / 255f, Random.RandomRange(170, 255) / 255f);
            yield return new WaitForSeconds(0.4f);
        }
    }
}
