// Stand-in for CharacterMotor from Unity's Standard Assets (Character Controllers): each frame it moves
// its transform along inputMoveDirection at a walking speed on the ground, and while inputJump is set
// it jumps and falls back to the ground height.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public Vector3 inputMoveDirection = Vector3.zero;
    public bool inputJump = false;
    private const float walkSpeed = 6;
    private const float jumpSpeed = 8;
    private float groundHeight;
    private float verticalSpeed;
    private bool grounded = true;

    public virtual void Start()
    {
        groundHeight = transform.position.y;
    }

    public virtual void Update()
    {
        Vector3 move = inputMoveDirection * (walkSpeed * Time.deltaTime);
        Vector3 position = transform.position + new Vector3(move.x, 0, move.z);
        if (grounded && inputJump)
        {
            verticalSpeed = jumpSpeed;
            grounded = false;
        }
        if (!grounded)
        {
            verticalSpeed += Physics.gravity.y * Time.deltaTime;
            position.y += verticalSpeed * Time.deltaTime;
            if (position.y <= groundHeight)
            {
                position.y = groundHeight;
                verticalSpeed = 0;
                grounded = true;
            }
        }
        transform.position = position;
    }
}
