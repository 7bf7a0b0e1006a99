/*
 * Holds the rigidbody's spin near rotationSpeed, pushing forward torque below that speed and
 * reverse torque above it.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Windmill : MonoBehaviour {

    public float rotationSpeed;
    Rigidbody rigid;
    float nextCarPush;

    void Awake () {
        rigid = GetComponent<Rigidbody>();
    }

    void FixedUpdate () {
        if (rigid.angularVelocity.magnitude < rotationSpeed) {
            rigid.AddTorque (Vector3.forward * rotationSpeed, ForceMode.Acceleration);
        } else {
            rigid.AddTorque (-Vector3.forward * rotationSpeed, ForceMode.Acceleration);
        }
    }
}
