/*
 * Destroys its GameObject LifeTime seconds after Start, 2.5 by default.
 */
using UnityEngine;

public class DestroyWithTime : MonoBehaviour
{
    public float LifeTime = 2.5f;

    void Start()
    {
        Destroy(this.gameObject, LifeTime);
    }


}
