/*
 * Moves an object back and forth between its start position and start plus mTravelDistances, can
 * pause at each end, and spins it at a steady rate.
 */
using UnityEngine;

public class SimpleMover : MonoBehaviour {

	public bool mTranslate = true;
	Transform mTransform;
	public float mMovementSpeed;
	public Vector3 mTravelDistances;
	public float mPauseAtTranslateEndPointDuration;
	/// <summary>
	/// Counts down during a pause. It starts at zero, so movement begins at once.
	/// </summary>
	float mPauseAtTranslateEndPointTimeLeft;
	Vector3 mStartPosition;
	Vector3 mFinishPosition;
	float mPreviousSQRDistanceToTarget;
	Vector3 mCurrentTargetPosition;
	Vector3 mMovementDirection;

	public bool mRotate;
	public float mRotationSpeed;
	public Vector3 mRotationVector;
	Quaternion mStartRotation;
	Quaternion mFinishRotation;
	
	
	void Awake () {
		mTransform = transform;
	}

	void Start () {
		mStartPosition = mTransform.position;
		mFinishPosition = mStartPosition + mTravelDistances;
		mCurrentTargetPosition = mFinishPosition;
		mPreviousSQRDistanceToTarget = (mCurrentTargetPosition - mTransform.position).sqrMagnitude;
		mMovementDirection = (mCurrentTargetPosition - mTransform.position).normalized;
	}
	
	// Update is called once per frame
	void Update () {
		if (mTranslate && mMovementSpeed > 0f) {
			if (mPauseAtTranslateEndPointTimeLeft <= 0f) {
				mTransform.position += mMovementDirection * mMovementSpeed * Time.deltaTime;
				float sqrDistanceToTarget = (mCurrentTargetPosition - mTransform.position).sqrMagnitude;
				// A rise in distance means this frame overshot the target. With travel (0,4,0),
				// speed 2 and 0.5 s frames, the squared distance runs 16, 9, 4, 1, 0 and then
				// climbs to 1, so the object snaps back onto the target.
				if (sqrDistanceToTarget > mPreviousSQRDistanceToTarget) {
					mTransform.position = mCurrentTargetPosition;
					// The new target is whichever end lies farther from the old one, so the object
					// alternates between the two ends.
					mCurrentTargetPosition = 
						(mCurrentTargetPosition - mStartPosition).sqrMagnitude < (mCurrentTargetPosition - mFinishPosition).sqrMagnitude ? 
							mFinishPosition : 
							mStartPosition;
					mMovementDirection = (mCurrentTargetPosition - mTransform.position).normalized;
					mPreviousSQRDistanceToTarget = (mCurrentTargetPosition - mTransform.position).sqrMagnitude;
					if (mPauseAtTranslateEndPointDuration > 0f) {
						mPauseAtTranslateEndPointTimeLeft = mPauseAtTranslateEndPointDuration;
					}
				}
				else {
					mPreviousSQRDistanceToTarget = sqrDistanceToTarget;
				}
			}
			else {
				// The frame that brings this to zero or below still does not move; travel resumes
				// on the next frame.
				mPauseAtTranslateEndPointTimeLeft -= Time.deltaTime;
			}
		}
		
		if (mRotate && mRotationSpeed > 0f) {
			mTransform.Rotate(mRotationVector * mRotationSpeed * Time.deltaTime);
		}
	}
	
}
