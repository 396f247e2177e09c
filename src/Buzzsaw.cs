using UnityEngine;

/// <summary>
/// Swings between startAngle and endAngle, one leg per StartRotating call. It reverses direction
/// after each leg and then asks GameManager to reset the buttons.
/// </summary>
public class Buzzsaw : MonoBehaviour
{
    [SerializeField] private float startAngle = 90f;
    [SerializeField] private float endAngle = -90f;
    [SerializeField] private float rotateSpeed = 40f;
    [SerializeField] private int direction = 1; // 1: clockwise, -1: counter-clockwise 
    private bool isRotating;
    private float targetAngle;

    void Start()
    {
        targetAngle = endAngle;
    }

    void Update()
    {
        // Example: z reads 90, target -90, direction 1. Repeat(-180, 360) is 180, so currentAngle
        // is -270. That is the same pose as 90, sits below the target, and climbs to -90.
        if (isRotating) {
            // change in angle 
            float deltaAngle = rotateSpeed * direction * Time.deltaTime;

            // eulerAngles reports 0..360: take the angle that lies short of the target in this direction
            float currentAngle = targetAngle - direction * Mathf.Repeat(direction * (targetAngle - transform.localRotation.eulerAngles.z), 360f);
            // clockwise
            if (direction == 1) {
                // The step may pass the target; the rotation is then snapped exactly onto
                // targetAngle so the next leg starts from it.
                if (currentAngle + deltaAngle >= targetAngle) {
                    // Hit the target angle
                    isRotating = false;
                    // change targetAngle and direction
                    transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, targetAngle));
                    // switch target angle back and forth
                    if (targetAngle == startAngle) {
                        // Exact float comparison holds because targetAngle is only ever assigned
                        // startAngle or endAngle.
                        targetAngle = endAngle;
                    } else {
                        targetAngle = startAngle;   
                    }
                    // switch direction back and forth
                    direction = -1;

                    // update button state
                    GameManager.Instance.ResetButtonStates();

                } else {
                    // rotate Clock-wise
                    transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, currentAngle + deltaAngle));
                }
            } else if (direction == -1) {
                // Only 1 and -1 are handled; with any other direction value the saw stays in
                // isRotating without moving.
                if (currentAngle + deltaAngle <= targetAngle) {
                    // Hit the target angle
                    isRotating = false;
                    // change targetAngle and direction
                    transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, targetAngle));
                    // switch target angle back and forth
                    if (targetAngle == startAngle) {
                        targetAngle = endAngle;
                    } else {
                        targetAngle = startAngle;   
                    }
                    // switch direction back and forth
                    direction = 1;

                     // update button state
                    GameManager.Instance.ResetButtonStates();

                } else {
                    // rotate Counter Clock-wise
                    transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, currentAngle + deltaAngle));
                }
            }
        }
    }

    /// <summary>
    /// Repeat calls during a leg are ignored; a leg ends only in Update on reaching the target.
    /// </summary>
    public void StartRotating() {
        if (isRotating) {
            return;
        }
        isRotating = true;
    }

    public bool GetIsRotating() {
        return isRotating;
    }
}
