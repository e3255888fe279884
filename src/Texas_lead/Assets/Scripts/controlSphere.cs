/*
 * This is runner-style movement on a CharacterController: a constant forward speed, lane changes
 * with E and Q across three lanes XUnit apart, and jumping with gravity. Update calls PreRange,
 * Range and PostRange in that order. Range builds moveDirection from the three axis setters and
 * moves the controller, and PostRange stops lateral motion once the target lane is reached.
 * currentXPos is the lane last reached and targetXPos the lane being moved to.
 */
using UnityEngine;

public class controlSphere : MonoBehaviour {

    private CharacterController m_CharController;

    private RoadXPos currentXPos;
    private RoadXPos targetXPos;

    enum RoadInput { LeftInput, RightInput, UpInput, DownInput }
    /// <summary>
    /// The enum values times XUnit give each lane's x position: -12, 0 and 12.
    /// </summary>
    enum RoadXPos{Left = -1, Center = 0, Right = 1}

    private float zSpeed = 1.0f;
    public float jumpSpeed = 8.0f;
    private float xSpeed = 40.0f;
    private float XUnit = 12.0f;
    public float gravity = 20.0f;
    private Vector3 moveDirection = Vector3.zero;


	// Use this for initialization
    void Start()
    {
        m_CharController = GetComponent<CharacterController>() as CharacterController;
        currentXPos = RoadXPos.Center;
        Debug.Log("moveDirection initial");
        Debug.Log(Vector3.forward);
    }

    public void Update()
    {
       /*********************************
        代码流程：
        绘制人物前的预处理
        角色绘制
        绘制人物后的处理
        *********************************/
        PreRange(); //绘制前
        Range(); //角色绘制
        PostRange(); //绘制后
    }

    public virtual void PreRange()
    {

    }

    public virtual void PostRange()
    {
        // Arrival is detected when the sign of the remaining distance stops matching the lateral
        // velocity. Moving right from x 0 toward 12, the signs agree while x is below 12. Once x
        // passes 12 they differ, so motion stops and the lane is committed.
        if (IsArriveRoadCenter(targetXPos))
        {
            moveDirection.x = 0f;
            currentXPos = targetXPos;
        }
    }

    void SetVX()
    {
        // Input index 0 (E) moves toward positive x and index 1 (Q) toward negative x. Both
        // targets are relative to the lane last reached, and if both keys are pressed in one frame
        // the second check wins.
        if (GetInput(0) && currentXPos != RoadXPos.Right)
        {
            moveDirection.x = xSpeed;
            targetXPos = currentXPos + 1;
        }
        if (GetInput(1) && currentXPos != RoadXPos.Left)
        {
            moveDirection.x = - xSpeed;
            targetXPos = currentXPos - 1;
        }
    }

    bool IsArriveRoadCenter(RoadXPos targetPos)
    {
        float currPosX = transform.position.x;
        if (Mathf.Sign((int)targetPos * XUnit - currPosX) != Mathf.Sign(moveDirection.x))
        {
            return true;
        }
        return false;
    }

    void SetVY()
    {
        // While grounded, vertical speed is reset to 0 each frame. Index 2 (UpInput) maps to the
        // held Jump button, so holding it re-jumps on every landing.
        if (m_CharController.isGrounded)
        {
            moveDirection.y = 0f;
            if (GetInput((int)RoadInput.UpInput))
            {
                moveDirection.y = jumpSpeed;
            }
        }
        else
        {
            // In the air, vertical speed falls by gravity × deltaTime per frame; with gravity 20
            // at 60 fps that is about 0.33 per frame.
            moveDirection.y -= gravity * Time.deltaTime;
        }
    }

    void SetVZ()
    {
        // Forward speed is fixed at 1 unit per second on world z.
        moveDirection.z = zSpeed;
    }

	void Range(){
        SetVX();
        SetVY();
        SetVZ();
        Debug.Log(moveDirection * Time.deltaTime);
        // moveDirection is a per-second velocity, so it is scaled by the frame time before Move.
        m_CharController.Move(moveDirection * Time.deltaTime);
	}	

    /// <summary>
    /// Indexes follow the RoadInput order; 3 (DownInput) and any other value return false.
    /// </summary>
    public bool GetInput(int input)
    {
        switch (input)
        {
            case 0: return Input.GetKeyDown(KeyCode.E);
            case 1: return Input.GetKeyDown(KeyCode.Q); 
            case 2: return Input.GetButton("Jump");
            default: return false;
        }
    }
	
}
