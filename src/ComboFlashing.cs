/*
 * Fades the sprite's alpha up and back down once, along half a sine wave, each time StartFlashing
 * resets the angle.
 */
using UnityEngine;

public class ComboFlashing : MonoBehaviour 
{
	public bool nowFlashing;
	public float speed = 0.3f;	
	private float countDeg;
	
	public void StartFlashing()
	{
		countDeg = 0;
		nowFlashing = true;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (nowFlashing && countDeg < 180)
		{
			// The angle grows by speed degrees per second.
			countDeg += Time.deltaTime * speed;

			float lerpValue = Mathf.Sin(countDeg * Mathf.Deg2Rad);				
			Color spriteColor = gameObject.GetComponent<UISprite>().color;
			spriteColor.a = lerpValue;
			gameObject.GetComponent<UISprite>().color = spriteColor;	
		}
	}
}
