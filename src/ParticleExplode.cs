/*
 * Flares a fire particle system and a light on collision and then fades them out. Start records
 * the base size, intensity, range and playback speed. A collision boosts all four and starts Fade,
 * which lowers them step by step and then deactivates the object, while OnCollisionExit restores
 * the recorded size, intensity and range.
 */
using UnityEngine;
using System.Collections;

public class ParticleExplode : MonoBehaviour {

    public bool attached = true;
    public ParticleSystem fire;
    public GameObject fire_second;
    public Light light;
    private float lightIntensity;
    private float lightRange;
    private float fireSize;
    private float playbackSpeed;
    public bool exploded;
    private const float fireRange = 100f;
    
    void Start()
    {
        lightIntensity = light.intensity;
        lightRange = light.range;
        fireSize = fire.startSize;
        playbackSpeed = fire.playbackSpeed;        
    }

    void OnCollisionEnter(Collision col)
    {
        fire.startSize += fireRange;
        light.intensity += fireRange / 3;
        light.range += fireRange;
        fire.playbackSpeed += 4f;
        StartCoroutine(Fade());
        exploded = true;
    }

    void OnCollisionExit(Collision col)
    {
        fire.startSize = fireSize;
        light.intensity = lightIntensity;
        light.range = lightRange;
    }

    IEnumerator Fade()
    {
        if (fire_second != null) { fire_second.active = false; }
        // Each of the 100 steps, 0.01 seconds apart, lowers size, intensity and range by 1.
        // Playback speed returns to its recorded value from the third step on.
        for (int i = 0; i < fireRange; i++)
        {
            fire.startSize -= 1;
            light.intensity -= 1f;
            light.range -= 1;
            if (i > 1)
            {
                fire.playbackSpeed = playbackSpeed;
            }
            yield return new WaitForSeconds(0.01f);
        }
        yield return new WaitForSeconds(1f);

        active = false;
    }
}
