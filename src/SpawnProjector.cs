/*
 * Spawns falling items at a fixed interval while the game has started, time is not up and play is
 * not paused. Each spawn picks one of four spawn points, one prefab and a category. It writes the
 * category and falling speed onto that prefab's ProjectorFalling, then instantiates it flipped 180
 * degrees about x at the chosen point.
 */
using System;
using UnityEngine;

[Serializable]
public class SpawnProjector : MonoBehaviour
{
    public GameObject[] projector;
    public GameObject[] spawnProjector;
    private GameManager gameManager;
    private LoadData loadData;
    public float fallingSpeed;
    public float earlyspeedFalling;
    public float spawnProjectorSpeed;
    private float spawnSpeedInSec;


    public SpawnProjector ()
    {
        this.fallingSpeed = 40;
        this.spawnProjectorSpeed = 1;
    }

    public virtual void Start ()
    {
        this.gameManager = (GameManager) GameObject.Find("GameManager").GetComponent(typeof(GameManager));
        this.loadData = (LoadData) GameObject.Find("LoadData").GetComponent(typeof(LoadData));
    }

    public virtual void Update ()
    {
        this.spawnSpeedInSec = this.spawnSpeedInSec + UnityEngine.Time.deltaTime;
        // Frame time accumulates until it exceeds spawnProjectorSpeed, then resets to 0 and drops
        // any remainder. With the default of 1, roughly one item spawns per second.
        if (!(this.spawnSpeedInSec <= this.spawnProjectorSpeed) && !this.gameManager.gameStatus.TimeUp && this.gameManager.gameStart && !PanelController.pauseGame) {
            this.spawnSpeedInSec = 0;
            // The index uses % 4, so only the first four spawnProjector entries are ever used.
            int randomLocationSpawn = UnityEngine.Random.Range(0, 100) % 4;
            int randomSpawn = UnityEngine.Random.Range(0, 100) % this.projector.Length;
            int randomType;
            // A pending bonus is used once and forces type 4, which becomes projectorIndex 5, the
            // bonus item. Otherwise the type is 0 to 3, which becomes a projectorIndex of 1 to 4.
            if (this.loadData.playerGetBonus) {
                this.loadData.playerGetBonus = false;
                randomType = 4;
            } else {
                randomType = UnityEngine.Random.Range(0, 100) % 4;
            }
            // The category and speed are written onto the prefab itself, and the instance copies
            // those values when it is created.
            GameObject fallingRef = this.projector[randomSpawn];
            ((ProjectorFalling) fallingRef.GetComponent(typeof(ProjectorFalling))).projectorIndex = randomType + 1;
            // fallingSpeed applies only while gameTimer is above speedUpTimer. Otherwise
            // earlyspeedFalling is used.
            if (!(this.gameManager.gameTimer <= this.gameManager.gameStatus.speedUpTimer)) {
                ((ProjectorFalling) fallingRef.GetComponent(typeof(ProjectorFalling))).speedFalling = this.fallingSpeed;
            } else {
                ((ProjectorFalling) fallingRef.GetComponent(typeof(ProjectorFalling))).speedFalling = this.earlyspeedFalling;
            }
            UnityEngine.Object.Instantiate(fallingRef, spawnProjector[randomLocationSpawn].transform.position, Quaternion.Euler(180, 0, 0));
        }
    }
}
