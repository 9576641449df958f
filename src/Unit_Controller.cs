/*
 * Steers one AI unit toward a target: Update runs at most one of four timed tiers per frame (1 s,
 * 0.5 s, 0.1 s, or none), then either advances a jump or moves along the current sector path. The
 * 0.1 s tier requests paths from mPathFindObject, adopts or splices returned cached paths, and
 * runs neighbour avoidance. Avoidance writes mTurningAngle, mCurrentSpeed and
 * mMovementDestinationPriority, which the per-frame steering then blends with the heading to
 * mMovementDestination. Sector crossings advance mNextUnitSectorIndex and recompute the movement
 * point, and they also refresh jump shortcut candidates that the 1 s tier tests and flies as a
 * parabolic arc. Start must run Start_PATH before anything that voids the path, because
 * VOID_CURRENT_PATH clears lists owned by mPathFindObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using System;

/// <summary>
/// Unity adds a CharacterController when this component is attached, and Start_GENERAL caches it;
/// the movement code here positions the unit by writing transform.position directly.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class Unit_Controller : MonoBehaviour
{

    // debug timing
    public static Stopwatch _mDBGStopwatch1 = new Stopwatch();

    /// <summary>
    /// Gates only MOVEMENT in Update; a jump in progress still runs when this is false.
    /// </summary>
    bool mExecuteMovement = true;
    /// <summary>
    /// Level argument passed with every neighbour-awareness debug message.
    /// </summary>
    float NA_DBGLVL = 1000;

    /// <summary>
    /// Prefixed to debug messages so output from several units can be told apart.
    /// </summary>
    [NonSerialized]
    public string mTag = "ImpX";


    // **************************************************
    //
    // NEIGHBOUR_AWARENESS() 
    //


    [NonSerialized]
    public Collider mAvoidingCollider;
    /// <summary>
    /// Enables the __NA debug messages; they only print text and change no state.
    /// </summary>
    bool DBG_NA1 = false;
 

    /// <summary>
    /// Called from PERIODIC01_ACTIONS while the unit is moving, so it runs about every 0.1 s rather
    /// than every frame. It restores run speed and then lowers it, and it overwrites mTurningAngle
    /// and mMovementDestinationPriority according to nearby controlled units.
    /// INCREMENT_MOVEMENT_AND_ROTATION reads those three fields on every frame until the next call.
    /// </summary>
    public void NEIGHBOUR_AWARENESS()
    {
        __NA00();

        // The scan radius is eight collider half-widths, so a collider with extents.x 0.5 gives
        // radius 4 and a squared radius of 16 for distRatio.
        float avoidanceRadius = ((transform.collider.bounds.extents.x * 1) * 1f) * 8;

        // A lowered priority recovers by ×1.5 per call, so 0.2 returns to 1 after four calls (0.3,
        // 0.45, 0.675, then 1.0125 clamped to 1).
        if (mMovementDestinationPriority < 1)
        {
            mMovementDestinationPriority *= 1.5f;
            if (mMovementDestinationPriority > 1)
                mMovementDestinationPriority = 1;            
        }


        // Speed is reset on every call so a throttle from an earlier scan does not persist; only
        // neighbours found in this scan can lower it.
        mCurrentSpeed = mRUN_SPEED;
        // Cleared before the scan because other units read this field to learn whether this unit
        // is steering around them.
        mAvoidingCollider = null;
        bool closeToSide = false;
        bool projectedCollisionDetected = false;

        // These flags are cleared when a side neighbour is found, and they gate the sideways
        // escape probes after the loop.
        bool leftClear = true;
        bool rightClear = true;


        // OverlapSphere also returns this unit's own collider, which the next check skips.
        Collider[] localColliders = Physics.OverlapSphere(transform.position, avoidanceRadius);

        foreach (Collider localCollider in localColliders)
        {
            // ignore me
            if (localCollider == transform.collider) continue;

            // ignore non-controlled objects
            Unit_Controller adjUnitController = localCollider.GetComponent<Unit_Controller>();
            // Only objects with a Unit_Controller count, and the next check also drops units whose
            // height differs by more than half the neighbour's collider height, such as units on a
            // ledge above.
            if (adjUnitController == null) continue;

            // IGNORE UNITS THAT ARE MUCH HIGHER OR LOWER THAN MYSELF
            if (Mathf.Abs(transform.position.y - adjUnitController.transform.position.y) > ((adjUnitController.transform.collider.bounds.size.y * 1) * 0.5f)) continue;



            // computing vector
            Vector3 localDirection = adjUnitController.transform.position - transform.position;
            // Flattening to the ground plane makes every dot product below a purely lateral
            // bearing.
            localDirection.y = 0;
            localDirection.Normalize();

            // computing square distance
            float distance = PUTIL.LATERAL_VECTOR_SQUARED_DISTANCE(transform.position, adjUnitController.transform.position);

            // computing dotProduct
            float facingDot = Vector3.Dot(localDirection, transform.forward);
            // sideDot is positive when the neighbour is to the right; Unity's Mathf.Sign returns 1
            // for zero, so side is ±1 and never 0.
            float sideDot = Vector3.Dot(localDirection, transform.right);
            float side = Mathf.Sign(sideDot);

            // Positive when both units face within 90 degrees of the same way.
            float unitFacingComplimentDot = Vector3.Dot(adjUnitController.transform.forward, transform.forward);

            // This is 0 at contact and 1 at the scan edge; with radius 8 and a neighbour 4 units
            // away laterally it is 16/64 = 0.25.
            float distRatio = distance / (avoidanceRadius * avoidanceRadius);

            // determine if adj unit is facing opposite direction
            float unitRotFacingAngle = Vector3.Angle(adjUnitController.transform.forward, transform.forward);
            bool unitFacingOpposite = (side < 0 && unitRotFacingAngle > 0) || (side > 0 && unitRotFacingAngle < 0);


            // ADJUST THROTTLE IF OPPOSITE, VERTICALLY ADJACENT UNITS ARE TOO CLOSE
            float collisionAvoidance = (localCollider.bounds.size.z * localCollider.bounds.size.z) * 2;

            // The throttle applies to a neighbour roughly ahead (facingDot > 0.3) inside three
            // times collisionAvoidance. collisionAvoidance is twice the neighbour's squared depth,
            // so depth 1 gives 2 and a squared-distance zone below 6.
            if (facingDot > 0.3f && distance < (collisionAvoidance * 3)
                && unitFacingOpposite
                )
            {
                // Speed scales linearly from full at 3c down to zero at c. With c = 2 and a
                // squared distance of 4, the factor is (4−2)/4 = 0.5, so 20 becomes 10. The result
                // is multiplied into the current value, so several neighbours compound the
                // slowdown.
                mCurrentSpeed = mCurrentSpeed * (distance - collisionAvoidance) / ((collisionAvoidance * 2));

                // Inside c the factor turns negative, so it is clamped to a standstill.
                if (mCurrentSpeed < 0)
                    mCurrentSpeed = 0;
            }



            // -------------------------- avoid vertically adjacent units

            if (facingDot > 0.75f)
            {
                // Marks that something sits in the narrow cone ahead (about 41 degrees); this
                // enables the stall escape after the loop.
                closeToSide = true;
                // determine if target unit is facing same angle
                if (unitFacingComplimentDot > 0)
                {
                    // rotate ONLY IF OTHER UNIT IS + or - 90 - SO THAT UNIT THAT IS STEERING DOESN'T HAVE TO CHANGE

                    if (adjUnitController.mAvoidingCollider != transform.collider)
                    {
                        // A neighbour that already records this unit as its avoided collider is
                        // not recorded back, so that pair does not steer around each other at
                        // once.
                        mAvoidingCollider = localCollider;
                        // if target unit is close to 90, rotate, not if too close to 180
                        if (Mathf.Abs(adjUnitController.mTurningAngle) > 90)
                        {
                            // A neighbour that is itself turning more than 90 degrees suppresses
                            // the sideways escape below.
                            projectedCollisionDetected = true;
                        }
                    }

                }
                // avoid units that are directly in front
                else if (facingDot > 0.95f && Mathf.Abs(adjUnitController.mTurningAngle) < 90
                    && mAvoidingCollider == null && adjUnitController.mAvoidingCollider == null)
                {
                    // For an opposite-facing unit nearly dead ahead, the turn is up to 30 degrees
                    // away from its side and shrinks with distance. A neighbour on the right (side
                    // +1) at distRatio 0.25 gives −22.5, which yaws left.
                    mTurningAngle = (30 - (distRatio * 30)) * -side;
                    // A priority of 0.2 makes the steering step add only a fifth of the
                    // destination angle per frame, so this avoidance angle dominates until the
                    // priority recovers.
                    mMovementDestinationPriority = 0.2f;
                    mAvoidingCollider = localCollider;
                }

            } else if (facingDot > -0.5f)
            {
                // A neighbour beside or slightly behind gets a gentle nudge of at most 5 degrees
                // away. Each match overwrites mTurningAngle, so with several neighbours the last
                // one in the overlap results decides.
                __NA80();
                mTurningAngle = (5f - (distRatio * 5f)) * -side;
                mMovementDestinationPriority = 0.05f;
                // A neighbour on the left (side < 0) clears rightClear, which guards the probe 4
                // units to the left below; a neighbour on the right clears leftClear, which guards
                // the right-hand probe.
                if (side < 0)
                    rightClear = false;
                else if (side > 0)
                    leftClear = false;
            }
        }

        // This is the stall escape: the unit is throttled below 5, something is ahead, and no
        // neighbour is turning hard. It probes 4 up and 4 ahead, offset 4 to one side, and commits
        // a 45 degree turn toward the first side that is clear.
        if (mCurrentSpeed < 5 && closeToSide && !projectedCollisionDetected)
        {
            float sideDistance = 4;
            Vector3 centerPoint = this.transform.position + (Vector3.up * 4) + (this.transform.forward * 4);
           
            // The left probe (−right) is tried first, and a negative angle yaws left; the right
            // side is tried only if the left is blocked.
            if (rightClear && !LOCATION_OBSTRUCTED(centerPoint + this.transform.right * -sideDistance, 2))
            {
                mMovementDestinationPriority = 0.05f;
                mTurningAngle = -45f;
            }
            else if (leftClear && !LOCATION_OBSTRUCTED(centerPoint + this.transform.right * sideDistance, 2))
            {
                mMovementDestinationPriority = 0.05f;
                mTurningAngle = 45f;
            }
        }


    }

    /// <summary>
    /// Prints the unit's destination and position at the start of each scan when DBG_NA1 is set.
    /// </summary>
    private void __NA00()
    {
        if (DBG_NA1)
            BLAZEDU.MSG(mTag + " mMovementDestination: " + mMovementDestination + " : t.pos: " + this.transform.position, "=============================== NEIGHBOUR_AWARENESS", "========", NA_DBGLVL);
    }

    private void __NA10()
    {
        if (DBG_NA1)
            BLAZEDU.MSG("Adjacent Controlled Unit Detected", "NEIGHBOUR_AWARENESS", "    ! o ", NA_DBGLVL);
    }

    private void __NA80()
    {
        if (DBG_NA1)
            BLAZEDU.MSG(mTag + ": To SIDE: mMovementDestination: " + mMovementDestination, "NEIGHBOUR_AWARENESS", " - ", NA_DBGLVL);
    }


    /// <summary>
    /// Returns true as soon as any collider in the sphere lacks a Unit_Controller (terrain, walls,
    /// props), so other units never count as obstruction. An empty result returns false.
    /// </summary>
    public static bool LOCATION_OBSTRUCTED(Vector3 location, float radius)
    {
        Collider[] localColliders = Physics.OverlapSphere(location, radius);
        foreach (Collider localCollider in localColliders)
        {
            Unit_Controller adjUnitController = localCollider.GetComponent<Unit_Controller>();
            if (adjUnitController == null) 
                return true;

        }
        return false;
    }


    // **************************************************
    //
    // NEIGHBOUR_AWARENESS() END
    // --------------------------------------------------


    // *************************
    //
    // JUMPING
    //

    int mJumping = 0;
    /// <summary>
    /// mJumping is 0 when on foot, 1 while turning to face a jump target, and 2 while airborne. The
    /// list holds indices into mPathSectorList from PATH_SHORTCUT_SECTORS; CHECK_SECTOR_JUMP tests
    /// the last entry and removes it when the jump fails.
    /// </summary>
    List<int> mJumpSectorIndexList = new List<int>();
    /// <summary>
    /// Copied into mJumpDistance at start, and every shortcut search requires mJumpDistance &gt; 0,
    /// so a value of 0 disables jumping.
    /// </summary>
    public float mMAX_JUMP_DISTANCE = 0;
    /// <summary>
    /// Horizontal speed in units per second while airborne; it sets both the flight velocity and
    /// how fast the arc's x grows.
    /// </summary>
    public float mJUMP_SPEED = 20;
    float mJumpDistance = 0;
    float mJumpSpeed = 0;
    /// <summary>
    /// JUMPING waits until |mTurningAngle| falls below this before leaving the ground.
    /// </summary>
    public float mPRE_JUMP_FACING_DISPARITY = 90;
    float mPreJumpTargetFacingDisparity;
    /// <summary>
    /// The landing point and the flat launch velocity toward it; the velocity is set once at launch
    /// and not re-aimed in flight.
    /// </summary>
    Vector3 mJumpTargetPoint;
    Vector3 mJumpTargetVector;
    bool DBG_JMP1 = false;


    /// <summary>
    /// The x of the jump parabola: horizontal distance flown since launch.
    /// </summary>
    float mHorizontalJumpDistance;

    /// <summary>
    /// These are the arc coefficients from VERIFY_JUMP_FLIGHT_PATH, used as y = start + A·(x−B)² +
    /// C.
    /// </summary>
    float mJumpArcA = 0;
    float mJumpArcB = 0;
    float mJumpArcC = 0;
    /// <summary>
    /// Launch height, the base of the arc.
    /// </summary>
    float mJumpStartY;




    /// <summary>
    /// Copies the public settings into the runtime fields once.
    /// </summary>
    public void Start_JUMP()
    {
        mJumpDistance = mMAX_JUMP_DISTANCE;
        mJumpSpeed = mJUMP_SPEED;
        mPreJumpTargetFacingDisparity = mPRE_JUMP_FACING_DISPARITY;
    }


    /// <summary>
    /// Update calls this instead of MOVEMENT while mJumping &gt; 0. In phase 1 the unit rotates in
    /// place toward the jump target, and once it is within the facing disparity it fixes the launch
    /// velocity and enters phase 2. In phase 2 it finishes any residual turn and advances along the
    /// arc.
    /// </summary>
    public void JUMPING()
    {
        if (mJumping == 1)
        {
            // Without damping, the angle is recomputed toward mMovementDestination on every call,
            // and CHECK_SECTOR_JUMP set that destination to the landing point.
            INCREMENT_ROTATION(false);
            if (Mathf.Abs(mTurningAngle) < mPreJumpTargetFacingDisparity)
            {
                // Path updates are skipped while mJumping is non-zero, and here any request
                // already queued is dropped before launch.
                mPathFindObject.REMOVE_QUEUED_PATH_REQUEST();
                mJumpTargetVector = mJumpTargetPoint - transform.position;
                mJumpTargetVector.y = 0;
                // With speed 20 the flat launch velocity has magnitude 20 per second toward the
                // landing point.
                mJumpTargetVector = (mJumpTargetVector.normalized) * mJumpSpeed;
                mJumping = 2;
            }

            Vector3 movementVector = mMovementDestination - transform.position;
            movementVector.y = 0;
            float turningSideScalar = Mathf.Sign(Vector3.Dot(movementVector, transform.right));
            float facingTurningAngle = Vector3.Angle(movementVector, transform.forward) * mTurningSide;
            float facingDestinationDot = Vector3.Dot(movementVector.normalized, transform.forward);

            // Only on the launch frame, this logs when the unit faces more than about 26 degrees
            // (dot 0.9) off its destination.
            if (mJumping == 2 && facingDestinationDot < 0.9f)
            {
                BLAZEDU.MSG("facingDestDot(" + facingDestinationDot + ") < 0.9f !!!!! mTurningAngle: " + mTurningAngle, "ZZZ", "############", 1000);
            }
        }
        else if (mJumping == 2)
        {
            // Rotation is skipped once the angle is effectively zero.
            if (Mathf.Abs(mTurningAngle) > 0.001f)
                INCREMENT_ROTATION(false);
            INCREMENT_JUMP_TRANSLATION();
        }
    }

   


    /// <summary>
    /// Moves x and z by the fixed launch velocity and derives y purely from the arc, with no ground
    /// raycast. For example, with A = −0.1, B = 5 and C = 2.5, y equals the launch height at x = 0
    /// and peaks 2.5 above it at x = 5.
    /// </summary>
    public void INCREMENT_JUMP_TRANSLATION()
    {
        // ---------------------------- INCREMENT TRANSLATION

        mCurrentPosition = transform.position + (mJumpTargetVector * Time.deltaTime);

        // The velocity magnitude equals mJumpSpeed, so this sum tracks the real horizontal
        // distance flown.
        mHorizontalJumpDistance += mJumpSpeed * Time.deltaTime;


        // figure y from jump arc curve
        mCurrentPosition.y = mJumpStartY + (mJumpArcA * ((mHorizontalJumpDistance - mJumpArcB) * (mHorizontalJumpDistance - mJumpArcB))) + mJumpArcC;
        

        // The position is written directly, so gravity and terrain snapping do not apply in
        // flight.
        transform.position = mCurrentPosition;


        // ---------------------------- CEASE JUMPING

        if ((mJumpTargetPoint - transform.position).sqrMagnitude < 4)
        {
            // Landing needs the unit within 2 units of the target (squared distance under 4,
            // height included) and below the target height, which happens on the descending part
            // of the arc.
            if (transform.position.y < mJumpTargetPoint.y)
            {
                BLAZEDU.MSG(" ========================= Cease Jumping ", "ZZZ", "############", 1000);

                // Back to 0, so the next Update runs MOVEMENT again.
                mJumping = 0;


                // force pos to jump target y
                mCurrentPosition = transform.position;
                // The unit is placed exactly at the target height so the arc's overshoot below it
                // is discarded.
                mCurrentPosition.y = mJumpTargetPoint.y;
                transform.position = mCurrentPosition;
                
                // SET PATH SECTOR, AND INCREMENT NUMBER, SIMULATE NORMAL MOVEMENT
                mCurrentSector = mPathSectorList[mNextUnitSectorIndex];
                // mCurrentSector becomes the landing sector because CHECK_SECTOR_JUMP set
                // mNextUnitSectorIndex to the jump sector's index; the index then steps one along
                // the path.
                mNextUnitSectorIndex += mPathSectorListDirection;
                mLeftPathSectorTime = 0;
                // This follows the same order as a portal crossing in MARK_SECTOR_CHANGE: set the
                // new leg's movement point, then run the sector-entry hooks.
                SET_MOVEMENT_POINT();
                ENTERED_SECTOR();
            }
        }
    }

    /// <summary>
    /// Called from PERIODIC1_ACTIONS once per second while candidates exist, and it tests only the
    /// last candidate. It reads mCurrentTarget.transform, so a target must be set. The flight check
    /// writes the landing point and the arc coefficients through its out parameters.
    /// </summary>
    public void CHECK_SECTOR_JUMP()
    {

        if (PUTIL.VERIFY_JUMP_FLIGHT_PATH(
            transform.position,
            mPathSectorList[mJumpSectorIndexList[mJumpSectorIndexList.Count - 1]],
            mCurrentTarget.transform.position,            
            transform,
            out mJumpTargetPoint,
            out mJumpArcA,
            out mJumpArcB,
            out mJumpArcC))
        {
            // Debug trace of a successful flight check.
            if (DBG_JMP1)
                BLAZEDU.MSG("ooo JUMP POSSIBLE: mJumpTargetPoint: " + mJumpTargetPoint, "CHECK_SECTOR_JUMP", string.Empty, 1000);

            // DEBUG TO SCREEN
            if (DBG_DRAWJUMPSECTOR)
            {
                __DRAWJUMPSECTOR(mPathSectorList[mJumpSectorIndexList[mJumpSectorIndexList.Count - 1]]);
            }


            // Phase 1 begins: from the next Update the unit turns toward the landing point instead
            // of walking.
            mJumping = 1;

            // curve fixed x axis establishes location in time
            mHorizontalJumpDistance = 0;
    
            // The arc's x restarts at 0 above, and its base height is fixed to where the unit
            // stands now.
            mJumpStartY = transform.position.y;


            // The path index jumps ahead to the landing sector; the sectors in between are skipped
            // and never marked as entered.
            mNextUnitSectorIndex = mJumpSectorIndexList[mJumpSectorIndexList.Count - 1];
            // INCREMENT_ROTATION in phase 1 turns toward this point.
            mMovementDestination = this.mJumpTargetPoint;

            // PATH CLEANUP TO KEEP IT SIMPLE
            mJumpSectorIndexList.Clear();
        }
        else
        {
            if (DBG_JMP1)
                BLAZEDU.MSG("XXX JUMP IMPOSSIBLE", "ZZZ", string.Empty, 1000);
            // On failure the candidate is removed, so the next second tests the one before it; an
            // empty list stops the checks.
            mJumpSectorIndexList.RemoveAt(mJumpSectorIndexList.Count - 1);
        }

    }

    //
    // JUMPING END
    // *************************
    //
    //


    // **************************************************
    //
    // MOVEMENT()
    //

    [NonSerialized]
    public float mCurrentSpeed;
    float mPreviousSpeed;
    /// <summary>
    /// NEIGHBOUR_AWARENESS resets mCurrentSpeed to this on each scan.
    /// </summary>
    public float mRUN_SPEED = 20;
    public float mWALK_SPEED = 10;
    /// <summary>
    /// A signed yaw request in degrees, where positive yaws right (Unity's positive y rotation). It
    /// is shared between avoidance and steering, and other units also read it.
    /// </summary>
    float mTurningAngle;
    /// <summary>
    /// Holds −1, 0 or +1 after the steering step, as the sign of the destination's side.
    /// </summary>
    float mTurningSide;
    /// <summary>
    /// Yaw per frame is mRotationSpeed × deltaTime × angle, so 10 at 60 fps with a 30 degree angle
    /// turns 5 degrees this frame.
    /// </summary>
    public float mRotationSpeed = 10;

    /// <summary>
    /// Set when a path or filler movement is assumed and cleared by CEASE_TRAVEL; Update moves the
    /// unit only while it is true.
    /// </summary>
    bool mMoving;
    /// <summary>
    /// Stamped with Time.time when the unit leaves every known sector, and reset to 0 on each
    /// path-sector entry.
    /// </summary>
    float mLeftPathSectorTime;
    /// <summary>
    /// Set by MARK_SECTOR_CHANGE when the midpoint of the last frame's move lies outside the portal
    /// span.
    /// </summary>
    bool mMissedSectorPortal;
    /// <summary>
    /// When true, PERIODIC01_ACTIONS skips path updates.
    /// </summary>
    bool mOutOfSectorCorrection;


    /// <summary>
    /// Only y of mEulerFacing is ever written, so x and z stay zero and Rotate only yaws.
    /// </summary>
    Vector3 mEulerFacing;
    Vector3 mForward;

    // MANUAL MOVEMENT STATE
    public float mUNIT_GRAVITY = 20;
    /// <summary>
    /// Scratch vector for clamping positions into the current sector.
    /// </summary>
    Vector3 mPositionHolder;
    /// <summary>
    /// Stored at the end of every Update; MARK_SECTOR_CHANGE averages it with the new position to
    /// test portal crossings.
    /// </summary>
    Vector3 mPrevPosition;
    [NonSerialized]
    public Vector3 mCurrentPosition;
    /// <summary>
    /// This is subtracted as a constant downward speed per second, not as an acceleration; the
    /// ground raycast usually replaces the lowered y.
    /// </summary>
    float mMovementGravity;


    /// <summary>
    /// Every target starts at the unit's own position, so the first MOVEMENT call sees a zero
    /// offset.
    /// </summary>
    public void Start_MOVE()
    {
        mMovementDestination = transform.position;
        mPrevPosition = transform.position;

        // PATH FOLLOWING ------------
        mLeadingPathPoint = transform.position;
        mCurrentSpeed = mRUN_SPEED;

        mMovementGravity = mUNIT_GRAVITY;

        mCurrentPosition = transform.position;
    }



    /// <summary>
    /// On the final leg the unit stops within 1 unit laterally (squared distance under 1). With no
    /// path both indices are −1, so this branch also runs then. After VOID_CURRENT_PATH the
    /// destination is the unit's own position, so travel ceases on the next call.
    /// </summary>
    public void MOVEMENT()
    {
        // MOVE TOWARDS MOVEMENT DESTINATION- AND THEN ROTATE - or vice versa

        if (mNextUnitSectorIndex == mPathSectorListEndIndex)
        {
            float targetDistSqrd = PUTIL.LATERAL_VECTOR_SQUARED_DISTANCE(transform.position, mMovementDestination);

            if (targetDistSqrd < 1f)
            {
                // Both calls void the path; CEASE_TRAVEL also clears mMoving and broadcasts speed
                // 0.
                FINALISE_CURRENT_PATH();
                CEASE_TRAVEL();
                return;
            }

        }

        INCREMENT_MOVEMENT_AND_ROTATION();

    }



    bool DBG_MOVE1 = false;

    bool DBG_SMP1 = false;
    float SMP_DBGLVL = 1000;
    /// <summary>
    /// On the final leg the destination is the path's end point. Otherwise PUTIL picks a point on
    /// the segment through the sector the unit is in. It returns true in every case. Callers run it
    /// after each sector advance and after assuming a path.
    /// </summary>
    public bool SET_MOVEMENT_POINT()
    {
        __SMP00();

        if (mNextUnitSectorIndex == mPathSectorListEndIndex)
        {
            mMovementDestination = mPathDestination;
        }
        else
        {
            // Next index minus direction is the index of the sector the unit currently occupies on
            // the path.
            PUTIL.SECTOR_PATH_SEGMENT_POINT(
                mPathSectorList,
                mPathSectorListDirection,
                mNextUnitSectorIndex - mPathSectorListDirection,
                transform.position,
                mPathDestination,
                ref mMovementDestination);
        }

        return true;
    }
    /// <summary>
    /// Prints only when both DBG_SMP1 and DBG_MOVE1 are set.
    /// </summary>
    private void __SMP00()
    {
        if (DBG_SMP1 && DBG_MOVE1)
        {
            BLAZEDU.MSG("CUR mMovementDestination: " + mMovementDestination + " -- t.pos: " + transform.position,
            "======================== SET_MOVEMENT_POINT", ">>>>> ", SMP_DBGLVL);
        }
    }
    /// <summary>
    /// Gated by DBG_MSC1 rather than the SMP flag; it reports the sector being entered.
    /// </summary>
    private void __SMP20()
    {
        if (DBG_MSC1)
        {
            BLAZEDU.MSG(" MOVED INTO NEXT PATH SECTOR: next Sector[" + mPathSectorList[mNextUnitSectorIndex].mIndex + "](" + mPathSectorList[mNextUnitSectorIndex].mMin + "-" + mPathSectorList[mNextUnitSectorIndex].mMax + "): Pos: " + transform.position,
            "MARK_SECTOR_CHANGE", "->->->->->->->", SMP_DBGLVL);
        }
    }
    /// <summary>
    /// Debug trace of the leading path point and path destination.
    /// </summary>
    private void __SMP50()
    {
        if (DBG_SMP1)
        {
            BLAZEDU.MSG("Set mLeadingPathPoint: " + mLeadingPathPoint + " mPathDestination: " + mPathDestination,
            "SET_MOVEMENT_DESTINATION", " - ", SMP_DBGLVL);
        }
    }
    /// <summary>
    /// Debug trace of the new movement destination.
    /// </summary>
    private void __SMP55()
    {
        if (DBG_SMP1)
        {
            BLAZEDU.MSG("           NEW mMovementDestination: " + mMovementDestination + " - mLeadingPathPoint: " + mLeadingPathPoint + " -- t.pos: " + transform.position,
            "SET_MOVEMENT_DESTINATION", " - ", SMP_DBGLVL);
        }

    }
    /// <summary>
    /// Debug trace of the turning angle beside both destinations.
    /// </summary>
    private void __SMP80()
    {
        if (DBG_SMP1)
        {
            BLAZEDU.MSG("mTurningAngle: " + mTurningAngle + " - mMovementDestination: " + mMovementDestination + " - mLeadingPathPoint: " + mLeadingPathPoint,
            "SET_MOVEMENT_DESTINATION", " - ", SMP_DBGLVL);
        }

    }
    /// <summary>
    /// Places the scene object named testMarker 10 units above mLeadingPathPoint as a visual
    /// marker.
    /// </summary>
    private void __SMP_DLP()
    {
        GameObject testGo = GameObject.Find("testMarker");
        testGo.transform.position = mLeadingPathPoint + Vector3.up * 10;
    }


    /// <summary>
    /// A height unit that sets the raycast start (2×) and the debug line lift (1.5×).
    /// </summary>
    const float NORMAL_TERRAIN_HEIGHT = 1f;


    /// <summary>
    /// This is the per-frame walking step. It blends the heading toward mMovementDestination with
    /// any avoidance angle according to mMovementDestinationPriority, yaws, and damps the avoidance
    /// angle. It then moves forward at a speed cut by the turn, applies gravity and ground
    /// snapping, checks sector changes, and broadcasts the effective speed.
    /// </summary>
    public void INCREMENT_MOVEMENT_AND_ROTATION()
    {

        // EULER ROTATION ------------ according to movement destination

        // get angle, set vector equal to, push in predermined direction.

        mMovementVector = mMovementDestination - transform.position;
        // The offset is flattened so only horizontal heading drives the turn.
        mMovementVector.y = 0;


        // SET SIDE: left or right, and ANGLE: to determine rotation angle and speed  
        mTurningSide = Vector3.Dot(mMovementVector, transform.right);


        // JUST CEASE ROTATING OR GO TO FORWARD-FACING AND THEN DO IT.
        if (mTurningSide == 0)
        {
            // A dot of exactly 0 means the destination is straight ahead or straight behind. The
            // side then stays 0, so the angle terms below add no yaw in either case.
            mTurningAngle = 0;
        }
        else
        mTurningSide = Mathf.Sign(mTurningSide);


        // ANGLE: use forward prependicular direction to angle against movementVector
        mForward = transform.forward;
        // Forward is flattened too, so pitch from slopes does not inflate the angle.
        mForward.y = 0;

        // Below priority 1 only a fraction is added onto the avoidance angle: −22.5 plus 40
        // degrees right at priority 0.2 gives −14.5. At priority 1 the angle is replaced outright.
        if (mMovementDestinationPriority < 1)
            mTurningAngle += Vector3.Angle(mMovementVector, mForward) * mTurningSide * mMovementDestinationPriority;
        else
            mTurningAngle = Vector3.Angle(mMovementVector, mForward) * mTurningSide;



        // The yaw for this frame scales with the remaining angle, so turns ease in as they close.
        mEulerFacing.y = mRotationSpeed * Time.deltaTime * mTurningAngle;

        // control euler direction
        transform.Rotate(mEulerFacing);

        // DAMP TURNING ANGLE
        if (mMovementDestinationPriority < 1 && mTurningAngle != 0)
        {
            // Damping removes rotationSpeed × deltaTime of the angle per frame, about a sixth at
            // speed 10 and 60 fps, so avoidance turns fade over a few frames.
            mTurningAngle -= mRotationSpeed * Time.deltaTime * mTurningAngle;
        }

        // Within 0.001 units of the destination the unit still turns, but it does not translate,
        // fall, check sectors or broadcast speed.
        if (mMovementVector.sqrMagnitude < 0.000001f)
            return;

        // Speed falls with the turn either way, e.g. a 90 degree turn halves it.
        float movementNormalizer = ((180 - Mathf.Abs(mTurningAngle)) / 180);
        
        // Travel follows the facing, not the destination, so the unit moves in arcs while it
        // turns.
        mMovementVector = transform.forward * mCurrentSpeed * movementNormalizer;
        // Gravity is added before deltaTime scaling, so 20 means the unit sinks 20 units per
        // second until the ground snap.
        mMovementVector.y -= mMovementGravity;
        CUSTOM_MOVE(mMovementVector * Time.deltaTime);
       
        // The sector check runs after the position is written so it sees this frame's move.
        MARK_SECTOR_CHANGE();

        // Components on this GameObject with a SetSpeed method receive the effective speed;
        // DontRequireReceiver avoids an error when none exists.
        SendMessage("SetSpeed", (mCurrentSpeed * movementNormalizer), SendMessageOptions.DontRequireReceiver);
        
    }



    /// <summary>
    /// This is a rotation-only version of the steering step, used by JUMPING. Unlike the walking
    /// step it returns early when the destination lies exactly ahead or behind, and it moves
    /// nothing.
    /// </summary>
    public void INCREMENT_ROTATION(bool applyTurningDamping)
    {

        // EULER ROTATION ------------ according to movement destination

        // get angle, set vector equal to, push in predermined direction.

        mMovementVector = mMovementDestination - transform.position;
        mMovementVector.y = 0;


        // SET SIDE: left or right, and ANGLE: to determine rotation angle and speed  
        mTurningSide = Vector3.Dot(mMovementVector, transform.right);

        // Computed only for the log line below.
        float facingDestinationDot = Vector3.Dot(mMovementVector.normalized, transform.forward);


        // JUST CEASE ROTATING OR GO TO FORWARD-FACING AND THEN DO IT.
        if (mTurningSide == 0)
        {
            BLAZEDU.MSG("facingDestDot(" + facingDestinationDot + "): mMovementVector: " + mMovementVector + " : transform.forward: " + transform.forward + " : mTurningAngle: " + mTurningAngle, "ZZZ", "############", 1000);
        }
        // When the side is 0 the angle is zeroed and the method returns before any yaw.
        if (mTurningSide == 0)
        {
            mTurningAngle = 0;
            BLAZEDU.MSG("### !!!!!!!!!! SETTING mTurningAngle = 0.0f", "ZZZ", string.Empty, 1000);
            return;
        }
        else
            mTurningSide = Mathf.Sign(mTurningSide);

        // ANGLE: use forward prependicular direction to angle against movementVector
        mForward = transform.forward;
        mForward.y = 0;

        // JUMPING passes false, so the angle is replaced in full each call and avoidance offsets
        // are ignored while preparing to jump.
        if (applyTurningDamping && mMovementDestinationPriority < 1)
            mTurningAngle += Vector3.Angle(mMovementVector, mForward) * mTurningSide * mMovementDestinationPriority;
        else
            mTurningAngle = Vector3.Angle(mMovementVector, mForward) * mTurningSide;



        // The same frame-scaled yaw as the walking step.
        mEulerFacing.y = mRotationSpeed * Time.deltaTime * mTurningAngle;

        // control euler direction
        transform.Rotate(mEulerFacing);

        // DAMP TURNING ANGLE
        if (applyTurningDamping && mMovementDestinationPriority < 1 && mTurningAngle != 0)
        {
            mTurningAngle -= mRotationSpeed * Time.deltaTime * mTurningAngle;
        }
       

    }



    bool DBG_MOVE2 = false;

    /// <summary>
    /// Applies a translation and then snaps y to the first surface hit straight below. The ray mask
    /// excludes the mobile_unit layer, so units standing on each other are not used as ground.
    /// </summary>
    public void CUSTOM_MOVE(Vector3 forwardTranslation)
    {
        mCurrentPosition = transform.position + forwardTranslation;

        // SET Y COMPONENT TO HEIGHT FROM TERRAIN BELOW

        // specify layer mask
        int layerMask = 1 << LayerMask.NameToLayer("mobile_unit");
        // Inverting the single-layer mask gives "every layer except mobile_unit".
        layerMask = ~layerMask;

        RaycastHit hit;
       

        // The ray starts 2 units above the new position and reaches 100 down; with no hit the
        // gravity-lowered y is kept.
        if (Physics.Raycast(mCurrentPosition + (Vector3.up * 2 * NORMAL_TERRAIN_HEIGHT), -Vector3.up, out hit, 100, layerMask))
        {
            // Because the ray starts 2 units up, terrain up to 2 units above the moved position is
            // still found, so the unit climbs steps of that size.
            mCurrentPosition.y = hit.point.y;
        }

        transform.position = mCurrentPosition;

    }



    /// <summary>
    /// Classifies this frame's position in one of three ways. The unit may still be in
    /// mCurrentSector, in which case nothing happens. It may have entered the next path sector, in
    /// which case the path advances. If neither holds, the unit either re-plans from a sector in
    /// mCurrentSector.mSectorList or is clamped back into mCurrentSector.
    /// </summary>
    public void MARK_SECTOR_CHANGE()
    {

        // Runs only while travelling and once a sector is known.
        if (!mMoving) return;

        if (mCurrentSector == null)
        {
            return;
        }

        // The common case: still inside, so nothing changes.
        if (PUTIL.POINT_INSIDE_SECTOR(transform.position, mCurrentSector))
            return;

      
        // if PATH SECTOR IS SET == NEXT PATH SECTOR
        if (mNextUnitSectorIndex != mPathSectorListEndIndex &&
            PUTIL.POINT_INSIDE_SECTOR(transform.position, mPathSectorList[mNextUnitSectorIndex]))
        {
            // The unit reached the next sector on its path.
            __SMP20();
            // IF CONTIGUOUS CHECK TO SEE IF ENTERED THROUGH PORTAL : mPrevPosition and transform.position
            Vector3 portalMin = Vector3.zero;
            // The portal is the shared face between the two sectors, filled in by
            // PORTAL_CHARACTERISTICS.
            Vector3 portalMax = Vector3.zero;

            PUTIL.PORTAL_CHARACTERISTICS(mCurrentSector, mPathSectorList[mNextUnitSectorIndex],
                ref portalMin, ref portalMax);

            // The midpoint of this frame's move approximates where the unit crossed the boundary.
            Vector3 halfPoint = (transform.position + mPrevPosition) / 2;
            // A portal with width along x is tested on x, otherwise on z; for a portal spanning x
            // 10..14, a midpoint at x 15 counts as missed.
            if (portalMax.x - portalMin.x > float.Epsilon)
            {
                mMissedSectorPortal = (halfPoint.x < portalMin.x) || (halfPoint.x > portalMax.x);
                if (DBG_MOVE1 && mMissedSectorPortal)
                    BLAZEDU.MSG(" xxx Invalid Sector Crossing: mCurrentSector:[" + mCurrentSector.mIndex + "] -> mCachedPathSector:[" + mPathSectorList[mNextUnitSectorIndex].mIndex + "] : Did not move through HORIZONTAL Sector Connection Portal !!!!! ");
            }
            else
            {
                mMissedSectorPortal = (halfPoint.z < portalMin.z) || (halfPoint.z > portalMax.z);
                if (DBG_MOVE1 && mMissedSectorPortal) 
                    BLAZEDU.MSG(" xxx Invalid Sector Crossing: mCurrentSector:[" + mCurrentSector.mIndex + "] -> mCachedPathSector:[" + mPathSectorList[mNextUnitSectorIndex].mIndex + "] : Did not move through VERTICAL Sector Connection Portal !!!!! ");
            }


            // The crossing is accepted even when the portal was missed; the flag only records it.
            mCurrentSector = mPathSectorList[mNextUnitSectorIndex];
            mNextUnitSectorIndex += mPathSectorListDirection;
            mLeftPathSectorTime = 0;
            SET_MOVEMENT_POINT();
            // Sector-entry hooks restore steering priority and refresh jump candidates for the new
            // position.
            ENTERED_SECTOR();


        }
        else
        {
            // The unit left the path; if it stands in one of mCurrentSector.mSectorList's sectors,
            // that sector becomes current and the path is re-planned from there.
            foreach (PathSectorV01 childSector in mCurrentSector.mSectorList)
            {
                if (PUTIL.POINT_INSIDE_SECTOR(transform.position, childSector))
                {
                    __MSC50();
                    mCurrentSector = childSector;
                    // The old path is voided before re-planning so the indices do not point into a
                    // list that no longer fits.
                    VOID_CURRENT_PATH();
                    UPDATE_MOVEMENT_PATH();
                    ENTERED_SECTOR();   // DAMPEN MOVEMENT DISRUPTION BY SECTOR OVERLAP
                    return;
                }
            }


            // Outside every known sector: the departure time is recorded and the unit is pushed
            // back into its sector.
            mLeftPathSectorTime = Time.time;
            __MSC80();

            // CORRECT POINTS OUTSIDE CURRENT SECTOR
            CLAMP_TO_SECTOR();

            // The return ends this frame's sector handling.
            return;
        }
    }

    /// <summary>
    /// Debug report for leaving path sectors. Its message differs by whether a next sector exists,
    /// whether only the final sector was left, or whether there was no path at all.
    /// </summary>
    private void __MSC80()
    {
        if (DBG_MSC1)
        {
            if (mNextUnitSectorIndex != mPathSectorListEndIndex)
            {
                BLAZEDU.MSG("MOVED OUT OF PATH SECTORS : next Sector[" + mPathSectorList[mNextUnitSectorIndex].mIndex + "](" + mPathSectorList[mNextUnitSectorIndex].mMin + "-" + mPathSectorList[mNextUnitSectorIndex].mMax + "): Pos: " + transform.position,
                string.Empty, " ! XX", MSC_DBG_MSGLVL);
            }
            else if (mPathSectorList != null)
            {
                BLAZEDU.MSG("MOVED OUT OF FINAL PATH SECTOR : Final Sector[" + mPathSectorList[mPathSectorListEndIndex - mPathSectorListDirection].mIndex + "](" + mPathSectorList[mPathSectorListEndIndex - mPathSectorListDirection].mMin + "-" + mPathSectorList[mPathSectorListEndIndex - mPathSectorListDirection].mMax + "): Pos: " + transform.position,
                string.Empty, " ! XX", MSC_DBG_MSGLVL);
            }
            else
            {
                BLAZEDU.MSG("MOVED OUT OF SINGLE SECTOR: Pos: " + transform.position, string.Empty, " ! XX", MSC_DBG_MSGLVL);
            }

            BLAZEDU.MSG("     : mCurrentSector[" + mCurrentSector.mIndex + "](" + mCurrentSector.mMin + "-" + mCurrentSector.mMax + "): Pos: " + transform.position,
            string.Empty, string.Empty, MSC_DBG_MSGLVL);

            // An octree lookup is used only to show which sector the position actually falls in.
            PathSectorV01 TmpOctreeSector = null;
            PUTIL.GET_OCTREE_SECTOR(transform.position, ref TmpOctreeSector);
            if (TmpOctreeSector != null)
            {
                BLAZEDU.MSG("     : Octree Sector[" + TmpOctreeSector.mIndex + "](" + TmpOctreeSector.mMin + "-" + TmpOctreeSector.mMax + "): Pos: " + transform.position,
                string.Empty, string.Empty, MSC_DBG_MSGLVL);
            }
        }
    }

    /// <summary>
    /// Debug report for entering a sector off the path.
    /// </summary>
    private void __MSC50()
    {
        if (DBG_MSC1)
        {
            if (mNextUnitSectorIndex != mPathSectorListEndIndex)
            {
                BLAZEDU.MSG("MOVED INTO 'OFF PATH SECTOR' : next Sector[" + mPathSectorList[mNextUnitSectorIndex].mIndex + "](" + mPathSectorList[mNextUnitSectorIndex].mMin + "-" + mPathSectorList[mNextUnitSectorIndex].mMax + "): Pos: " + transform.position,
                string.Empty, " ! XX", MSC_DBG_MSGLVL);
            }

            BLAZEDU.MSG("     : mCurrentSector[" + mCurrentSector.mIndex + "](" + mCurrentSector.mMin + "-" + mCurrentSector.mMax + "): Pos: " + transform.position,
            string.Empty, string.Empty, MSC_DBG_MSGLVL);

            PathSectorV01 TmpOctreeSector = null;
            PUTIL.GET_OCTREE_SECTOR(transform.position, ref TmpOctreeSector);
            if (TmpOctreeSector != null)
            {
                BLAZEDU.MSG("     : Octree Sector[" + TmpOctreeSector.mIndex + "](" + TmpOctreeSector.mMin + "-" + TmpOctreeSector.mMax + "): Pos: " + transform.position,
                string.Empty, string.Empty, MSC_DBG_MSGLVL);
            }
        }
    }

    float MSC_DBG_MSGLVL = 1000;
    bool DBG_MSC1 = false;
    bool DBG_MISC1 = false;
    /// <summary>
    /// Runs after every sector change and jump landing. It speeds up steering-priority recovery and
    /// recomputes jump shortcut candidates from the current position.
    /// </summary>
    public void ENTERED_SECTOR()
    {

        // DRAW SECTOR
        if (DBG_DRAWCURSECTOR)
        {
            __DRAWCURRENTSECTOR();
        }


        if (mMovementDestinationPriority < 1)
        {
            // Recovery here is ×10, so 0.05 becomes 0.5 and 0.2 snaps straight to 1.
            mMovementDestinationPriority *= 10;
            if (mMovementDestinationPriority > 1)
                mMovementDestinationPriority = 1;
        }


        // Shortcut search needs jumping enabled and a path longer than two sectors.
        if (mJumpDistance > 0 && mPathSectorList != null && mPathSectorList.Count > 2)
        {
            PUTIL.PATH_SHORTCUT_SECTORS(
                mPathSectorList,
                mNextUnitSectorIndex,
                mPathSectorListStartIndex,
                mPathSectorListEndIndex,
                mPathSectorListDirection,
                transform.position,
                mPathFindObject.mPathPointList,
                mJumpSectorIndexList
                );

            // The outline shown is the last candidate, which is the one CHECK_SECTOR_JUMP will
            // test.
            if (mJumpSectorIndexList.Count > 0 && DBG_DRAWJUMPSECTOR)
            {
                __DRAWJUMPSECTOR(mPathSectorList[mJumpSectorIndexList[mJumpSectorIndexList.Count - 1]]);
            }

           
        }
    }






    // *************************
    //
    // MOVE END

    public void CEASE_TRAVEL()
    {
        // Debug trace of stopping.
        if (DBG_MOVE2)
            BLAZEDU.MSG(".....>>>", "CEASE_TRAVEL", "      ! o", 1000);

        // The path is voided first, so the destination collapses to the current position.
        VOID_CURRENT_PATH();

        mMoving = false;
        // Sent with default options, so some component on this GameObject must have SetSpeed.
        SendMessage("SetSpeed", 0f);
    }


    /// <summary>
    /// Clamps each axis into the current sector's mMin..mMax box. A unit at x 12 in a sector
    /// spanning x 0..10 moves back to x 10, while y and z are handled the same way independently.
    /// </summary>
    public void CLAMP_TO_SECTOR()
    {
        if (DBG_MOVE2)
        {
            BLAZEDU.MSG("Current Sector[" + mCurrentSector.mIndex + "]" + mCurrentSector.mMin + "-" + mCurrentSector.mMax + ": Transform: " + transform.position + string.Empty,
            "CLAMP_TO_SECTOR", "      ! o", 1000);
        }

        // mCurrentSector must be non-null here; MARK_SECTOR_CHANGE checks that before calling.
        mPositionHolder.x = Mathf.Clamp(transform.position.x, mCurrentSector.mMin.x, mCurrentSector.mMax.x);
        mPositionHolder.y = Mathf.Clamp(transform.position.y, mCurrentSector.mMin.y, mCurrentSector.mMax.y);
        mPositionHolder.z = Mathf.Clamp(transform.position.z, mCurrentSector.mMin.z, mCurrentSector.mMax.z);
        transform.position = mPositionHolder;
    }

    /// <summary>
    /// The point steered at on the current leg. SET_MOVEMENT_POINT and CHECK_SECTOR_JUMP set it,
    /// and voiding the path resets it to the unit's own position.
    /// </summary>
    Vector3 mMovementDestination = Vector3.zero;
    /// <summary>
    /// Reused scratch: it is first the flat offset to the destination, then the per-second velocity
    /// in the steering step.
    /// </summary>
    Vector3 mMovementVector = Vector3.zero;


    /// <summary>
    /// Unlike the steering steps, this stores an unsigned angle (0..180) and keeps the side
    /// separately in mTurningSide.
    /// </summary>
    public void MOVEMENT_DESTINATION_ANGLE()
    {
        // get directional vector to movement destination
        mMovementVector = mMovementDestination - transform.position;
        mMovementVector.y = 0;

        mTurningSide = Vector3.Dot(mMovementVector, transform.right);
        mTurningSide /= Mathf.Abs(mTurningSide);

        Vector3 forward = transform.forward;
        forward.y = 0;
        mTurningAngle = Vector3.Angle(mMovementVector, forward);


        __SMP80();

    }





    // **************************************************
    //
    // PATH FINDING
    //

    const int PATH_STATE_RETURNED = 3;

    /// <summary>
    /// At 1 the destination heading fully drives turning, and below 1 avoidance is in control. It
    /// recovers ×1.5 per awareness scan, ×5 per sector reset and ×10 per sector entry, clamped at
    /// 1.
    /// </summary>
    float mMovementDestinationPriority = 1;
    /// <summary>
    /// The sectors of the adopted cached path, traversed by index in mPathSectorListDirection (+1
    /// or −1); it is null when there is no path.
    /// </summary>
    List<PathSectorV01> mPathSectorList;
    /// <summary>
    /// The index returned by PATH_SECTOR_LIST_INDEXES; the next sector is this plus the direction.
    /// </summary>
    int mPathSectorListIndex = -1;
    int mPathSectorListDirection = -1;
    int mPathSectorListStartIndex = -1;
    /// <summary>
    /// The end index is one step past the final sector in travel direction. Loops run while the
    /// index differs from it, and the final sector is end minus direction. All of these are −1 with
    /// no path.
    /// </summary>
    int mPathSectorListEndIndex = -1;
    [NonSerialized]
    public int mNextUnitSectorIndex = -1;
    [NonSerialized]
    public List<Vector3> mPortalPointList = new List<Vector3>();
    /// <summary>
    /// Reset to the unit's position whenever the path or sector movement is reset.
    /// </summary>
    Vector3 mLeadingPathPoint = Vector3.zero;
    /// <summary>
    /// The sector the unit stands in. Other units targeting this one read it as their target
    /// sector.
    /// </summary>
    public PathSectorV01 mCurrentSector;
    /// <summary>
    /// The sector the path leads to; voiding resets it to the current sector.
    /// </summary>
    public PathSectorV01 mPathTargetSector;
    [NonSerialized]
    public Vector3 mPathDestination;

    /// <summary>
    /// Holds the request state (mState), the start and finish sectors and points, the cached path,
    /// and the path point list.
    /// </summary>
    PathFindObjectV01 mPathFindObject;
    List<Vector3> mPathPointList;

    bool mDeviationActive;
    CharacterController mCharacterController;

    /// <summary>
    /// Only _Start_DEBUG assigns this in this class, using the object tagged Player.
    /// </summary>
    GameObject mCurrentTarget;
    Unit_Controller mCurrentTargetController;
    Mob_Attributes mCurrentTargetAttributes;
    /// <summary>
    /// The target's sector, passed with each path request.
    /// </summary>
    PathSectorV01 mCurrentTargetSector;

    int _mPathRequestCount;
    double _mPathRequestTimeTotal;




    /// <summary>
    /// The path object is created here; the initial sector is the one containing the unit or the
    /// nearest one.
    /// </summary>
    public void Start_PATH()
    {

        mPathFindObject = new PathFindObjectV01(this.transform, Vector3.zero, Vector3.zero, mPathPointList);


        PUTIL.GET_OCTREE_SECTOR_OR_NEAREST(transform.position, ref mCurrentSector);

    }

    bool DBG_PATH1 = false;
    /// <summary>
    /// Runs every 0.1 s unless jumping or without a sector. With no target it voids the path and
    /// returns false. If the target has moved less than 1 unit laterally since the last request, it
    /// returns true without asking again. Otherwise it issues a request; an immediate result is
    /// adopted at once, and a later one is picked up by PERIODIC01_ACTIONS.
    /// </summary>
    public bool UPDATE_MOVEMENT_PATH()
    {
     
        // AP1 only gates the debug output below.
        bool AP1 = DBG_PATH1 && true;
        if (AP1)
        {
            BLAZEDU.MSG("======================================================================UPDATE_MOVEMENT_PATH()=================", string.Empty, string.Empty, 1000);

            PathSectorV01 TmpOctreeSector=null;
            PUTIL.GET_OCTREE_SECTOR(transform.position, ref TmpOctreeSector);
            short tmpOctreeSectorIndex = TmpOctreeSector != null ? TmpOctreeSector.mIndex : (short)-1;

            BLAZEDU.MSG("mCurrentSector[" + mCurrentSector.mIndex + "]" + mCurrentSector.mMin + "-" + mCurrentSector.mMax + " : tnsfm.Pos: " + transform.position +
                " : Octree Sector[" + tmpOctreeSectorIndex + "] ", 
                "UPDATE_MOVEMENT_PATH", "      ! o", 1000);
        }

        // PATH FINDING
        if (mCurrentTarget != null)
        {
            if (AP1) 
                BLAZEDU.MSG("UPDATING Path to TARGET.pos" + mCurrentTarget.transform.position + " mMovementDestination: " + mMovementDestination,
                    "UPDATE_MOVEMENT_PATH", "      ! o", 1000);

            // A target that moved 0.8 units gives 0.64 < 1, so the path is kept.
            if (PUTIL.LATERAL_VECTOR_SQUARED_DISTANCE(mPathDestination, mCurrentTarget.transform.position) < 1)
            {
                if (AP1)
                    BLAZEDU.MSG("TARGET in SAME Position - Path NOT Updated",
                    "UPDATE_MOVEMENT_PATH", "      ! o", 1000);
                return true;
            }

            mPathDestination = mCurrentTarget.transform.position;

            if (AP1)
                BLAZEDU.MSG("UPDATING Path to TARGET: PthTgtPos" + mPathDestination,
                    "UPDATE_MOVEMENT_PATH", "      ! o", 1000);

        }
        else
        {
            if (AP1)
                BLAZEDU.MSG("Nowhere to Go... ",
                    "UPDATE_MOVEMENT_PATH", "      ! o", 1000);

            // Without a target the unit stops planning; the path voids to its own position.
            VOID_CURRENT_PATH(); // when no target: on target arrival
            return false;
        }

      
        // When the target has a Unit_Controller, _Start_DEV returns before setting
        // mCurrentTargetAttributes, so this stays null and the sector captured at start is reused.
        if (mCurrentTargetAttributes != null)
        {
           mCurrentTargetSector = mCurrentTargetAttributes.mCurrentSector;
        }

        // Result 3 (PATH_STATE_RETURNED) means the path was available immediately, for example
        // from a cache.
        if (mPathFindObject.REQUEST_PATH(transform.position, mPathDestination, mCurrentSector, mCurrentTargetSector) == PATH_STATE_RETURNED)
        {
            if (AP1)
                BLAZEDU.MSG("NEW Path Returned Immediately",
                    "UPDATE_MOVEMENT_PATH", "      ! o", 1000);

            // An immediate result replaces the current path without the continuity check.
            ASSUME_NEW_PATH();
            return true;
        }
        else
        {
            // Debug trace shown while waiting for a path.
            if (AP1 && !mMoving)
                BLAZEDU.MSG("AWAITING Path Return, Beginning FILLER movement",
                    "UPDATE_MOVEMENT_PATH", "      ! o", 1000);
        }

        // IF ALREADY AT THE END OF THE PATH (CACHED SHORT PATHS), TRY TO MOVE FORWARD
        if (mNextUnitSectorIndex == mPathSectorListEndIndex)
        {
            // On the final leg while a request is pending, filler movement voids the path and
            // keeps mMoving set.
            FILLER_MOVEMENT();
            return true;
        }


        // False means a request is pending and the unit keeps following its current path.
        return false;

    }

    /// <summary>
    /// Runs when mPathFindObject reports a returned path. The path is looked up in the shared cache
    /// by a key built from the start and finish sectors' region and sector indices. A miss falls
    /// back to filler movement. If the unit has since left the start sector, the new path must
    /// first pass the continuity check against the current one.
    /// </summary>
    public void PATH_REQUEST_RETURNED()
    {

        // The state is cleared first, so this path is handled once even when the lookup fails.
        mPathFindObject.mState = 0; // path returned: back to clean state
        // USE AGGREGATED FIELDS TO LOOKUP PATH
        if (!path_ManagerV01.mCachedPaths.TryGetValue(
             PUTIL.CACHED_PATH_KEY(
             mPathFindObject.mStartSector.mRegion.mIndex,
             mPathFindObject.mStartSector.mIndex,
             mPathFindObject.mFinishSector.mRegion.mIndex,
             mPathFindObject.mFinishSector.mIndex),
             out mPathFindObject.mCachedPath))
        {
            // No cached path for this key, so the unit keeps moving without a path.
            FILLER_MOVEMENT();
            if (DBG_PATH1)
                BLAZEDU.MSG(" !! xx PATH_REQUEST_RETURNED(): CACHED PATH NOT FOUND ( ? AStar Failed ) ");
            return;
        }


        // ========================= IF START OR END POINT SECTORS ARE NOT THE CACHED PATH's START/END ANCHOR PATHS ( REMOVES RETURN ARTIFACTS)
        if (!PUTIL.POINT_INSIDE_SECTOR(mPathFindObject.mStartSector, transform.position))
        {

            if (DBG_PATH1)
            {
                PathSectorV01 TmpOctreeSector = null;
                PUTIL.GET_OCTREE_SECTOR(transform.position, ref TmpOctreeSector);
                short tmpOctreeSectorIndex = TmpOctreeSector != null ? TmpOctreeSector.mIndex : (short)-1;


                BLAZEDU.MSG(" !! xx PATH_REQUEST_RETURNED(): " +
                " mPathFindObject.mStartSector[" + mPathFindObject.mStartSector.mIndex + "]" + mPathFindObject.mStartSector.mMin + "-" + mPathFindObject.mStartSector.mMax + " : tnsfm.Pos: " + transform.position +
                " : Octree Sector[" + tmpOctreeSectorIndex + "] ");
            }
            // A false result means the continuity check has already kept or re-aimed the current
            // path, so the new one is not assumed.
            if (!NEW_OLD_PATH_CONTINUITY(mPathFindObject.mCachedPath.mPathSectorList, mPathFindObject.mFinishSector))
                return;
        }
        // ============================================================================================================================

        ASSUME_NEW_PATH();
    }




    /// <summary>
    /// Called on arrival; it only voids the path.
    /// </summary>
    public void FINALISE_CURRENT_PATH()
    {
        if (DBG_MOVE2)
            BLAZEDU.MSG(".......>>>", "FINALISE_PATH", "    ! o", 1000);
        VOID_CURRENT_PATH();
    }
   

    /// <summary>
    /// Clears the old path and adopts mPathFindObject's result. With a cached path it copies the
    /// list and indices, builds the path points and finds jump candidates. Without one, a failed or
    /// mismatched request has its finish clamped into the current sector, while a same-sector
    /// request keeps its finish. Either way the unit then starts moving toward the first movement
    /// point.
    /// </summary>
    public void ASSUME_NEW_PATH()
    {
        if (DBG_PATH1) 
            BLAZEDU.MSG("      ! oo ASSUME_NEW_PATH(): >>>>>>>>");

        VOID_CURRENT_PATH();
        // Steering priority is partly restored so avoidance does not outlast the old path.
        RESET_SECTOR_MOVEMENT();

        if (mCurrentSector == null)
        {
            if (DBG_PATH1) 
                BLAZEDU.MSG(" !! XXXXXXXX ASSUME_NEW_PATH(): >  mCurrentSector == null !!!! < :");
            // No sector means no path can be anchored, so the unit stays voided.
            return;
        }

        if (mPathFindObject.mCachedPath != null)
        {
            if (DBG_PATH1) BLAZEDU.MSG("      ! oo ASSUME_NEW_PATH(): > CACHED PATH: Start[" + mPathFindObject.mStartSector.mIndex + "]:" + mPathFindObject.mStart + " - Finish[" + mPathFindObject.mFinishSector.mIndex + "]:" + mPathFindObject.mFinish + " < ");

            // ASSIGN NEW PATH && RE-ESTABLISH PATH INDEXES
            mPathSectorList = mPathFindObject.mCachedPath.mPathSectorList;             // MUST BE VALID
            // This fills direction, start and end from the list and the finish sector; the return
            // value anchors the path index.
            mPathSectorListIndex = PUTIL.PATH_SECTOR_LIST_INDEXES( // no need to validate path as mCachedPath is always correct
                mPathFindObject.mCachedPath.mPathSectorList,
                mPathFindObject.mFinishSector,
                ref mPathSectorListDirection,
                ref mPathSectorListStartIndex,
                ref mPathSectorListEndIndex);

            mPathTargetSector = mPathFindObject.mFinishSector;
            // The first sector to enter is one step past the anchor in travel direction.
            mNextUnitSectorIndex = mPathSectorListIndex + mPathSectorListDirection;


            // ASSUME PATH POINT LIST
            PUTIL.SECTOR_PATH_SEGMENT_POINTS(mPathSectorList, mPathSectorListDirection, mPathSectorListStartIndex, mPathFindObject.mStart, mPathFindObject.mFinish, mPathFindObject.mPathPointList);


            // Jump candidates are recomputed for the fresh path.
            if (mJumpDistance > 0 && mPathSectorList != null && mPathSectorList.Count > 2)
            {
                PUTIL.PATH_SHORTCUT_SECTORS(
                    mPathSectorList,
                    mNextUnitSectorIndex,
                    mPathSectorListStartIndex,
                    mPathSectorListEndIndex,
                    mPathSectorListDirection,
                    transform.position,
                    mPathFindObject.mPathPointList,
                    mJumpSectorIndexList
                    );

                if (mJumpSectorIndexList.Count > 0 && DBG_DRAWJUMPSECTOR)
                {
                    __DRAWJUMPSECTOR(mPathSectorList[mJumpSectorIndexList[mJumpSectorIndexList.Count - 1]]);
                }
            }
        }
        else
        {
            // The request counts as failed when the sectors differ or either is missing; with both
            // null the second test catches it.
            if (mPathFindObject.mStartSector != mPathFindObject.mFinishSector ||
                mPathFindObject.mStartSector == null ||
                mPathFindObject.mFinishSector == null)
            {
                if (DBG_PATH1)
                    BLAZEDU.MSG("      ! oo ASSUME_NEW_PATH(): > Path Request FAILED / INVALID < ");

                // CLAMP PATH POINT VALUES TO CLOSEST SECTOR COORDINATE -> UPDATE_PATH WILL HANDLE THE OTHERS
                mPathFindObject.mFinish = PUTIL.MAP_POINT_TO_SECTOR(mPathFindObject.mFinish, mCurrentSector, 1f);
            }
            else if (DBG_PATH1)
                BLAZEDU.MSG("      ! oo ASSUME_NEW_PATH(): > SAME Start/Finish Sectors: Start[" + mPathFindObject.mStartSector.mIndex + "]:" + mPathFindObject.mStart + " - Finish[" + mPathFindObject.mFinishSector.mIndex + "]:" + mPathFindObject.mFinish + " < ");
        }

        // With no cached path this is the request's finish, possibly clamped into the current
        // sector above.
        mPathDestination = mPathFindObject.mFinish;



        mMoving = true;
        // The request state is cleared so PERIODIC01_ACTIONS does not reprocess it.
        mPathFindObject.mState = 0;
        // Sets the first leg's point; on a path this is within the current path sector.
        SET_MOVEMENT_POINT();
        return;
    }

    /// <summary>
    /// Reconciles a newly returned sector list with the one being followed. It walks the current
    /// list from its anchor index while stepping the new list from its own anchor on each matching
    /// sector. Returning true tells PATH_REQUEST_RETURNED to assume the new path outright.
    /// Returning false means this method has kept, backtracked or spliced the path itself.
    /// </summary>
    public bool NEW_OLD_PATH_CONTINUITY(List<PathSectorV01> newSectorList, PathSectorV01 newTargetSector)
    {

        // With no current path there is nothing to reconcile, so the new path is assumed.
        if (mPathSectorList == null)
            return true;


        // CURRENT LIST/STATUS
        int currentSectorListTargetIndex = -1;
        int currentSectorListDirection = -1;
        int currentSectorListStartIndex = -1;
        int currentSectorListEndIndex = -1;
        // Current list geometry is recomputed from mPathTargetSector rather than read from the
        // fields.
        currentSectorListTargetIndex = PUTIL.PATH_SECTOR_LIST_INDEXES(
            mPathSectorList, 
            mPathTargetSector, 
            ref currentSectorListDirection,
            ref currentSectorListStartIndex,
            ref currentSectorListEndIndex);

        // NEW LIST/STATUS
        int newSectorListTargetIndex = -1;
        int newSectorListDirection = -1;
        int newSectorListStartIndex = -1;
        int newSectorListEndIndex = -1;
        newSectorListTargetIndex = PUTIL.PATH_SECTOR_LIST_INDEXES(
            newSectorList,
            newTargetSector,
            ref newSectorListDirection,
            ref newSectorListStartIndex,
            ref newSectorListEndIndex);

        // Logged on every call, unlike the DBG_PATH1 messages.
        BLAZEDU.MSG("#################################### NEW_OLD_PATH_CONTINUITY(): currentSectorListDirection: " + currentSectorListDirection);

        bool deviationFound = false;
        bool currentSectorFound = false;
        // Starts true so the no-match case stays distinguishable through deviationFound.
        bool listsDiverge = true;

        // SEARCH FOR A POINT OF DEVIATION
       
        int ti = currentSectorListTargetIndex;
        // The two cursors start at each list's anchor and move in each list's own direction.
        int tni = newSectorListTargetIndex;

        // The walk stops at the end of the current list, at the end of the new list, at the first
        // mismatch after a matching run, or on reaching the unit's current sector.
        while (ti != currentSectorListEndIndex)
        { 
            // The new list is exhausted, which is handled as divergence below.
            if (tni == newSectorListEndIndex)
                break;

            // check whether sector list section matches
            if (mPathSectorList[ti] == newSectorList[tni])
            {
                // A match advances only the new-list cursor here; the current-list cursor advances
                // at the bottom of the loop.
                deviationFound = true;
                listsDiverge = false;
                tni += newSectorListDirection;
               
            }
            else if (deviationFound == true)
            {
                // found all matching path sectors, lists diverge from here
                listsDiverge = true;
                // A mismatch after a matching run ends the shared stretch.
                break;
            }
         
            // quit checking if current sector is within path
            if (mPathSectorList[ti] == mCurrentSector || (mCurrentSector == null && PUTIL.POINT_INSIDE_SECTOR(mPathSectorList[ti], transform.position)))
            {
                // tni was already advanced past this match, so stepping it back points at the
                // current sector's slot in the new list; a match at new index 5 with direction +1
                // leaves tni at 5.
                currentSectorFound = true;
                // PUSH NEW LIST BACK - IN THE DIRECTION OF OLD
                tni -= newSectorListDirection;
                break;
            }

            // continue...
            ti += currentSectorListDirection;
        }

        // No sector matched at all; the current path is left untouched and the new one is
        // rejected.
        if (!deviationFound)
        {
            if (DBG_PATH1)
                BLAZEDU.MSG("    !! xx NEW_OLD_PATH_CONTINUITY() : New Sector List's Start Sector was NOT Found in Current List");

            PathSectorV01 TmpOctreeSector = null;
            PUTIL.GET_OCTREE_SECTOR(transform.position, ref TmpOctreeSector);
            short tmpOctreeSectorIndex = TmpOctreeSector != null ? TmpOctreeSector.mIndex : (short)-1;

            // Logged without a debug flag, and it reads mCurrentSector.mIndex.
            BLAZEDU.MSG(" ===> New SectorList Start Sector[" + newSectorList[newSectorListStartIndex].mIndex + "] : Current Sector[" + mCurrentSector.mIndex + "] : Octree Sector[" + tmpOctreeSectorIndex + "] ");

            // Dumps the current list's sector indices in travel order.
            int SZ1 = currentSectorListStartIndex;
            while (SZ1 != currentSectorListEndIndex)
            {
                BLAZEDU.MSG("            ------>sector[" + mPathSectorList[SZ1].mIndex + "]");
                SZ1 += currentSectorListDirection;
            }

            // JUST LET UPDATE HAPPEN
            return false;
          
        } /* ---->deviationFound */
        else
        {
            // The unit's sector was never reached along the current list, so the new list is
            // rejected.
            if (ti == currentSectorListEndIndex)
            {
                if (DBG_PATH1)
                    BLAZEDU.MSG("    !! xx NEW_OLD_PATH_CONTINUITY() : Traversed Current Sector List without Encountering Current Sector");
               
                return false;
            }
            // The new list ran out inside the current one, so it is treated as divergence.
            if (tni == newSectorListEndIndex)
            {
                if (DBG_PATH1)
                    BLAZEDU.MSG("    !! xx NEW_OLD_PATH_CONTINUITY() : Moved past New List Destination, which is within Current List");

                listsDiverge = true;

            }

            
        }


       
        // Divergence: the unit reverses along its current list toward the last sector both lists
        // share, and later requests can override this.
        if (listsDiverge)
        {
            if (DBG_PATH1)
                BLAZEDU.MSG("    !! xx NEW_OLD_PATH_CONTINUITY() : LISTS DIVERGE - Backtracking to Last Matching Sector");

            // *** SET PATH EQUAL TO - SECTOR IN LIST WHERE DEVIATION IS FOUND
            // TAKES POSITION CURRENTLY IN SECTOR, PLACES IT BEFORE DEVIATION POINT, 

            mPathSectorListDirection *= -1; // REVERSE
            // After reversing, the index steps once more: index 4 with direction +1 becomes
            // direction −1, index 3, next 2.
            mPathSectorListIndex += mPathSectorListDirection;
            mNextUnitSectorIndex = mPathSectorListIndex + mPathSectorListDirection;

            // tni sits on the first unmatched slot (or past the end), so one step back is the last
            // shared sector.
            mPathTargetSector = newSectorList[tni - newSectorListDirection];
            // The destination is the unit's position pulled into that shared sector.
            mPathDestination = PUTIL.MAP_POINT_TO_SECTOR(transform.position, mPathTargetSector, 1f);
            // The movement point collapses to the current position; the next sector change sets a
            // new one.
            mMovementDestination = transform.position;
       
            mMoving = true;
            RESET_SECTOR_MOVEMENT();

            // The point list and jump candidates are rebuilt for the reversed traversal.
            mPathFindObject.mPathPointList.Clear();

            PUTIL.SECTOR_PATH_SEGMENT_POINTS(mPathSectorList, mPathSectorListDirection, mPathSectorListStartIndex, mPathFindObject.mStart, mPathFindObject.mFinish, mPathFindObject.mPathPointList);


            // Candidates are cleared first because the index space and direction changed.
            mJumpSectorIndexList.Clear();
            if (mJumpDistance > 0 && mPathSectorList != null && mPathSectorList.Count > 2)
            {
                PUTIL.PATH_SHORTCUT_SECTORS(
                    mPathSectorList,
                    mNextUnitSectorIndex,
                    mPathSectorListStartIndex,
                    mPathSectorListEndIndex,
                    mPathSectorListDirection,
                    transform.position,
                    mPathFindObject.mPathPointList,
                    mJumpSectorIndexList
                    );

                if (mJumpSectorIndexList.Count > 0 && DBG_DRAWJUMPSECTOR)
                {
                    __DRAWJUMPSECTOR(mPathSectorList[mJumpSectorIndexList[mJumpSectorIndexList.Count - 1]]);
                }
            }
            
            // ALLOW NEW_PATH REQUEST TO OVERRIDE
            return false;
        }

        // The unit's sector lies on both lists, so the new list can be spliced in at that point.
        if (currentSectorFound)
        {
            if (DBG_PATH1)
                BLAZEDU.MSG("    !! oo NEW_OLD_PATH_CONTINUITY() : LISTS COMPATIBLE - Assuming New List");
            // ASSUME NEW PATH LIST

            // current sector is somewhere within new path
            // set next target index in new path
            if (tni == newSectorListStartIndex)
            {
                // The current sector is the new list's start, so assuming the new path from its
                // beginning is equivalent.
                return true;
            }   
            // The new list is adopted with its own direction and bounds, anchored at the current
            // sector's slot.
            mPathSectorList = newSectorList;
            mPathSectorListDirection = newSectorListDirection;
            mPathSectorListStartIndex = newSectorListStartIndex;
            mPathSectorListEndIndex = newSectorListEndIndex;
            mPathSectorListIndex = tni;
            mNextUnitSectorIndex = mPathSectorListIndex + mPathSectorListDirection;
            // The target is the new list's final sector, one step back from its end index.
            mPathTargetSector = newSectorList[newSectorListEndIndex - newSectorListDirection];


            // As in the divergence branch, the movement point collapses to the current position
            // until the next sector change.
            mMovementDestination = transform.position;


            mMoving = true;

            RESET_SECTOR_MOVEMENT();

            // The point list and jump candidates are rebuilt against the spliced list.
            mPathFindObject.mPathPointList.Clear();

            PUTIL.SECTOR_PATH_SEGMENT_POINTS(mPathSectorList, mPathSectorListDirection, mPathSectorListStartIndex, mPathFindObject.mStart, mPathFindObject.mFinish, mPathFindObject.mPathPointList);


            mJumpSectorIndexList.Clear();
            if (mJumpDistance > 0 && mPathSectorList != null && mPathSectorList.Count > 2)
            {
                PUTIL.PATH_SHORTCUT_SECTORS(
                    mPathSectorList,
                    mNextUnitSectorIndex,
                    mPathSectorListStartIndex,
                    mPathSectorListEndIndex,
                    mPathSectorListDirection,
                    transform.position,
                    mPathFindObject.mPathPointList,
                    mJumpSectorIndexList
                    );

                if (mJumpSectorIndexList.Count > 0 && DBG_DRAWJUMPSECTOR)
                {
                    __DRAWJUMPSECTOR(mPathSectorList[mJumpSectorIndexList[mJumpSectorIndexList.Count - 1]]);
                }
            }

            // ALLOW NEW_PATH REQUEST TO OVERRIDE
            return false;
        }
       
           

        // IF NEITHER ARE TRUE THEN THE PATHS MATCH, JUST LET THE UPDATE_PROCEED
     
        return true;

    }


    /// <summary>
    /// Drops every path index to −1 and collapses all destinations to the unit's current position.
    /// It uses mPathFindObject, so it requires Start_PATH to have run. A jump still in its turning
    /// phase is cancelled, while one already airborne continues to its landing.
    /// </summary>
    public void VOID_CURRENT_PATH()
    {
        mPathSectorList = null;
        mPathSectorListIndex = -1;
        mPathSectorListDirection = -1;
        mPathSectorListStartIndex = -1;
        mPathSectorListEndIndex = -1;
        // With no path, the target sector is wherever the unit stands.
        mPathTargetSector = mCurrentSector;

        mPathDestination = transform.position;
    

        mNextUnitSectorIndex = -1;
        mPortalPointList.Clear();
        

        mMovementDestination = transform.position;
        mLeadingPathPoint = transform.position;

        mPathFindObject.mPathPointList.Clear();
        mJumpSectorIndexList.Clear();
        // Only phase 1 is cancelled; a phase 2 flight keeps its arc.
        if (mJumping == 1)
            mJumping = 0;

    }







    // **************************************************
    //
    // START
    //
    public void Start()
    {
        // The order matters: Start_MOVE seeds positions, Start_PATH creates the path object, and
        // _Start_DEBUG assigns the Player target before _Start_DEV reads that target's sector.
        Start_ATTRIBUTES();
        Start_MOVE();
        Start_JUMP();
        Start_PATH();
        Start_GENERAL();
        _Start_DEBUG();
        _Start_DEV();
    }



    // **************************************************
    //
    // START METHODS
    //
    public void Start_GENERAL()
    {
        // Caches the CharacterController that RequireComponent guarantees is present.
        mCharacterController = this.gameObject.GetComponent("CharacterController") as CharacterController;
    }
    /// <summary>
    /// Currently sets nothing.
    /// </summary>
    public void Start_ATTRIBUTES()
    {

    }
    // **************************************************
    //
    // DEBUG / UPDATE
    //
    bool DBG_UC = false;
    bool DBG_COLL1 = false;

    /// <summary>
    /// Loaded from Resources and used as the template for sector outline objects.
    /// </summary>
    [NonSerialized]
    public GameObject emptyPrefab;
    /// <summary>
    /// Enables the destination line drawn by DEV__DISPLAY_PATH.
    /// </summary>
    bool DBG_DP = false;
    /// <summary>
    /// Loads the outline template and creates two outline objects, one for the current sector and
    /// one for the jump sector. It then picks the Player-tagged object as target when none is set.
    /// </summary>
    public void _Start_DEBUG()
    {
        // PREFABS ----------------
        emptyPrefab = Resources.Load("empty_prefab", typeof(GameObject)) as GameObject;
        // Both outline objects are created even when sector drawing is off.
        mCurrentSectorOutlineGO = (GameObject)Instantiate(emptyPrefab, Vector3.zero, Quaternion.identity);
        mJumpSectorOutlineGO = (GameObject)Instantiate(emptyPrefab, Vector3.zero, Quaternion.identity);


        // DISPLAY PATH
        if (mCurrentTarget == null && GameObject.FindWithTag("Player"))
        {
            // This is the only assignment of mCurrentTarget in this class; without a Player-tagged
            // object the unit has no target and never plans.
            mCurrentTarget = GameObject.FindWithTag("Player");
        }

        if (DBG_DP)
            DEV__DISPLAY_PATH(0);



        // Normalises a time of float.MaxValue to 0.
        if (mLeftPathSectorTime == float.MaxValue)
            mLeftPathSectorTime = 0;


    }
    /// <summary>
    /// Per-frame debug hook that Update calls first.
    /// </summary>
    public void _Update_DEBUG()
    {
       if (mCurrentSector == null && DBG_UC)
            BLAZEDU.MSG("###################### Update(): >  mCurrentSector == null !!!! < :");


        if (DBG_DP)
            DEV__DISPLAY_PATH(1);

    }
 
    // --------- display path vars
    LineRenderer mLineRenderer;
    RaycastHit mRaycasthit;
    /// <summary>
    /// Action 0 adds a LineRenderer to this GameObject and caches it; any other action redraws a
    /// two-point line. The line runs from just above the unit to the ground below
    /// mMovementDestination, or to the destination itself when the ray hits nothing.
    /// </summary>
    public void DEV__DISPLAY_PATH(int action)
    {
        if (action == 0)
        {
            // OPERATE FOR DEVELOPMENT
            LineRenderer lr = this.gameObject.AddComponent<LineRenderer>();
            lr.material = new Material(Shader.Find("Particles/Additive"));
            lr.SetColors(Color.yellow, Color.green);
            lr.SetWidth(0.5f, 0.5f);
            
            mLineRenderer = this.GetComponent<LineRenderer>();

        }
        else
        {
            mLineRenderer.SetVertexCount(2);
            // The line is lifted 1.5 height units so it stays visible above terrain.
            mLineRenderer.SetPosition(0, transform.position + (Vector3.up * NORMAL_TERRAIN_HEIGHT * 1.5f));

            if (Physics.Raycast(mMovementDestination, -Vector3.up, out mRaycasthit))
                mLineRenderer.SetPosition(1, mRaycasthit.point + (Vector3.up * NORMAL_TERRAIN_HEIGHT * 1.5f));
            else
                mLineRenderer.SetPosition(1, mMovementDestination);
        }
    }


    // --------- sector drawing
    GameObject mCurrentSectorOutlineGO;
    /// <summary>
    /// Outline object reused for the jump sector on every redraw.
    /// </summary>
    GameObject mJumpSectorOutlineGO;

    bool DBG_DRAWCURSECTOR = false;
    /// <summary>
    /// When set, sector outlines are redrawn on sector entry and jump candidate changes.
    /// </summary>
    bool DBG_DRAWJUMPSECTOR = false;
    /// <summary>
    /// Outlines the current sector in green.
    /// </summary>
    private void __DRAWCURRENTSECTOR()
    {
        BLAZEDU.DRAW_SECTOR(mCurrentSector, mCurrentSectorOutlineGO, Color.green);
    }
    /// <summary>
    /// Outlines a jump candidate sector in red.
    /// </summary>
    private void __DRAWJUMPSECTOR(PathSectorV01 jumpSector)
    {
        BLAZEDU.DRAW_SECTOR(jumpSector, mJumpSectorOutlineGO, Color.red);
    }

    bool DBG_DEV1 = true;
    /// <summary>
    /// Captures the target's sector once at start, preferring a Unit_Controller and falling back to
    /// Mob_Attributes.
    /// </summary>
    public void _Start_DEV()
    {
        if (mCurrentTarget != null)
        {
            // ----------------------------- CONTROLLER
            mCurrentTargetController = mCurrentTarget.GetComponent<Unit_Controller>();
            if (mCurrentTargetController != null)
            {
                mCurrentTargetSector = mCurrentTargetController.mCurrentSector;
                // Returning here leaves mCurrentTargetAttributes null for unit targets.
                return;
            }

            // ----------------------------- ATTRIBUTES
            mCurrentTargetAttributes = mCurrentTarget.GetComponent<Mob_Attributes>();
            if (mCurrentTargetAttributes != null)
            {
                mCurrentTargetSector = mCurrentTargetAttributes.mCurrentSector;
            }
        }
    }

    /// <summary>
    /// Voids the path and marks the unit as moving with its destination at its own position.
    /// MOVEMENT then ceases travel on the next frame unless a path arrives first.
    /// </summary>
    public void FILLER_MOVEMENT()
    {
        VOID_CURRENT_PATH();
        RESET_SECTOR_MOVEMENT();
        mMoving = true;
    }


    Vector3 mCurrentTargetCheckPosition = Vector3.zero;

    // **************************************************
    //
    // PATH OUTSIDE THE BOUNDS
    //

    public void CORRECT_OUT_OF_SECTOR_MOVEMENT()
    {
     

         // Clamps like CLAMP_TO_SECTOR, with log messages if the clamped point still fails the
         // sector test.
         if (DBG_MISC1) 
            BLAZEDU.MSG("      ! oo CORRECT_OUT_OF_SECTOR_MOVEMENT(): >>>>>>>>>>>");

        // CORRECT POINTS OUTSIDE CURRENT SECTOR
        mPositionHolder.x = Mathf.Clamp(transform.position.x, mCurrentSector.mMin.x, mCurrentSector.mMax.x);
        mPositionHolder.y = Mathf.Clamp(transform.position.y, mCurrentSector.mMin.y, mCurrentSector.mMax.y);
        mPositionHolder.z = Mathf.Clamp(transform.position.z, mCurrentSector.mMin.z, mCurrentSector.mMax.z);
       
        // Logs only; the clamped position is written regardless.
        if (!PUTIL.POINT_INSIDE_SECTOR(mCurrentSector, mPositionHolder))
        {
            BLAZEDU.MSG("#####      ! oo CORRECT_OUT_OF_SECTOR_MOVEMENT(): > 'mPositionHolder' NOT in Current Sector !!! <  ");
        }

        transform.position = mPositionHolder;

        if (!PUTIL.POINT_INSIDE_SECTOR(mCurrentSector, transform.position))
        {
            BLAZEDU.MSG("######      ! oo CORRECT_OUT_OF_SECTOR_MOVEMENT(): > 'transform.position' NOT in Current Sector !!! <  ");
        }
    }



    /// <summary>
    /// Re-anchors the leading point at the unit and restores priority ×5, so 0.05 becomes 0.25.
    /// </summary>
    public void RESET_SECTOR_MOVEMENT()
    {
        mLeadingPathPoint = transform.position;

        if (mMovementDestinationPriority < 1)
        {
            mMovementDestinationPriority *= 5;
            if (mMovementDestinationPriority > 1)
                mMovementDestinationPriority = 1;
        }
    }







    // **************************************************
    //
    // UPDATE()
    //
    // ----- FIXED INTERVALS -----
    float mPeriodic1_interval = 1f;
    /// <summary>
    /// Each tier stores the Time.time of its last run; a tier fires once its interval has passed.
    /// </summary>
    private float mPeriodic1_lastTime = 0;

    float mPeriodic05_interval = 0.5f;
    private float mPeriodic05_lastTime = 0;

    float mPeriodic01_interval = 0.1f;
    private float mPeriodic01_lastTime = 0;



    /// <summary>
    /// The tiers form an else-if chain, so at most one runs per frame, with the longest interval
    /// taking precedence. A due 0.1 s tier therefore waits a frame when the 1 s or 0.5 s tier
    /// fires, and PERIODIC0_ACTIONS runs only on frames where no tier is due.
    /// </summary>
    public void Update()
    {
        _Update_DEBUG();

        // FIXED INTERVAL: 1
        if (Time.time - mPeriodic1_lastTime > mPeriodic1_interval)
        {
            PERIODIC1_ACTIONS();
        }
        // FIXED INTERVAL: 0.5
        else if (Time.time - mPeriodic05_lastTime > mPeriodic05_interval)
        {
            PERIODIC05_ACTIONS();
        }
        // FIXED INTERVAL: 0.1
        else if (Time.time - mPeriodic01_lastTime > mPeriodic01_interval)
        {
            PERIODIC01_ACTIONS();
        }
        // EVERY FRAME
        else
            PERIODIC0_ACTIONS();


        // A jump takes precedence over walking, and MOVEMENT is additionally gated by
        // mExecuteMovement.
        if (mJumping > 0) 
        { 
            JUMPING();
        }
        else if (mMoving && mExecuteMovement) 
        {
            MOVEMENT();
        }


        // Stored after movement, so next frame's portal test sees this frame's end position as the
        // previous one.
        mPrevPosition = transform.position;


    }
    /// <summary>
    /// Once per second it recovers a lost sector from the octree and tests the last jump candidate.
    /// </summary>
    public void PERIODIC1_ACTIONS()
    {
        mPeriodic1_lastTime = Time.time;

        if (mCurrentSector == null)
        {
            PUTIL.GET_OCTREE_SECTOR(transform.position, ref mCurrentSector);
        }

        if (mJumpSectorIndexList.Count > 0)
        {
            CHECK_SECTOR_JUMP();
        }
  
    }
    /// <summary>
    /// Only stamps the time; this tier has no actions.
    /// </summary>
    public void PERIODIC05_ACTIONS()
    {
        mPeriodic05_lastTime = Time.time;
    }
    /// <summary>
    /// The order matters. The path is refreshed first, so an immediate result is adopted in this
    /// tick. A request returned since the last tick is handled next, and avoidance runs last so its
    /// speed and angle adjust the newest path.
    /// </summary>
    public void PERIODIC01_ACTIONS()
    {
        mPeriodic01_lastTime = Time.time;

        // PATH FINDING
        if (mCurrentSector != null && !mOutOfSectorCorrection && mJumping == 0)
        {
            UPDATE_MOVEMENT_PATH();
        }

        // The state may also have been set by the request issued above, so it is handled in the
        // same tick.
        if (mPathFindObject.mState == PATH_STATE_RETURNED)
        {
            
            PATH_REQUEST_RETURNED();
        }



        // Avoidance runs only for a travelling unit.
        if (mMoving)
            NEIGHBOUR_AWARENESS();

    }




    /// <summary>
    /// Runs only on frames where no timed tier is due, and currently does nothing.
    /// </summary>
    public void PERIODIC0_ACTIONS()
    {
    }

}
