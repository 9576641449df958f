/*
 * Animates the sky backdrop each frame: two lower cloud layers scroll their "_DetailTex" textures
 * along a wind heading that eases toward random targets biased by LEVEL.mLevelWindVector, and one
 * child shifts vertically against the player's vertical movement. Start must find the named
 * children before seeding state from them. Update runs the cloud step only when a
 * DYNAMIC_LATERAL_CLOUDS child exists, then records PLAYER's movement for the next frame.
 */
using UnityEngine;

public class Sky : MonoBehaviour 
{
    Transform mTransform;
    /// <summary>
    /// Shared by every Sky instance; the last Sky whose children include one named SUN sets it.
    /// </summary>
    [System.NonSerialized] public static Transform mSun;
    Vector2 mLowerCloudLayer1_textureOffset = Vector2.zero;
    Vector2 mLowerCloudLayer2_textureOffset = Vector2.zero;
    Vector2 mLowerCloudLayer1_windDirection = Vector2.zero;
    Vector2 mLowerCloudLayer2_windDirection = Vector2.zero;
    /// <summary>
    /// Negative speeds make each texture offset move against its wind heading.
    /// </summary>
    float mLowerCloudLayer1_windSpeed = -0.01f;
    float mLowerCloudLayer2_windSpeed = -0.015f;
    Vector3 mPreviousPlayerPosition;
    Vector3 mPlayerMovementDelta;

    GameObject mDynamicLateralCloudsHolder;
    Vector2 mLowerCloudLayer1_newWindDirection = Vector2.zero;
    Vector2 mLowerCloudLayer2_directionOffset = Vector2.zero;
    Material[] dynamicLowerLateralCloudLayer1_mats;
    Material[] dynamicLowerLateralCloudLayer2_mats;
    /// <summary>
    /// Seconds left in the current wind phase; while it is positive no new heading is picked.
    /// </summary>
    float mWindChangeDuration;
    /// <summary>
    /// Upper limit for the next phase length, 20 seconds for the first phase.
    /// </summary>
    float mWindChangeDuration_upperBound = 20f;
    float mWindChangeSpeed = 0.09f;
    bool mEqualisingNewWindDirection = false;
    [System.NonSerialized] public Transform mVerticallyAdjusted1;
    [System.NonSerialized] public Vector3 mVerticallyAdjusted1_initPosition;
    [System.NonSerialized] public Vector3 mVerticallyAdjusted1_localPosition;
    float mVerticallyAdjusted1_verticalSpeed = 0.048f;
    [System.NonSerialized] public float mPlayerRespawn_verticAdjustcloudSpeedScale = 1.0f;

    void Start()
    {
        // Must run first: the initialisation below reads mVerticallyAdjusted1, which this call
        // fills in.
        INITIALISE_CHILD_OBJECT_REFERENCES();
        INITIALISE_PROPERTIES();
    }

    void Update()
    {
        // DYNAMIC CLOUD LAYERS

        if (mDynamicLateralCloudsHolder != null) 
        {
            UPDATE_DYNAMIC_LATERAL_CLOUDS();
        }

        // Computed after the cloud step, so the vertical adjustment always uses the previous
        // frame's movement.
        mPlayerMovementDelta = PLAYER.mTransform.position - mPreviousPlayerPosition;
        mPreviousPlayerPosition = PLAYER.mTransform.position;
    }

    void INITIALISE_PROPERTIES()
    {
        // Without a player object the previous position stays at zero, so the first delta equals
        // the player's whole position.
        if(LEVEL.mPlayerObject != null)  mPreviousPlayerPosition = PLAYER.mTransform.position;
        DYNAMICCLOUDS__INITIALISATIONS();
    }

    void INITIALISE_CHILD_OBJECT_REFERENCES()
    {
        Transform[] children = GetComponentsInChildren<Transform> ();
        foreach (Transform child in children) 
        {
            // A later child with the same name overwrites an earlier match.
            if (child.name == "SUN")  
            { 
                mSun = child; 
            }
            if(child.name == "verticallyAdjusted_1") { mVerticallyAdjusted1 = child; }
            if(child.name == "DYNAMIC_LATERAL_CLOUDS")  mDynamicLateralCloudsHolder = child.gameObject;
            if(child.name == "dynLowLatClouds_1") dynamicLowerLateralCloudLayer1_mats = child.renderer.materials;
            if(child.name == "dynLowLatClouds_2") dynamicLowerLateralCloudLayer2_mats = child.renderer.materials;
        }
    }

    void UPDATE_DYNAMIC_LATERAL_CLOUDS()
    {
        // CHECK TO SEE IF WE EXIST
        if (dynamicLowerLateralCloudLayer1_mats != null) 
        {
            // Once a phase ends, each frame has an even chance of starting the next, so a new
            // heading follows after a short random wait.
            if(mWindChangeDuration <= 0f && (Random.Range(0f,1f) > 0.5f))
            {
                // A random vector with components in -1..1 plus the level wind, then normalised;
                // e.g. (-0.4, 0.2) plus wind (1, 0) gives (0.6, 0.2), about (0.95, 0.32).
                mLowerCloudLayer1_newWindDirection.x = Random.Range(-1f,1f);
                mLowerCloudLayer1_newWindDirection.y = Random.Range(-1f,1f);
                mLowerCloudLayer1_newWindDirection = mLowerCloudLayer1_newWindDirection + LEVEL.mLevelWindVector;   // augment by LEVEL wind direction
                mLowerCloudLayer1_newWindDirection.Normalize();
                mLowerCloudLayer2_directionOffset.x = Random.Range(-0.2f, 0.2f);
                mLowerCloudLayer2_directionOffset.y = Random.Range(-0.2f, 0.2f);
                // The duration is drawn from the old bound before the bound is redrawn between 5
                // and 120 seconds.
                mWindChangeDuration = Random.Range(1f, mWindChangeDuration_upperBound);
                mWindChangeDuration_upperBound = Random.Range(5f, 120f);
                mWindChangeSpeed = Random.Range(0.01f, 0.1f);
                mEqualisingNewWindDirection = true;
            }

            if(mWindChangeDuration > 0f)
            {
                if (mEqualisingNewWindDirection)
                {
                    // With t = deltaTime * speed, each frame closes a small fraction of the
                    // remaining gap (about 0.0008 at 60 fps and speed 0.05); easing stops when the
                    // phase timer runs out.
                    mLowerCloudLayer1_windDirection = Vector3.Lerp(mLowerCloudLayer1_windDirection, mLowerCloudLayer1_newWindDirection, Time.deltaTime * mWindChangeSpeed);
                    // Layer 2 follows layer 1 plus its random offset and is not normalised.
                    mLowerCloudLayer2_windDirection = mLowerCloudLayer1_windDirection + mLowerCloudLayer2_directionOffset;
                    // Unity's vector == compares approximately, so easing can end once the heading
                    // is close enough.
                    if (mLowerCloudLayer1_windDirection == mLowerCloudLayer1_newWindDirection) mEqualisingNewWindDirection = false;
                }
                mWindChangeDuration -= Time.deltaTime;
            }

            // Offsets accumulate; with heading (1, 0) and dt 0.02, x drops by 0.0002 per frame.
            mLowerCloudLayer1_textureOffset.x += mLowerCloudLayer1_windDirection.x * mLowerCloudLayer1_windSpeed * Time.deltaTime;
            mLowerCloudLayer1_textureOffset.y += mLowerCloudLayer1_windDirection.y * mLowerCloudLayer1_windSpeed * Time.deltaTime;
            dynamicLowerLateralCloudLayer1_mats[0].SetTextureOffset("_DetailTex", mLowerCloudLayer1_textureOffset);
            // A second material, if present, gets double the offset and so scrolls twice as fast.
            if(dynamicLowerLateralCloudLayer1_mats.Length>1) dynamicLowerLateralCloudLayer1_mats[1].SetTextureOffset("_DetailTex", mLowerCloudLayer1_textureOffset * 2.0f);
        }

        // CHECK TO SEE IF WE EXIST
        if (dynamicLowerLateralCloudLayer2_mats != null)
        {
            // Layer 2's heading changes only in the layer 1 block, so without layer 1 materials it
            // keeps its initial value.
            mLowerCloudLayer2_textureOffset.x += mLowerCloudLayer2_windDirection.x * mLowerCloudLayer2_windSpeed * Time.deltaTime;
            mLowerCloudLayer2_textureOffset.y += mLowerCloudLayer2_windDirection.y * mLowerCloudLayer2_windSpeed * Time.deltaTime;
            dynamicLowerLateralCloudLayer2_mats[0].SetTextureOffset("_DetailTex", mLowerCloudLayer2_textureOffset);
        }

        if (mVerticallyAdjusted1 != null) 
        {
            // Moves opposite to the player's vertical delta; a 10 unit rise with scale 1 lowers
            // the child by 0.48.
            mVerticallyAdjusted1_localPosition.y -= (mPlayerMovementDelta.y * mVerticallyAdjusted1_verticalSpeed * mPlayerRespawn_verticAdjustcloudSpeedScale);
            mVerticallyAdjusted1.transform.localPosition = mVerticallyAdjusted1_localPosition;
        }
    }

    void DYNAMICCLOUDS__INITIALISATIONS()
    {
        // Both layers start on the normalised level wind, so clouds drift with it before the first
        // random pick.
        mLowerCloudLayer1_windDirection = LEVEL.mLevelWindVector.normalized;
        mLowerCloudLayer2_windDirection = mLowerCloudLayer1_windDirection;
        if (mVerticallyAdjusted1 != null) 
        {
            mVerticallyAdjusted1_initPosition = mVerticallyAdjusted1.transform.localPosition;
            mVerticallyAdjusted1_localPosition = mVerticallyAdjusted1.transform.localPosition;
        }
    }
}
