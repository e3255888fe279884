/*
 * Two test behaviours sit side by side. The first fades its own material to fully transparent over
 * two seconds with iTween and logs collision and trigger entries. The second drives a
 * CharacterController in FixedUpdate from axis input, a jump button and gravity. It destroys every
 * trigger collider it enters and any collider tagged "RoadGold" that it runs into.
 */
using UnityEngine;

public class TestCharactorController : MonoBehaviour {
	
		Color fadeColor;
		
		public float Speed=5.0f;
		Vector3 dir=new Vector3(0,-1,0);
		// Use this for initialization
		void Start () {
				// Color is a struct, so the copy keeps the RGB values and only alpha is zeroed,
				// making the tween target the same colour fully faded.
				Color temp=this.renderer.material.color;
				fadeColor=temp;
				fadeColor.a=0;
				iTween.ColorTo(this.gameObject,fadeColor,2);

		}

		void  FixedUpdate (){
		}
		void  OnCollisionEnter (){
				Debug.Log("collision enter");
		}
		void  OnTriggerEnter (){
				Debug.Log("trigger enter");
		}
		void  OnControllerColliderHit (){
			
		}
}

public class TestCharactorController1 : MonoBehaviour {

    private CharacterController controller;

    public float speed = 6.0f;
    public float jumpSpeed = 8.0f;
    public float gravity = 20.0f;
    private Vector3 moveDirection = Vector3.zero;

    void Awake()
    {
        controller = this.GetComponent<CharacterController>() as CharacterController;
    }

		void  FixedUpdate (){
			// Input replaces the whole velocity only while grounded, so in the air the last
			// horizontal direction is kept and only y keeps changing.
			if (controller.isGrounded) {
            moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            moveDirection = transform.TransformDirection(moveDirection);
            moveDirection *= speed;
            if (Input.GetButton("Jump"))
                moveDirection.y  = jumpSpeed;
        }
        // Apply gravity
        moveDirection.y -= gravity * Time.deltaTime;

        // Move the controller
        controller.Move(moveDirection * Time.deltaTime);            
		}

    void  OnCollisionEnter (){
			Debug.Log("collision enter");
		}
		void  OnTriggerEnter (Collider other){
			Debug.Log("trigger enter");
      // The other object is destroyed before its tag is read, so "RoadStart" objects are removed
      // as well as logged.
      Destroy(other.gameObject);
      if (other.tag == "RoadStart")
      {
          Debug.Log("trigger RoadStart");

      }
		}

    void OnControllerColliderHit(ControllerColliderHit hit)
  {
      if (hit.collider.tag == "RoadGold")
      {
          Debug.Log("hit RoadGold");
          Destroy(hit.collider.gameObject);
      }
      
  }
		
}
