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
        // Codes 0, 1 and 4 move right and 2, 3 move left; any other value leaves the ball still.
        switch(direction)
        {
            case 1:
                transform.Translate(Vector3.right * maxSpeed * Time.deltaTime);
                break;
            case 0:
                transform.Translate(Vector3.right * maxSpeed * Time.deltaTime);
                break;
            case 3:
                transform.Translate(Vector3.left * maxSpeed * Time.deltaTime);
                break;
            case 2:
                transform.Translate(Vector3.left * maxSpeed * Time.deltaTime);
                break;
            case 4:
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
