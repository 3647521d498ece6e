/*
 * Makes a torch flicker by moving its child light in a small loop around the position cached in
 * Start, fast sideways and slowly up and down, with a little random jitter added to the time.
 */
using System;
using UnityEngine;

public class TorchLamp : HandLight
{
    private float glowTime;
    private Vector3 lightPosition;
    private Light light;

    private void Start()
    {
        
        light = GetComponentInChildren<Light>();
        lightPosition = light.gameObject.transform.localPosition;
    }

    protected override void Update()
    {
        base.Update();

        glowTime += Time.deltaTime + UnityEngine.Random.Range(0,0.003f);
        if (light)
            light.gameObject.transform.localPosition = lightPosition +new Vector3( -Mathf.Sin(glowTime*25f),Mathf.Cos(glowTime),0)/10f;

    }
}
