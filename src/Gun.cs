/*
 * Fires projectiles in the hero's facing direction while the shoot key is held or the on-screen
 * button is pressed, spending one ammo per shot with at least interval seconds between shots, and
 * reports ammo changes to UIAccess.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    private bool readyToShoot = true;
    private float lastShoot;

    public KeyCode shootKey = KeyCode.Space;
    public int maxAmmo;
    public int currentAmmo;
    public float interval;
    public GameObject bullet;
    public static Gun instance;
    void Start()
    {
        instance = this;
        UIAccess.instance.AmmoRefresh();
    }
    void Update()
    {
        // GunMobile.instance is read every frame, so a GunMobile must have run Start first.
        if (Input.GetKey(shootKey) || GunMobile.instance.shoot)
        {
            if (currentAmmo > 0)
            {
                if (readyToShoot)
                {
                    GameObject ball = Instantiate(bullet);
                    ball.transform.position = transform.position + Vector3.forward;
                    PlayerController heroScript = GetComponent<PlayerController>();

                    ball.GetComponent<FireBall>().direction = (int)heroScript.dir;
                    // Right, zero and left share 0 degrees, up and down share 90; FireBall
                    // receives the direction as an int.
                    if (heroScript.dir == PlayerController.Direction.right || (heroScript.dir == PlayerController.Direction.zero))
                        ball.transform.localRotation = Quaternion.Euler(Vector3.forward * 0);
                    else if (heroScript.dir == PlayerController.Direction.down)
                        ball.transform.localRotation = Quaternion.Euler(Vector3.forward * 90);
                    else if (heroScript.dir == PlayerController.Direction.left)
                        ball.transform.localRotation = Quaternion.Euler(Vector3.forward * 0);
                    else if (heroScript.dir == PlayerController.Direction.up)
                        ball.transform.localRotation = Quaternion.Euler(Vector3.forward * 90);

                    currentAmmo--;
                    UIAccess.instance.AmmoRefresh();
                    lastShoot = Time.time;
                }
            }
        }
        // Recomputed after any shot, so the firing frame already sets readyToShoot false; it
        // starts true, so the first shot needs no wait.
        if (Time.time - lastShoot > interval)
            readyToShoot = true;
        else
            readyToShoot = false;
    }

    public void AddAmmo(int amount)
    {
        // With currentAmmo as the lower bound a negative amount never removes ammo; with 8 of 10
        // and amount 5 the result is 10.
        currentAmmo = Mathf.Clamp(currentAmmo + amount, currentAmmo, maxAmmo);
        UIAccess.instance.AmmoRefresh();
    }
}
