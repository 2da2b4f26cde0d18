/*
 * When this piece scrolls behind the camera, the next piece is spawned 20.38 units ahead, once.
 */
using UnityEngine;

public class CreateGroundControl : MonoBehaviour {

    bool isCreate;

    public GameObject obj;

    void Update()
    {
        if (transform.position.x < Camera.main.transform.position.x && !isCreate)
        {
            isCreate = true;
            Instantiate(obj, transform.position + new Vector3(20.38f, 0, 0), Quaternion.identity);
            // Removes only this component, so the piece itself stays.
            Destroy(this);
        }
    }

}
