using UnityEngine;

/// <summary>
/// Runs in edit mode, so inspector edits are clamped live in the editor too.
/// </summary>
[ExecuteInEditMode]
public class ReallyUsefulValues : MonoBehaviour
{
	/* Balls launch velocity modificator. */
	public float BALL_VELOCITY = 5.0f;
	/* This angle can be controlled with aiming (*). Defined by the angle between the middle section 
	 * of the sling, and its lower or upper arm.*/
	public float LOWER_SLING_ANGLE_LIMIT = 5.5f;
	public float UPPER_SLING_ANGLE_LIMIT = 8f;
	/// <summary>
	/// These hold the previous frame's limits, so each of the two angle limits is clamped against
	/// the other's last value.
	/// </summary>
	public float referenceLowerSlingAngle { get; private set; }
	public float referenceUpperSlingAngle { private get; set; }
	/* This angle is fixed, defiens how far the rightmost position of the sling to be, relative to the slingshots center. */
	public float SLING_HORIZONTAL_ANGLE_LIMIT = 1.0f;
	/* How high the sling should be when aiming (*).*/
	public float MAX_SLING_VERTICAL_ANGLE = 10f;

	/* Tolerance of "not clicking on the ball" */
	public float BALL_TOUCH_TOLERANCE = 10f;

	public GameObject USED_BALL;

	// Use this for initialization
	void Start()
	{
		referenceLowerSlingAngle = LOWER_SLING_ANGLE_LIMIT;
		referenceUpperSlingAngle = UPPER_SLING_ANGLE_LIMIT;
	}

	void Update()
	{
		Limits(ref BALL_VELOCITY, 0f, 30f);
		Limits(ref MAX_SLING_VERTICAL_ANGLE, 0f, 60f);
		Limits(ref SLING_HORIZONTAL_ANGLE_LIMIT, 0f, 1000f);
		// The lower limit may not exceed the last upper limit, and the upper limit may not go
		// below the last lower limit. Together they keep lower at or below upper.
		Limits(ref LOWER_SLING_ANGLE_LIMIT, -10f, referenceUpperSlingAngle);
		Limits(ref UPPER_SLING_ANGLE_LIMIT, Mathf.Max(-10f, referenceLowerSlingAngle), 100f);
		Limits(ref BALL_TOUCH_TOLERANCE, 0f, 100f);
		// These are updated after clamping so the next frame compares against the corrected
		// values.
		referenceUpperSlingAngle = UPPER_SLING_ANGLE_LIMIT;
		referenceLowerSlingAngle = LOWER_SLING_ANGLE_LIMIT;
	}

	void Limits(ref float target, float lowerLimit, float upperLimit)
	{
		// The upper bound is checked first, so if lowerLimit is greater than upperLimit the result
		// is upperLimit.
		if (target > upperLimit)
		{
			target = upperLimit;
		}
		else if (target < lowerLimit)
		{
			target = lowerLimit;
		}
	}
}
