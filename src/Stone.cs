/*
 * Holds one stone's components and its board state. It leaves its side's live list once it passes
 * the board edge, applies shot forces, swaps its material for highlighting and toggles its
 * direction sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stone : MonoBehaviour {
    public bool isActive = true;

    public BtnStone btnStone;
    public Material materialDefault;
    public MeshRenderer thisM;
    public Transform thisT;
    public Rigidbody thisR;
    public GameObject thisG;

    public float maxPosValue;

    public StoneSign sign;

    /// <summary>
    /// Shared by every stone and found once, on the first Start, from the object named Canvas.
    /// </summary>
    public static GameManager gameManager;

    /// <summary>
    /// Any disable of this object, including the one in Update, marks the stone as out of play.
    /// </summary>
    private void OnDisable() {
        isActive = false;
    }

    private void Start() {
        if (gameManager == null) {
            gameManager = GameObject.Find("Canvas").GetComponent<GameManager>();
        }
    }

    /// <summary>
    /// Past maxPosValue on x or z the stone has left the board: it moves to its side's death list,
    /// and it and its handle are disabled.
    /// </summary>
    private void Update() {
        if (Mathf.Abs(thisT.position.x) > maxPosValue || Mathf.Abs(thisT.position.z) > maxPosValue) {
            if (CompareTag("OurStone")) {
                gameManager.myStones.Remove(this);
                gameManager.deathMyStones.Add(this);
            }
            else {
                gameManager.comStones.Remove(this);
                gameManager.deathComStones.Add(this);
            }
            btnStone.gameObject.SetActive(false);
            thisG.SetActive(false);
        }
    }

    private void OnCollisionEnter(Collision col) {
        if (col.collider.CompareTag("OurStone") || col.collider.CompareTag("ComStone")) {
            Singleton.Instance.audioManager.ColliderStone();
        }
    }

    public void Shoot(Vector3 dir) {
        Singleton.Instance.audioManager.ShootStone();
        thisR.AddForce(dir);
    }
    /// <summary>
    /// Example: with the target due +z, a power of 800 and a failed check that gives 10 degrees,
    /// the force has length 800 and points 10 degrees off the line to the target.
    /// </summary>
    public void Shoot(Vector3 targetPos, float power) {
        float missAngle = 0.0f;
        // When shotAccuracyRate fails, the aim turns about the y axis by a whole 0 to 24 degrees, to
        // either side at random.
        if(!Singleton.Instance.InvokeSkill((int)Singleton.SkillName.shotAccuracyRate)) {
            missAngle = Random.Range(0, 25);
            if(Random.Range(0, 2) == 0) {
                missAngle = -missAngle;
            }
        }
    
        Vector3 dir = (targetPos - thisT.position).normalized;
        dir = Quaternion.Euler(0, missAngle, 0) * dir * power;
        
        Singleton.Instance.audioManager.ShootStone();
        thisR.AddForce(dir);
    }
    /// <summary>
    /// Uses a fixed strength of 800 turned by the given angle; LookAt only faces the stone toward
    /// the target and does not change the force.
    /// </summary>
    public void ShootAngle(Vector3 targetPos, float angle) {   
        Vector3 dir = (targetPos - thisT.position).normalized;
        dir = Quaternion.Euler(0, angle, 0) * dir * 800.0f;
        thisT.LookAt(targetPos);

        Singleton.Instance.audioManager.ShootStone();
        thisR.AddForce(dir);
    }

    public void SelectedAsTarget() {
        thisM.material = gameManager.materialTarget;
    }
    public void SelectedAsAttacker() {
        thisM.material = gameManager.materialAttacker;
    }
    /// <summary>
    /// Restores the round color stored by SetStonesColor, undoing either highlight.
    /// </summary>
    public void UnSelected() {
        thisM.material = materialDefault;
    }

    public void SwitchSign(bool isOn) {
        sign.thisG.SetActive(isOn);
    }
}
