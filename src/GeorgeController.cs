/*
 * Drives a rider built on hinge joints. Init caches the rigidbody, moves its centre of mass to a
 * marker and prepares a motor template with torque 30, and must run before Move.
 */
using UnityEngine;

public class GeorgeController : MonoBehaviour {
	
	
	public HingeJoint2D[] Motors;
	public Transform CenterOfMass;
	public Animator PedalsA;
	public MouthAnimationScript Mouth;
	public Transform playerTransform;
	public Rigidbody2D rigidbody_component;
	
	private JointMotor2D motortmp;
	private JointMotor2D motor_zero;
	
	public void Init () 
	{
		playerTransform = transform;
		rigidbody_component = GetComponent<Rigidbody2D>();
		rigidbody_component.centerOfMass = CenterOfMass.localPosition;
		motortmp = Motors[0].motor;
		motor_zero = motortmp;
		motor_zero.motorSpeed = 0;
		motortmp.maxMotorTorque = 30;
	}


	
	public void Move (float velocity)
	{	
		motortmp.motorSpeed = velocity;
		foreach(HingeJoint2D motor in Motors)
		{
			if(!motor.useMotor)
			{
				motor.useMotor = true;
			}
			motor.motor = motortmp;
		}
		
		// The pedal animation follows the first joint's real speed rather than the requested one:
		// a jointSpeed of 80 gives an animation speed of 2.
		PedalsA.speed = Motors[0].jointSpeed / 40f;
	}
	
	
}
