/*
 * Destroys the whole hierarchy of anything entering this trigger by climbing from the collider's
 * transform to its root and destroying that root object.
 */
using System;
using UnityEngine;

[Serializable]
public class Destroyer : MonoBehaviour
{
    public Destroyer()
    {
    }

    public void Update()
    {
    }

    public void OnTriggerEnter(Collider other)
    {
        Transform obj = other.transform;
        while (obj.parent != null)
        {
            obj = obj.parent;
        }
        print("Destroying " + obj.gameObject.name);
        Destroy(obj.gameObject);
    }
}
