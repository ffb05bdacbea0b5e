using UnityEngine;


/// <summary>
/// Projectile that moves horizontally and damages the first enemy it touches.
/// </summary>
public class FireBall : MonoBehaviour
{
    public float maxSpeed;
    public int power;

    public int direction;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Right, up and zero move the ball along its own right, left and down along its left (Gun
        // turns up and down balls by 90 degrees); any other value leaves the ball still.
        switch(direction)
        {
            case (int)PlayerController.Direction.up:
                transform.Translate(Vector3.right * maxSpeed * Time.deltaTime);
                break;
            case (int)PlayerController.Direction.right:
                transform.Translate(Vector3.right * maxSpeed * Time.deltaTime);
                break;
            case (int)PlayerController.Direction.down:
                transform.Translate(Vector3.left * maxSpeed * Time.deltaTime);
                break;
            case (int)PlayerController.Direction.left:
                transform.Translate(Vector3.left * maxSpeed * Time.deltaTime);
                break;
            case (int)PlayerController.Direction.zero:
                transform.Translate(Vector3.right * maxSpeed * Time.deltaTime);
                break;
        }
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.name.Contains("Wall"))
        {
            Destroy(this.gameObject);
        }
        // Checked separately from walls, so hitting both in one call still runs this.
        if (other.tag.Contains("Enemy"))
        {
            bool killed = other.GetComponent<enemyHandler>().DecreaseHP(power);
            // Points are given only for enemies not marked as surprise-spawned.
            if (killed && !(other.gameObject.GetComponent<enemyHandler>().surpriseSpawned))
            {
                UIAccess.instance.AddPoints(other.GetComponent<enemyHandler>().goldReward);
            }
            if (killed)
            {
                Destroy(other.gameObject);
                TextInfoHandler.instance.AddInfo("Enemy killed", Color.green, PlayerController.instance.transform.position, 1);
            }
            // The ball is consumed on any enemy hit, killed or not.
            Destroy(this.gameObject);
        }
    }
}
