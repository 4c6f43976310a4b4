/*
 * Drives a networked player body: the owning client moves it with physics from input, and every
 * other client eases its copy toward the pose received over Photon. Serialization carries the pose
 * plus name and score, and FixedUpdate chooses movement or smoothing by ownership. The camera
 * object stays active only on the owner's copy.
 */
using UnityEngine;

public class Player : Photon.MonoBehaviour, IPunObservable
{
    public CharacterStats chStats;
    public GameObject camera;
    private Vector3 realPos;
    private Quaternion realRot;
    public float maxVelocityChange = 10f;
    public float speed = 10.0f;         
    public float speedRot = 10.0f;

    void Start()
    {
        if(!photonView.isMine)
            camera.SetActive(false);

        chStats = new CharacterStats();
        chStats.name = PhotonNetwork.player.name;
        chStats.score = 0;
    }

    /// <summary>
    /// Writes and reads must keep the same order and types: position, rotation, name, then score.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(chStats.name);
            stream.SendNext(chStats.score);
        }
        else
        {
            // Makes sure a stats object exists before the received name and score are stored in
            // it.
            if (chStats == null) chStats = new CharacterStats();
            realPos = (Vector3)stream.ReceiveNext();
            realRot = (Quaternion)stream.ReceiveNext();
            chStats.name = (string)stream.ReceiveNext();
            chStats.score = (int)stream.ReceiveNext();
        }
    }
	void FixedUpdate ()
    {
	    if(photonView.isMine)
            InputMovement();
	    else
            Sync();
	}

    void Sync()
    {
        // Closes 10% of the remaining gap on each physics step, e.g. 1 m behind becomes 0.9 m
        // behind.
        transform.position = Vector3.Lerp(transform.position, realPos, 0.1f);
        transform.rotation = Quaternion.Lerp(transform.rotation, realRot, 0.1f);
    }

    void InputMovement()
    {
        Vector3 targetVelocity = new Vector3(0, 0, Input.GetAxis("Vertical"));
        targetVelocity = transform.TransformDirection(targetVelocity);
        targetVelocity *= speed;
        
        Vector3 velocity = GetComponent<Rigidbody>().velocity;
        // VelocityChange adds this vector straight to the velocity; x and z are clamped to
        // ±maxVelocityChange and y is zeroed, so input never changes vertical motion.
        Vector3 velocityChange = (targetVelocity - velocity);
        velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange);
        velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange);
        velocityChange.y = 0;
        GetComponent<Rigidbody>().AddForce(velocityChange, ForceMode.VelocityChange);
      
        // Down times -1 is up, so this turns about the local up axis by speedRot times the axis
        // value, e.g. 10 degrees per step at full input.
        transform.Rotate(Vector3.down * speedRot * Input.GetAxis("Horizontal") * (-1) , Space.Self);
	}
    void OnGUI()
    {
        if(photonView.isMine)
        {
            GUI.Label(new Rect(20, 20, 200, 50), "Пяней: " + chStats.score);
        }
    }
}
