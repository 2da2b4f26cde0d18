/*
 * Moves the bullet along its right axis at speed units per second and casts a ray range long ahead
 * each frame. On a hit it calls PlayerControl.Instance.hit with dame and destroys itself, and it
 * also destroys itself once it is more than 10 units in x from the main camera.
 */
using UnityEngine;

/// <summary>
/// Boss2's bullet: flies the way it faces and hurts the player on a hit.
/// </summary>
public class bulletBoss2Control : MonoBehaviour
{
    public float speed;
    public float dame;
    public float range;

    public void Init(Transform PosFire)
    {
        transform.position = PosFire.position;
        transform.rotation = PosFire.rotation;
    }

    void Update()
    {
        transform.position += transform.right * speed * Time.deltaTime;
        RaycastHit2D hited = Physics2D.Raycast(transform.position, transform.right, range, 256);
        if (hited.collider != null)
        {
            PlayerControl.Instance.hit(dame, new Vector2(3, 7), 1, transform.position);
            Destroy(gameObject);
        }
        else if (Mathf.Abs(transform.position.x - Camera.main.transform.position.x) > 10)
        {
            Destroy(gameObject);
        }
    }
}
