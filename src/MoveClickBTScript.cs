/*
 * Moves the object back and forth across four positions, one step per second. Update acts once on
 * a nonzero index, moves to the next position, sets index to 0 and schedules ChangeTarget one
 * second later. ChangeTarget restores the saved index and steps it by one in the current
 * direction. Positions visited after a start: 2, 3, 4, 3, 2, 1, 2, and so on.
 */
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
	/// Index 1 is handled on the next Update, which moves straight to move2Pos, so move1Pos is
	/// shown only until then.
	/// </summary>
	public void StartTween (){
		MoveTo(move1Pos);
		index = 1;
		lastIndex = 0 ;
		goToRight = true;
		
		isStartTween = true;
		
		
	}
	
	/// <summary>
	/// Cancelling the pending ChangeTarget leaves index at 0, so Update matches no case and the
	/// object stays put.
	/// </summary>
	public void StopTween(){
		isStartTween = false;
			
		if(IsInvoking("ChangeTarget")) 
			CancelInvoke("ChangeTarget");
	
	}
    
	// Update is called once per frame
	void  Update (){
	
		if (isStartTween){
			switch(index){
				
				case 1: 
					MoveTo(move2Pos);
				
					goToRight = true;
					
					lastIndex = index ;					
					// Index 0 matches no case, so nothing moves until ChangeTarget fires.
					index = 0;	
					
					Invoke("ChangeTarget" , 1.0f);
										
				break;
			
				case 2:
				
					if(goToRight){	
						MoveTo(move3Pos);
					}else{
						MoveTo(move1Pos);
					}
					
					lastIndex = index ;					
					index = 0;	
					
					Invoke("ChangeTarget" , 1.0f);
					break;
			
				case 3:
			
					if(goToRight){	
						MoveTo(move4Pos);
					}else{
						MoveTo(move2Pos);
					}
					
					lastIndex = index ;					
					index = 0;	
					
					Invoke("ChangeTarget" , 1.0f);
					break;
					
				case 4:
					
					MoveTo(move3Pos);
					// Reaching the right end turns the direction, so ChangeTarget steps the index
					// down to 3.
					goToRight = false;
					
					lastIndex = index ;					
					index = 0;	
					
					Invoke("ChangeTarget" , 1.0f);
					break;
			}
				
		}
		
	}
	
	/// <summary>
	/// Moves to a position of the cycle and keeps the current depth.
	/// </summary>
	void MoveTo(Vector2 position){
		transform.localPosition = new Vector3( position.x , position.y ,transform.localPosition.z );
	}
	
	public void ChangeTarget()
	{
		index = lastIndex ;
		
		if(goToRight)
			index += 1;
		else 
			index-= 1;

	}
}
