/*
 * Drives one falling item in the sorting game. It registers itself with the GameManager on Awake,
 * picks a texture for its category in Start, and moves down each physics step while the game is
 * not paused. MoveToTrueLine slides it sideways onto a lane and then lets it fall faster. On
 * entering a StandPoint trigger, it compares that floor's index with its own category and updates
 * score, combo count, sounds, combo UI and character animations. It then removes an entry from the
 * shared projector list and destroys itself, which a time-up also triggers.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ProjectorFalling : MonoBehaviour
{
    /// <summary>
    /// Values 1 to 4 select projectorBusiness, projectorEducation, projectorHome and
    /// projectorLarge, and 5 selects projectorBonus. Any other value leaves the texture unchanged.
    /// </summary>
    public int projectorIndex;
    public bool fallingDown;
    public float speedFalling;
    private bool fastMove;
    /// <summary>
    /// This is set before each list removal and Destroy, so the time-up branch in Update runs at
    /// most once per object.
    /// </summary>
    private bool isDestroy;
    public Texture2D[] projectorBusiness;
    public Texture2D[] projectorEducation;
    public Texture2D[] projectorHome;
    public Texture2D[] projectorLarge;
    public Texture2D projectorBonus;
    private GameManager gameManager;
    private InterfaceController interfaceController;
    public AudioClip chooseTrueSound;
    public AudioClip chooseFalseSound;
    public AudioClip comboSound;
    private AudioSource selectSource;


    public ProjectorFalling ()
    {
        this.projectorIndex = 1;
    }

    public virtual void Awake ()
    {
        this.gameManager = (GameManager) GameObject.Find("GameManager").GetComponent(typeof(GameManager));
        // The entry added here pairs with the RemoveAt(0) calls made when an item is destroyed.
        this.gameManager.projectorList.Add(new ProjectorList(gameObject, ((ProjectorFalling) gameObject.GetComponent(typeof(ProjectorFalling))).projectorIndex));
    }

    public virtual void Start ()
    {
        this.selectSource = (AudioSource) GameObject.Find("SoundSource").GetComponent(typeof(AudioSource));
        this.interfaceController = (InterfaceController) GameObject.Find("Game Controller").GetComponent(typeof(InterfaceController));
        this.fallingDown = true;
        if (this.projectorIndex == 1) {
            // Random.Range(0, 100) gives 0 to 99, and the modulo maps it into the array. With 3
            // textures, a roll of 47 picks index 2.
            this.gameObject.renderer.material.mainTexture = this.projectorBusiness[UnityEngine.Random.Range(0, 100) % this.projectorBusiness.Length];
        } else if (this.projectorIndex == 2) {
            this.gameObject.renderer.material.mainTexture = this.projectorEducation[UnityEngine.Random.Range(0, 100) % this.projectorEducation.Length];
        } else if (this.projectorIndex == 3) {
            this.gameObject.renderer.material.mainTexture = this.projectorHome[UnityEngine.Random.Range(0, 100) % this.projectorHome.Length];
        } else if (this.projectorIndex == 4) {
            this.gameObject.renderer.material.mainTexture = this.projectorLarge[UnityEngine.Random.Range(0, 100) % this.projectorLarge.Length];
        } else if (this.projectorIndex == 5) {
            Debug.Log("Bonus");
            this.gameObject.renderer.material.mainTexture = this.projectorBonus;
        }

    }

    public virtual void Update ()
    {
        if (this.gameManager.gameStatus.TimeUp && !this.isDestroy) {
            this.isDestroy = true;
            this.gameManager.projectorList.RemoveAt(0);
            UnityEngine.Object.Destroy(gameObject);
        }
        // Once the item is at or below y = 0.09 and has not been steered, GetMeAnim is called
        // every frame on each character whose floor index equals this category.
        if (!(this.transform.position.y > 0.09f) && !this.fastMove){
            for (int index = 0; index < this.gameManager.characterObject.Length; index++) {
                if (((StandingFloor) this.gameManager.characterObject[index].transform.parent.GetComponent(typeof(StandingFloor))).CheckStandingFloorIndex() == CheckProjectorIndex()) {
                    ((CharacterAnimation) this.gameManager.characterObject[index].GetComponent(typeof(CharacterAnimation))).GetMeAnim();
                }
            }
        }
    }

    public virtual void FixedUpdate ()
    {
        if (this.fallingDown && !PanelController.pauseGame) {
            Vector3 position = this.gameObject.transform.position;
            // speedFalling is divided by 100, so the spawn default of 40 moves 0.4 units per
            // second, or 0.008 per step at a fixedDeltaTime of 0.02.
            position.y -= UnityEngine.Time.fixedDeltaTime * (this.speedFalling / 100f);
            this.gameObject.transform.position = position;
        }
    }

    public virtual int CheckProjectorIndex ()
    {
        return this.projectorIndex;
    }

    public virtual IEnumerator MoveToTrueLine ( int lineIndex )
    {
        // fastMove makes only the first call act. It also stops the animation check in Update.
        if (!this.fastMove) {
            this.fastMove = true;
            // lineIndex is 1-based, so lane 1 reads standPoint[0].
            float linePosition = this.gameManager.standPoint[lineIndex - 1].transform.position.x;
            this.fallingDown = false;
            bool moveSide = true;
            float startTime = UnityEngine.Time.time;
            // Speed rises tenfold for the rest of the fall, so 40 becomes 400, which is 4 units
            // per second.
            this.speedFalling *= 10f;
            while (moveSide) {
                if (!PanelController.pauseGame) {
                    Vector3 position = this.gameObject.transform.position;
                    // The Lerp fraction is elapsed time times 5, so it reaches 1 after 0.2
                    // seconds. The x position then equals linePosition exactly, which ends the
                    // loop and resumes falling.
                    position.x = Mathf.Lerp(position.x, linePosition, (UnityEngine.Time.time - startTime) * 5f);
                    this.gameObject.transform.position = position;
                    if (this.gameObject.transform.position.x == linePosition) {
                        moveSide = false;
                        this.fallingDown = true;
                    }
                }
                // The loop yields every frame. While the game is paused it only waits.
                yield return null;
            }
        }
    }

    public virtual void OnTriggerEnter ( Collider hit )
    {
        if (hit.collider.tag == "StandPoint") {
            // Floor indices are 1-based, so floor 1 maps to characterObject[0].
            int characterIndex = ((StandingFloor) hit.collider.GetComponent(typeof(StandingFloor))).CheckStandingFloorIndex() - 1;
            if (((StandingFloor) hit.collider.GetComponent(typeof(StandingFloor))).CheckStandingFloorIndex() == CheckProjectorIndex()) {
                // A match adds the current per-item score, restarts the combo timer from comboTime
                // and increments the combo count.
                this.gameManager.gameStatus.playerScore += this.gameManager.totalPlayerScoreNow;
                this.gameManager.comboTimer = this.gameManager.gameStatus.comboTime;
                this.gameManager.comboCount++;
                // The second and later consecutive matches play comboSound, and the first plays
                // chooseTrueSound. The combo UI moves out at counts 2, 5 and 9.
                if (this.gameManager.comboCount >= 2) {
                    SoundController.PlaySound(this.comboSound, this.selectSource);
                } else {
                    SoundController.PlaySound(this.chooseTrueSound, this.selectSource);
                }
                if (this.gameManager.comboCount == 2) {
                    this.interfaceController.MoveOutComboUI();
                } else if (this.gameManager.comboCount == 5) {
                    this.interfaceController.MoveOutComboUI();
                } else if (this.gameManager.comboCount == 9) {
                    this.interfaceController.MoveOutComboUI();
                }
                this.isDestroy = true;
                this.gameManager.projectorList.RemoveAt(0);
                UnityEngine.Object.Destroy(gameObject);
                // Destroy takes effect at the end of the frame, so the animation calls after it
                // still run.
                if ((CharacterAnimation) this.gameManager.characterObject[characterIndex].GetComponent(typeof(CharacterAnimation)) != null) {
                    ((CharacterAnimation) this.gameManager.characterObject[characterIndex].GetComponent(typeof(CharacterAnimation))).GetTrueAnim();
                }
            } else {
                SoundController.PlaySound(this.chooseFalseSound, this.selectSource);
                // A miss costs 2 points and resets the combo. The character on the hit floor gets
                // GetFalseAnim, and each character on the floor matching this category gets
                // NotGetAnim.
                this.gameManager.gameStatus.playerScore -= 2;
                this.isDestroy = true;
                this.gameManager.projectorList.RemoveAt(0);
                UnityEngine.Object.Destroy(gameObject);
                this.gameManager.comboCount = 0;
                if ((CharacterAnimation) this.gameManager.characterObject[characterIndex].GetComponent(typeof(CharacterAnimation)) != null) {
                    ((CharacterAnimation) this.gameManager.characterObject[characterIndex].GetComponent(typeof(CharacterAnimation))).GetFalseAnim();
                }
                for (int index = 0; index < this.gameManager.characterObject.Length; index++) {
                    if (((StandingFloor) this.gameManager.characterObject[index].transform.parent.GetComponent(typeof(StandingFloor))).CheckStandingFloorIndex() == CheckProjectorIndex() && (CharacterAnimation) this.gameManager.characterObject[index].GetComponent(typeof(CharacterAnimation)) != null) {
                        ((CharacterAnimation) this.gameManager.characterObject[index].GetComponent(typeof(CharacterAnimation))).NotGetAnim();
                    }
                }
            }
        }
    }
}
