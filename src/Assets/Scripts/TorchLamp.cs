using System;
using UnityEngine;

public class TorchLamp : HandLight
{
    private float glowTime;
    private Vector3 lightIntecity;
    private Light light;

    private void Start()
    {
        
        light = GetComponentInChildren<Light>();
        lightIntecity = light.gameObject.transform.localPosition;
    }

    protected override void Update()
    {
        base.Update();

        glowTime += Time.deltaTime + UnityEngine.Random.Range(0,0.003f);
        if (light)
            light.gameObject.transform.localPosition = lightIntecity +new Vector3( -Mathf.Sin(glowTime*25f),Mathf.Cos(glowTime),0)/10f;

    }
}
