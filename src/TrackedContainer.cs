/*
 * Marks the container as picked up once it gains a parent; nothing here clears it.
 */
using System;
using UnityEngine;

[Serializable]
public class TrackedContainer : MonoBehaviour
{
    public bool pickedUpByCrane;

    public void Update() {
        if (transform.parent != null) {
            pickedUpByCrane = true;
        }
    }

    public void Awake() {
        bool x = false;
    }
}
