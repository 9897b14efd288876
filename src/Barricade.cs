/*
 * Toggles every flare light on and off each 1/speed seconds, with a random phase chosen on each
 * pool spawn so separate barricades blink out of step.
 */
using UnityEngine;

public class Barricade: OptimizedGameObject
{
    public GameObject[] flareLights;
    public float speed = 1;

    private float timeOffset;
    private bool _lightsEnabled;
    
    public bool lightsEnabled
    {
        set
        {
            foreach (var light in flareLights)
            {
                light.SetActive(value);
            }
        }
    }
    
    private void Awake()
    {
        cachedPoolManaged.spawnDelegate += SpanwDelegate;
    }
    
    private void SpanwDelegate()
    {
        timeOffset = Random.value;
    }

    void Update()
    {
        // Even periods switch lights on: speed 2, offset 0.3, time 1.0 gives floor(2.6)=2, so on.
        lightsEnabled = Mathf.FloorToInt((Time.time + timeOffset) * speed) % 2 == 0;
    }
}
