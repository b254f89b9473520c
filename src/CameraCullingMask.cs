/*
 * Applies a quality preset from PlayerPrefs to the attached camera and to global fog once, at
 * start. The QUALITY string must exactly match the high or medium name. Any other value, and a
 * missing key, selects the low preset. Each preset sets per-layer cull distances, the far clip
 * plane and the fog from its public fields.
 */
using UnityEngine;



public class CameraCullingMask : MonoBehaviour {
	
	
	public float low1=70;
	public float low2=40;
	public float low3=50;
	public float lowPlane=70;

	public float lowStart=25;
	public float lowEnd=45;
	public float lowDensity=0.02f;
	public bool lowFog=true;

	public float med1=40;
	public float med2=67;
	public float med3=125;
	public float medplane=85;

	public float medStart=45;
	public float medEnd=84;
	public float medDensity=0.01f;
	public bool medFog=true;

	public float high1=75;
	public float high2=150;
	public float high3=215;
	public float highPlane=150;

	public float highStart=75;
	public float highEnd=149;
	public float highDensity=0.01f;
	public bool highFog=true;
	
	
	// Use this for initialization
	void Start () {
		string quality="NEW_LOW";
		if(PlayerPrefs.HasKey("QUALITY"))
		{
			quality=PlayerPrefs.GetString("QUALITY");
		}

		float newplane = 150;
		// One entry per Unity layer. A zero entry leaves that layer culled only by the far clip
		// plane.
		float[] distance = new float[32];
		// Only layers 8, 12 and 17 get their own cull distances. The distances, far plane and fog
		// differ per preset.
		if(quality == "NEW_HIGH")
		{
			distance[12]=high1;
			distance[17]=high2;
			distance[8]=high2;
			RenderSettings.fog=highFog;
			RenderSettings.fogStartDistance=highStart;
			RenderSettings.fogEndDistance=highEnd;
			RenderSettings.fogDensity=highDensity;
			newplane=highPlane;
		}
		else if(quality=="NEW_MEDIUM")
		{
			distance[12]=med1;
			distance[17]=med2;
			distance[8]=med2;

			RenderSettings.fog=medFog;
			RenderSettings.fogStartDistance=medStart;
			RenderSettings.fogEndDistance=medEnd;
			RenderSettings.fogDensity=medDensity;
			newplane=medplane;

		}
		else//low
		{
			distance[12]=low1;
			distance[17]=low2;
			distance[8]=low2;

			RenderSettings.fog=lowFog;
			RenderSettings.fogStartDistance=lowStart;
			RenderSettings.fogEndDistance=lowEnd;
			RenderSettings.fogDensity=lowDensity;
			newplane=lowPlane;

		}
		
		Camera camera=GetComponent<Camera>();

		camera.layerCullDistances = distance;
		// With the low defaults, layer 12 culls at 70, the same as the far plane, so only layers 8
		// and 17 are cut short, at 40.
		camera.farClipPlane = newplane;
	}

}
