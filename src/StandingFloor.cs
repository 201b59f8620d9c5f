/*
 * Switches a floor between two states. In the normal state its own renderer is on, the character
 * sits at startPosZ and the tower is hidden. In the blink state the renderer is off, the tower is
 * shown and the character sits at endPosZ. StartWinkTower tints the tower by standIndex, and
 * Update then fades its alpha up and down. GameManager calls DisableWinkTowerObj on reset and
 * StartWinkTower at time up.
 */
using System;
using UnityEngine;

[Serializable]
public class StandingFloor : MonoBehaviour
{
	public GameObject winkTowerObj;
	public GameObject characterObj;
	
	public int standIndex;
	
	public float speed;
	
	public float startPosZ;
	public float endPosZ;
	
	private bool isWinkTower;
	
	private bool isDown;
	private bool isUp;


	public StandingFloor(){
		// Alpha change per frame. At 0.01, a full fade from 0 to 1 takes 100 frames.
		speed = 0.01f;
	}

	// Use this for initialization
	void  Awake (){
		
		winkTowerObj.SetActiveRecursively(false);
		characterObj.transform.localPosition = new Vector3(characterObj.transform.localPosition.x, characterObj.transform.localPosition.y, startPosZ);

		renderer.enabled = true;
	}
	
	public void DisableWinkTowerObj(){
		winkTowerObj.SetActiveRecursively(false);		
		characterObj.transform.localPosition = new Vector3(characterObj.transform.localPosition.x, characterObj.transform.localPosition.y, startPosZ);
		renderer.enabled = true;
	}
	
	
	public void StartWinkTower(){
		renderer.enabled = false;		
		winkTowerObj.SetActiveRecursively(true);
		characterObj.transform.localPosition = new Vector3(characterObj.transform.localPosition.x, characterObj.transform.localPosition.y, endPosZ);
		
		
		// Index 1 or 3 zeroes blue, index 2 zeroes green and blue, and index 4 zeroes red. Other
		// indexes keep the material colour.
		if(standIndex == 1 || standIndex == 3)
		{
			Color arrowColor = winkTowerObj.renderer.material.color;	
			arrowColor.b = 0;
			winkTowerObj.renderer.material.color = arrowColor;
						
		}else if(standIndex == 2){
			Color arrowColor = winkTowerObj.renderer.material.color;	
			arrowColor.g = 0;
			winkTowerObj.renderer.material.color = arrowColor;
			
			Color arrowColorBlue = winkTowerObj.renderer.material.color;	
			arrowColorBlue.b = 0;
			winkTowerObj.renderer.material.color = arrowColorBlue;
						
		}else if(standIndex == 4){
			Color arrowColor = winkTowerObj.renderer.material.color;	
			arrowColor.r = 0;
			winkTowerObj.renderer.material.color = arrowColor;
			
		}

		// Range(0, 2) returns 0 or 1, so each floor starts at random either fading in from alpha 0
		// or fading out from alpha 1.
		if(UnityEngine.Random.Range(0, 2) == 0){
			isUp = true;
			isDown = false;
			
			Color arrowColor = winkTowerObj.renderer.material.color;	
			arrowColor.a = 0;
			winkTowerObj.renderer.material.color = arrowColor;
		}
		else
		{
			isUp = false;
			isDown = true;	

			Color arrowColor = winkTowerObj.renderer.material.color;	
			arrowColor.a = 1;
			winkTowerObj.renderer.material.color = arrowColor;		
		}
		
		
		isWinkTower = true;
		
		
	}
	
	
	// Update is called once per frame
	void  Update (){
		if(isWinkTower){
			
			// The direction flips once alpha reaches or passes a bound. Example: with speed 0.3
			// from 0, the values are 0.3, 0.6, 0.9 and 1.2, and then alpha falls.
			if(isUp){
				float alpha = winkTowerObj.renderer.material.color.a + speed;			
				Color arrowColor = winkTowerObj.renderer.material.color;	
				arrowColor.a = alpha;
				winkTowerObj.renderer.material.color = arrowColor;							
				
				if(winkTowerObj.renderer.material.color.a >= 1){
					isUp = false;
					isDown = true;
				}
			}else if(isDown){
				float alpha = winkTowerObj.renderer.material.color.a - speed;			
				Color arrowColor = winkTowerObj.renderer.material.color;	
				arrowColor.a = alpha;
				winkTowerObj.renderer.material.color = arrowColor;							
			
				if(winkTowerObj.renderer.material.color.a <= 0){
					isUp = true;
					isDown = false;
				}
			}	
			
		}
		
		
	}
	
	/// <summary>
	/// Returns the floor's configured index.
	/// </summary>
	public int CheckStandingFloorIndex(){
		return standIndex;
	}
}
