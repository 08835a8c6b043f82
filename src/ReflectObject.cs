/*
 * Bounces stones off this object as if it were an upright cylinder: the normal runs from its
 * center to the contact point, kept level at contact height, and the reflected velocity is scaled
 * by 1.5.
 */
using UnityEngine;

public class ReflectObject : MonoBehaviour
{
    private void Start() {
        
    }

    private void OnCollisionEnter(Collision col) {
        if(col.collider.CompareTag("ComStone") || col.collider.CompareTag("OurStone")) {
            Stone stone = col.gameObject.GetComponent<Stone>();
            Vector3 normal = transform.position;
            normal.y = col.contacts[0].point.y;
            normal = (col.contacts[0].point - normal).normalized;
            Debug.Log(Vector3.Angle(stone.thisR.velocity, normal) + "   " + Vector3.Angle(stone.thisR.velocity, col.contacts[0].point));
            stone.thisR.velocity = Vector3.Reflect(stone.thisR.velocity, normal) * 1.5f;
        }
    }
}
