using System;
using UnityEngine;

[Serializable]
public class MoveClickBTScript : MonoBehaviour
{
	
	public Vector2 move1Pos;
	public Vector2 move2Pos;
	public Vector2 move3Pos;
	public Vector2 move4Pos;
	
	bool 	isStartTween; 
	int index = 1;
	int lastIndex = 1;
	bool goToRight = true;
	
	// Use this for initialization
	void  Start (){
	
	}
    
	/// <summary>
	/// Snaps to the first position; the cycle then runs 1 to 4 and back to 1 one step per second.
	/// </summary>
	public void StartTween (){
		transform.localPosition = new Vector3( move1Pos.x , move1Pos.y ,transform.localPosition.z );
		index = 1;
		lastIndex = 0 ;
		goToRight = true;
		
		isStartTween = true;
		
		
	}
	
	public void StopTween(){
		isStartTween = false;
			
		if(IsInvoking("ChangeTarget")) 
			CancelInvoke("ChangeTarget");
	
	}
    
	// Update is called once per frame
	void  Update (){
	
		// index is set to 0 after each move so later frames match no case until ChangeTarget
		// restores it, which keeps one Invoke pending at a time.
		if (isStartTween){
			switch(index){
				
				case 1: 
					transform.localPosition = new Vector3( move2Pos.x , move2Pos.y ,transform.localPosition.z );
				
					goToRight = true;
					
					lastIndex = index ;					
					index = 0;	
					
					Invoke("ChangeTarget" , 1.0f);
										
				break;
			
				case 2:
				
					if(goToRight){	
						transform.localPosition = new Vector3( move3Pos.x , move3Pos.y ,transform.localPosition.z );
					}else{
						transform.localPosition = new Vector3( move1Pos.x , move1Pos.y ,transform.localPosition.z );
					}
					
					lastIndex = index ;					
					index = 0;	
					
					Invoke("ChangeTarget" , 1.0f);
					break;
			
				case 3:
			
					if(goToRight){	
						transform.localPosition = new Vector3( move4Pos.x , move4Pos.y ,transform.localPosition.z );
					}else{
						transform.localPosition = new Vector3( move2Pos.x , move2Pos.y ,transform.localPosition.z );
					}
					
					lastIndex = index ;					
					index = 0;	
					
					Invoke("ChangeTarget" , 1.0f);
					break;
					
				case 4:
					
					transform.localPosition = new Vector3( move3Pos.x , move3Pos.y ,transform.localPosition.z );
					goToRight = false;
					
					lastIndex = index ;					
					index = 0;	
					
					Invoke("ChangeTarget" , 1.0f);
					break;
			}
				
		}
		
	}
	
	/// <summary>
	/// Steps one position on from the one just shown, towards the current direction; positions 4
	/// and 1 turn the direction round.
	/// </summary>
	public void ChangeTarget()
	{
		index = lastIndex ;
		
		if(goToRight)
			index += 1;
		else 
			index-= 1;

	}
}
