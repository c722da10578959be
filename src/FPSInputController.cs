using System;
using UnityEngine;
[Serializable]
public class CharacterMotorSliding
{
    public bool enabled = true;
    public float slidingSpeed = 15;
    public float sidewaysControl = 1;
    public float speedControl = 0.4f;
}
[Serializable]
[RequireComponent(typeof(CharacterMotor))]
[AddComponentMenu("Character/FPS Input Controller")]
public class FPSInputController : MonoBehaviour
{
    private CharacterMotor motor;
    public FPSInputController()
    {
    }
    public virtual void Awake()
    {
        motor = (CharacterMotor)GetComponent(typeof(CharacterMotor));
    }
    public virtual void Update()
    {
        // Get the input vector from kayboard or analog stick
        var directionVector = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        // This skips zero input, which would divide by a zero length below.
        if (directionVector != Vector3.zero)
        {
            // Get the length of the directon vector and then normalize it
            // Dividing by the length is cheaper than normalizing when we already have the length anyway
            float directionLength = directionVector.magnitude;
            directionVector = directionVector / directionLength;
            // Make sure the length is no bigger than 1
            directionLength = Mathf.Min(1, directionLength);
            // Make the input vector more sensitive towards the extremes and less sensitive in the middle
            // This makes it easier to control slow speeds when using analog sticks
            directionLength = directionLength * directionLength;
            // Multiply the normalized direction vector by the modified length
            directionVector = directionVector * directionLength;
        }
        // Apply the direction to the CharacterMotor
        motor.inputMoveDirection = transform.rotation * directionVector;
        // GetButton is true every frame the button is held, not only on the press.
        motor.inputJump = Input.GetButton("Jump");
    }
}
