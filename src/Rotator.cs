/*
 * Spins its object continuously around z at rotateSpeed degrees per second; 360 gives one full
 * turn per second at any frame rate.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField] private float rotateSpeed = 360f;
    // Update is called once per frame
    void Update()
    {
        float frameRotation = rotateSpeed * Time.deltaTime;
        float currentAngle = transform.localRotation.eulerAngles.z;

        // eulerAngles.z reports 0 to 360 and Euler accepts larger values, so adding each frame
        // never needs wrapping.
        transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, currentAngle + frameRotation));
    }
}
