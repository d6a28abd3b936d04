/*
 * Controls the walking character: each tap below world y 8.5 pushes the body right and swaps which
 * foot swings, driving two hinge-joint motors in opposite directions. The swinging foot's collider
 * shrinks to 20% so it clears the ground. Random timers play eye, mouth and sound effects.
 * Touching a trigger tagged "Finish" ends control once, loosens the springs, stops the motors and
 * reports the fall to CamControl on the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterControl : MonoBehaviour {
	
	/// <summary>
	/// Starts true, so taps and the Finish trigger do nothing until ActivateControl is called.
	/// </summary>
	private bool endGame = true;
    public Animation eyesAnimation;
	private float randomEyesChTime;
	private float eyesReplaceCounter;

	public Animation eyesCirclesAnimation;
	private float randomEyesSclTime, eyesScaleCounter;

	public Animation mouthAnimation;
	private float randomMouthTime, mouthCounter;

	public AudioSource specific;
	public AudioSource fall, tap;


	public float footMotorSpeedMod = 1f;
	public float pushForceMod = 1f;
	public float specialSoundTemp = 1f;

	public HingeJoint2D footFJoint, footBJoint;
	public CircleCollider2D footFCollider, footBCollider;
	public Transform downPosTr;

	private float downPosDist;
	private float footColliderRadiusNorm, footColliderRadiusSmall;
	
	private bool moveFootF;
	private bool startMoving;

	JointMotor2D fMotor, bMotor;
	SpringJoint2D[] sprJ;
	
	void Start () 
	{
        sprJ = GetComponentsInChildren<SpringJoint2D>();

		fMotor = footFJoint.motor;
		bMotor = footBJoint.motor;

		randomEyesChTime = Random.Range(0.5f, 1.5f);
		randomEyesSclTime = Random.Range(0.8f, 2f);
		randomMouthTime = Random.Range(5f, 10f);

    	footColliderRadiusNorm = footBCollider.radius;
    	footColliderRadiusSmall = footColliderRadiusNorm * 0.2f;

		// Vertical offset of downPosTr below the body; pushes are applied this far below the
		// body's current position.
		downPosDist = transform.position.y - downPosTr.position.y;

	}

	public void ActivateControl()
	{
		endGame = false;
		// Swaps the starting foot; the first tap swaps it again before walking begins.
		moveFootF = !moveFootF;
	}

	void Update () 
	{
		if(!endGame)
		{
			if(Input.GetMouseButtonDown(0))
			{
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if (pos.y < 8.5f)
				{
					// Impulse of 12 × pushForceMod applied below the center, which also tips the
					// body forward.
					rigidbody2D.AddForceAtPosition(Vector2.right*6*2*pushForceMod, transform.position - Vector3.up*downPosDist, ForceMode2D.Impulse);
					if(!startMoving)
						{
							startMoving = true;
							moveFootF = !moveFootF;
						}
					else
						moveFootF = !moveFootF;

					tap.pitch = Random.Range(0.8f, 1.2f);
					tap.Play();
				}
			}

			if(startMoving)
			{
				// Rotation is freed on the first move, so the body can tilt and fall.
				if(rigidbody2D.fixedAngle)
					rigidbody2D.fixedAngle = false;

				if(moveFootF)
					{
						footFCollider.radius = footColliderRadiusSmall;
						footBCollider.radius = footColliderRadiusNorm;
						fMotor.motorSpeed = 280f * footMotorSpeedMod;
						bMotor.motorSpeed = -280f * footMotorSpeedMod;
					}
				else
					{
						footFCollider.radius = footColliderRadiusNorm;
						footBCollider.radius = footColliderRadiusSmall;
						fMotor.motorSpeed = -280f * footMotorSpeedMod;
						bMotor.motorSpeed = 280f * footMotorSpeedMod;
					}

					// A motor still pushing past its joint limit is stopped, which holds the foot
					// at the limit.
					if((footFJoint.jointAngle >= footFJoint.limits.max && fMotor.motorSpeed > 0) || (footFJoint.jointAngle <= footFJoint.limits.min && fMotor.motorSpeed < 0))
						fMotor.motorSpeed = 0;

					if((footBJoint.jointAngle >= footBJoint.limits.max && bMotor.motorSpeed > 0) || (footBJoint.jointAngle <= footBJoint.limits.min && bMotor.motorSpeed < 0))
						bMotor.motorSpeed = 0;

				// JointMotor2D is a struct, so the changed copies must be assigned back to take
				// effect.
				footFJoint.motor = fMotor;
				footBJoint.motor = bMotor;
			}

			mouthCounter += Time.deltaTime;
			if(mouthCounter >= randomMouthTime)
				{
					mouthCounter = 0;
					randomMouthTime = Random.Range(5f, 12f);

					if(mouthAnimation != null)
						mouthAnimation.Play();

					specific.pitch = Random.Range(1.5f*specialSoundTemp, 1.9f*specialSoundTemp);
					specific.Play();
				}
		}

		eyesReplaceCounter += Time.deltaTime;
		if(eyesReplaceCounter >= randomEyesChTime)
			{
				eyesReplaceCounter = 0;
				randomEyesChTime = Random.Range(0.5f, 2.5f);

				eyesAnimation.Play();
				// Freezes the eye clip at a random pose, one of 0, 0.2, 0.4, 0.6 or 0.8 seconds
				// in, instead of playing it through.
				eyesAnimation[eyesAnimation.clip.name].speed = 0;
				float selectTimeOfAnimation = Random.Range(0,5)*0.2f;
				eyesAnimation[eyesAnimation.clip.name].time = selectTimeOfAnimation;
			}

		eyesScaleCounter += Time.deltaTime;
		if(eyesScaleCounter >= randomEyesSclTime)
			{
				eyesScaleCounter = 0;
				randomEyesSclTime = Random.Range(1.5f, 5f);

				eyesCirclesAnimation.Play();
			}
	}

	void OnTriggerEnter2D (Collider2D coll) 
	{
		if (coll.tag == "Finish")
			{
				EndGame();
				fall.Play();
			}
	}

	void EndGame()
	{
		// The guard makes the ending run once. Lowering spring frequency to 1 makes the joints
		// soft, so the body collapses.
		if(!endGame)
			{
				endGame = true;
				foreach (SpringJoint2D j in sprJ)
					{
						j.frequency = 1;
					}
				footFJoint.useMotor = false;
				footBJoint.useMotor = false;

				if(mouthAnimation != null)
					mouthAnimation.Play();

				specific.pitch = Random.Range(1.5f*specialSoundTemp, 1.9f*specialSoundTemp);
				specific.Play();

				Camera.main.GetComponent<CamControl>().CharacterFall();
			}
	}
}
