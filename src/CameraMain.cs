/*
 * Drives a chase camera that follows the rigidbody in body during physics steps, pulling back as
 * speed rises and easing a height offset toward the terrain near the target. Update finds the
 * GameStateScript and, outside the result screen, cycles cameraIndex with the C key; FixedUpdate
 * reads that index to choose the default framing or a fixed extra offset. getTerrainHeight casts
 * down past every layer but WaterLevel and feeds both the height offset and a floor that keeps the
 * camera 1.5 units above ground. setCheckPoint keeps the current and previous checkpoint
 * transforms.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CameraMain : MonoBehaviour
{
    public Rigidbody body;
    public float distance = 10;
    public float heightDifference = 0;
    public float heightDamping = 2;
    public float rotationDamping = 3;
    private Vector3 lookatTarget;
    public float rotationAngleAdd = 0;
    public float distanceAdd = 0;
    public bool isFixed = false;
    private Vector3 pos = new Vector3(3, 0.2f, 3);
    private Vector3 posFix = new Vector3(0, 0.2f, 0.8f);
    private Vector3 posFixHeight = new Vector3(0, 0, 0);
    public Vector3 posAdd = new Vector3(0, 0, 0);
    public bool useHeightFix = true;
    private Vector3 lookAt = new Vector3(-3, 4, 0);
    private Vector3 lookAtFix = new Vector3(-0.35f, 0.1f, 0);
    private Vector3 lookAtFixHeight = new Vector3(0, 1, 0);
    /// <summary>
    /// These are blend weights for per-step exponential smoothing. A weight of 0.04 moves distance
    /// 4% of the way to its goal each step, and 0.01 moves heightDifference 1%.
    /// </summary>
    private double DISTANCE_SCALE_SPEED = 0.04f;
    private double HEIGHT_DIFFERENCE_SCALE_SPEED = 0.01f;
    /// <summary>
    /// These bound the terrain-minus-target height gap before it is smoothed.
    /// </summary>
    private double MAX_HEIGHT_DIFFERENCE = 5;
    private double MIN_HEIGHT_DIFFERENCE = -20;

    private int cameraIndex = 0;

    /// <summary>
    /// These are offsets added to the target position per cameraIndex. Entry 0 is not read, because
    /// index 0 builds its own offset from distance.
    /// </summary>
    private Vector3[] posExtraCameras = new Vector3[] {Vector3.zero, new Vector3(3, 1, 10), new Vector3(6, 15, 20)};

    private GameStateScript gameState;
    private float currentDistance = 20;
    public Transform checkPoint;
    public Transform checkPointLast;

    /// <summary>
    /// A repeat call with the same transform returns early, so checkPointLast is not overwritten
    /// with the current checkpoint.
    /// </summary>
    public void setCheckPoint(Transform t)
    {
        if (t == checkPoint)
        {
            return;
        }
        checkPointLast = checkPoint;
        checkPoint = t;
    }

    public void Update()
    {
        if (gameState == null)
        {
            var objects = FindObjectsOfType(typeof(GameStateScript));
            if (objects.Length > 0)
            {
                gameState = (GameStateScript) objects[0];
            }
        }
        if (!gameState.isInResultScreen() && (Input.GetKeyDown(KeyCode.C)))
        {
            // The index wraps over the three entries: 0, 1, 2, then 0 again.
            cameraIndex = (cameraIndex + 1) % posExtraCameras.Length;
            Debug.Log("camera " + cameraIndex);
        }
    }

    public void FixedUpdate()
    {
        if (!body)
        {
            return;
        }
        var target = body.transform;
        // The fixed mode only turns the camera toward the target and never moves it.
        if (isFixed)
        {
            lookatTarget = new Vector3(target.position.x, target.position.y, target.position.z);
            transform.LookAt(lookatTarget);
            return;
        }
        var v = body.velocity.magnitude;
        // Speed is scaled into 0..1. At 20 units/s, v is 0.6, so wantedDistance is 18 + 10.8 +
        // distanceAdd = 28.8 + distanceAdd, and v reaches 1 at about 33 units/s.
        v *= 0.03f;
        if (v < 0)
        {
            v = 0;
        }
        if (v > 1)
        {
            v = 1;
        }
        var wantedDistance = 18 + (18 * v) + distanceAdd;
        var wantedDistanceFix = 15 - (13 * (1 - v));
        // For example, going from distance 18 toward 28.8 gives 28.8*0.04 + 18*0.96 = 18.432 on
        // the next step.
        distance = (float) ((wantedDistance * DISTANCE_SCALE_SPEED) + (distance * (1 - DISTANCE_SCALE_SPEED)));
        var actualHeight = target.position.y;
        // The terrain is sampled 7 units toward negative x of the target, not directly beneath it.
        var terrainHeight = getTerrainHeight(target.position.x - 7, target.position.z);
        // The value is positive when the ground there lies above the car, and is clamped to
        // -20..5.
        var wantedHeightDifference = terrainHeight - actualHeight;
        if (wantedHeightDifference < MIN_HEIGHT_DIFFERENCE)
        {
            wantedHeightDifference = (float) MIN_HEIGHT_DIFFERENCE;
        }
        else if (wantedHeightDifference > MAX_HEIGHT_DIFFERENCE)
        {
            wantedHeightDifference = (float) MAX_HEIGHT_DIFFERENCE;
        }
        if (useHeightFix)
        {
            heightDifference = (float) ((wantedHeightDifference * HEIGHT_DIFFERENCE_SCALE_SPEED) + ((1 - HEIGHT_DIFFERENCE_SCALE_SPEED) * heightDifference));
        }
        else
        {
            heightDifference = 0;
        }
        var wantedPos = target.position;
        if (cameraIndex == 0)
        {
            // posFixHeight is all zero, so the height terms add nothing. At distance 20 the offset
            // is x + 3, y + 0.2 + 4 = 4.2 and z + 3 + 16 = 19, plus posAdd.
            wantedPos.x += (pos.x + (distance * posFix.x)) + (Mathf.Abs(posFixHeight.x * heightDifference) * -1);
            wantedPos.y += (pos.y + (distance * posFix.y)) + (Mathf.Abs(posFixHeight.y * heightDifference) * -1);
            wantedPos.z += (pos.z + (distance * posFix.z)) + Mathf.Abs(posFixHeight.z * heightDifference);
            wantedPos += posAdd;
        }
        else
        {
            wantedPos.x += posExtraCameras[cameraIndex].x;
            wantedPos.y += posExtraCameras[cameraIndex].y;
            wantedPos.z += posExtraCameras[cameraIndex].z;
        }
        var position = transform.position;
        // Each axis eases differently. Z lerps by 2*fixedDeltaTime and x closes 8*fixedDeltaTime
        // of its gap, which at a 0.02 s step is 4% and 16%, while y snaps straight to the goal.
        position.z = Mathf.Lerp(transform.position.z, wantedPos.z, 2 * Time.fixedDeltaTime);
        transform.position = position;
        position = transform.position;
        position.x = transform.position.x + ((wantedPos.x - transform.position.x) * Time.fixedDeltaTime * 8);
        transform.position = position;
        position = transform.position;
        position.y = wantedPos.y;
        transform.position = position;
        // After the y snap, the camera is lifted to 1.5 above the terrain under its own x and z.
        var cameraTerrainHeight = getTerrainHeight(transform.position.x, transform.position.z);
        if (transform.position.y < (cameraTerrainHeight + 1.5f))
        {
            position = transform.position;
            position.y = cameraTerrainHeight + 1.5f;
            transform.position = position;
        }
        // The aim x is measured from the camera, while y and z come from the target. At distance
        // 20 the aim is camera x - 3 - 7, and target y + 4 + 2 + heightDifference.
        lookatTarget.x = (transform.position.x + lookAt.x) + (lookAtFix.x * distance) + (lookAtFixHeight.x * heightDifference);
        lookatTarget.y = (target.position.y + lookAt.y) + (lookAtFix.y * distance) + (lookAtFixHeight.y * heightDifference);
        lookatTarget.z = (target.position.z + lookAt.z) + (lookAtFix.z * distance) + (lookAtFixHeight.z * heightDifference);
        transform.LookAt(lookatTarget);
    }

    private float getTerrainHeight(float x, float z)
    {
        // The ray starts at y 2000 and reaches 4000 down, so it finds surfaces between y 2000 and
        // -2000. The mask excludes only the WaterLevel layer.
        RaycastHit[] hits = Physics.RaycastAll(new Vector3(x, 2000, z), Vector3.down, 4000, ~(1 << LayerMask.NameToLayer("WaterLevel")));
        if (hits.Length > 0)
        {
            // Hits come in no order, so the lowest surface is looked for; -2000 means no ground
            // was found.
            var lowest = hits[0].point.y;
            foreach (var hit in hits)
            {
                lowest = Mathf.Min(lowest, hit.point.y);
            }
            return lowest;
        }
        return -2000;
    }
}
