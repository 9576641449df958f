using UnityEngine;

/// <summary>
/// Moves back and forth like SimpleMover, but with no snap or pause. Each reversal starts from the
/// overshot position.
/// </summary>
public class movingPlatform_1 : MonoBehaviour {

	public bool mTranslate = true;
	Transform mTransform;
	public float mMovementSpeed;
	public Vector3 mTravelDistances;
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
			mTransform.position += mMovementDirection * mMovementSpeed * Time.deltaTime;
			float sqrDistanceToTarget = (mCurrentTargetPosition - mTransform.position).sqrMagnitude;
			if (sqrDistanceToTarget > mPreviousSQRDistanceToTarget) {
				mCurrentTargetPosition = 
					(mCurrentTargetPosition - mStartPosition).sqrMagnitude < (mCurrentTargetPosition - mFinishPosition).sqrMagnitude ? 
						mFinishPosition : 
						mStartPosition;
				mMovementDirection = (mCurrentTargetPosition - mTransform.position).normalized;
				mPreviousSQRDistanceToTarget = (mCurrentTargetPosition - mTransform.position).sqrMagnitude;
			}
			else {
				mPreviousSQRDistanceToTarget = sqrDistanceToTarget;
			}
			
		}
		
		if (mRotate && mRotationSpeed > 0f) {
			float totalTravelSQRDistance = mTravelDistances.sqrMagnitude;
			// This is the squared distance ratio to the target, 1 at the far end and 0 at the
			// target. Midway it is 0.25, so z is 0.25 there and 0.5 at both ends. With no travel
			// the rotation vector is kept as it is.
			float currentSQRDistance = (mTransform.position - mCurrentTargetPosition).sqrMagnitude / totalTravelSQRDistance;
			if (totalTravelSQRDistance > 0f) mRotationVector.z = Mathf.Abs(currentSQRDistance - 0.5f) * 1f;
			// Normalising writes back into the field, so x and y are rescaled each frame as z
			// changes.
			mRotationVector.Normalize();
			mTransform.Rotate(mRotationVector * mRotationSpeed * Time.deltaTime);
		}
	}
	
}
