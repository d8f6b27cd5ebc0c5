/*
 * Draws a full-screen black fade with the legacy GUI, keeping all state in statics. Init creates
 * the 1x1 texture and starts a fade-in. setFadein and setFadeout restart the timer, drawFade is
 * called once per GUI pass to advance and draw, and checkFade reports whether the fade is still
 * running.
 */
using UnityEngine;

public class fade : MonoBehaviour {

	public static float count;
	public static Texture2D fadetex;
	public static float fadetime;
	public static int fadeflag;
	public static int fadeinout;
	public static float fadecount;
    public static int screen_w = 3;
    public static int screen_h = 2;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public static void Init(){
		count = 0;
 		fadetex = new Texture2D(1, 1);
		fadetex.SetPixel(1,1,new Color(0f,0f,0f,0f));
		fadetex.Apply();
		fadetime = 3f;
		fadeflag = 1; 
		fadecount = 0;
		fadeinout = 0;
	}
	
	public static void setFadein(){
		count = 0;
		fadeflag = 1;
		fadeinout = 0;
	} 
	
	public static void setFadeout(){
		count = 0;
		fadeflag = 1; 
		fadeinout = 1;
	}
	
	public static bool checkFade(){
		return (fadeflag != 0);
	} 
	
	public static  void drawFade(){
		// Does nothing until Init has created the texture. GUI.DrawTexture also requires the call
		// to come from OnGUI.
		if(fadetex){
			count += Time.deltaTime;
			Rect fadeRect = new Rect(0 , 0 , Screen.width , Screen.height); 
			// Goes linearly from 1 to 0 over fadetime. With fadetime 3 and count 1.5 it gives 0.5.
			// Once count passes fadetime the value is clamped to 0 and fadeflag is cleared.
			fadecount = (fadetime - count) / fadetime;
			if(fadecount < 0f){
				fadecount = 0f;
				fadeflag = 0;
			}
			// A fade-out reverses the value so the screen darkens from 0 to 1, and it stays fully
			// black after the fade ends.
			if( fadeinout > 0 ) {
				fadecount = 1f - fadecount;
			}
			fadetex.SetPixel(0,0,new Color(0f,0f,0f,fadecount));
			fadetex.Apply();
			
			// A fully clear overlay is skipped, so a finished fade-in draws nothing.
			if(fadecount > 0f){
				GUI.DrawTexture(fadeRect, fadetex);
			}
		} 
	}
} 
