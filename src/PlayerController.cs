/*
 * Turns finished touches into taps: each frame every touch that has just ended is cast as a ray
 * from myCamera, and a hit on a StandPoint-tagged collider is handled according to GameManager's
 * isTimeUp flag. Start must run first, since it caches the GameManager on this GameObject and the
 * AudioSource on soundManager.
 */
using UnityEngine;

[System.Serializable]
public class PlayerController : MonoBehaviour {
	public Camera myCamera;
	
	private GameManager gameManager;
	
	public GameObject soundManager;
	public AudioClip selectedSound;
	private AudioSource selectSource;
	
	// Use this for initialization
	public virtual void Start () {
		gameManager = (GameManager) gameObject.GetComponent(typeof(GameManager));
		selectSource = (AudioSource) soundManager.GetComponent(typeof(AudioSource));
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if (Input.touchCount > 0)
		{
			foreach(Touch t in (Input.touches)) 
			{
				if(t.phase == TouchPhase.Ended) PlayerInput(t.position);
			}
		}
	}
	
	public virtual void PlayerInput(Vector2 Position)
	{
		Ray Check = myCamera.camera.ScreenPointToRay(Position);
		RaycastHit hitObject;
		
		if (Physics.Raycast(Check, out hitObject, Mathf.Infinity))
		{
			// While time remains, only the first projector in projectorList is moved, and an empty
			// list ignores the tap.
			if(!(gameManager.isTimeUp)){
				if((hitObject.collider.tag == "StandPoint") && (gameManager.projectorList.Count > 0)){
					var Rack = (StandingFloor) hitObject.collider.GetComponent(typeof(StandingFloor));
					var Projector = (ProjectorFalling) gameManager.projectorList[0].projectorObject.GetComponent(typeof(ProjectorFalling));

					SoundController.PlaySound(selectedSound, selectSource);
					
					StartCoroutine(Projector.MoveToTrueLine(Rack.CheckStandingFloorIndex()));
				}
			}
			else if(hitObject.collider.tag == "StandPoint"){
				var Rack2 = (StandingFloor) hitObject.collider.GetComponent(typeof(StandingFloor));
				
				// After time is up, a hit collider without a StandingFloor falls back to its
				// parent's StandingFloor.
				if(Rack2 == null)  Rack2 = (StandingFloor) hitObject.collider.transform.parent.GetComponent(typeof(StandingFloor));
				
				gameManager.MoveToBrowser(Rack2.CheckStandingFloorIndex());
			}
		}
	}
	
}
