/*
 * Shows praise pictures over the player's car. FixedUpdate watches speed and in-air rotation,
 * showPraise picks a texture and plays the announcer's praise sound, and OnGUI then draws that
 * texture near the car for one second. Speed praise needs velocity above speedForPraise and five
 * seconds since the last praise of any kind. A flip is armed after half a turn in the air and is
 * praised only on landing without the body touching ground.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PraiseScript : MonoBehaviour
{
    private CarScript2D carscript;
    public Camera cam;
    public Texture[] texPraises;
    public float speedForPraise = 20;

    private Texture currentTexture = null;

    /// <summary>
    /// A type indexes texPraises as type - 1, so backflip, frontflip and speed use entries 0, 1 and
    /// 2.
    /// </summary>
    private int PRAISE_TYPE_NONE = 0;
    private int PRAISE_TYPE_BACKFLIP = 1;
    private int PRAISE_TYPE_FRONTFLIP = 2;
    private int PRAISE_TYPE_SPEED = 3;

    private float startingRotation = 0;
    private float airRotation = 0;
    private float rotRad = 0;
    /// <summary>
    /// Holds the pending flip type. While it is nonzero, rotation tracking pauses until the car
    /// lands.
    /// </summary>
    private int hasFlip = 0;
    private float startTime = 0;

    public void showPraise(int type)
    {
        currentTexture = texPraises[type - 1];
        startTime = Time.time;
        var gameState = (GameStateScript) GetComponent(typeof(GameStateScript));
        gameState.announcer.playSound(gameState.announcer.praiseSound);
    }

    public void OnGUI()
    {
        if (currentTexture != null)
        {
            if (Time.time - startTime < 1)
            {
                var gameState = (GameStateScript) GetComponent(typeof(GameStateScript));
                if (!gameState.isInGame())
                {
                    return;
                }
                carscript = gameState.getCar();
                var praisePos = carscript.myRigidBody.position;
                praisePos.y += 5;
                praisePos.x += 5;
                var screenPos = cam.WorldToScreenPoint(praisePos);
                // Screen y is flipped because GUI space grows downward. Halving by shift centres
                // the texture on a point 5 up and 5 along x from the car.
                GUI.Label(new Rect(screenPos.x - (currentTexture.width >> 1), Screen.height - screenPos.y - (currentTexture.height >> 1), currentTexture.width, currentTexture.height), currentTexture);
            }
            else
            {
                currentTexture = null;
            }
        }
    }

    public void FixedUpdate()
    {
        var gameState = (GameStateScript) GetComponent(typeof(GameStateScript));
        if (!gameState.isInGame())
        {
            return;
        }
        carscript = gameState.getCar();
        if ((carscript.myRigidBody.velocity.magnitude > speedForPraise) && (Time.time - startTime >= 5))
        {
            showPraise(PRAISE_TYPE_SPEED);
        }
        if (hasFlip != 0)
        {
            //doTheFlip
            if (carscript.onGround)
            {
                if (!carscript.onGroundBody)
                {
                    showPraise(hasFlip);
                }
                // Landing clears the flip whether or not it was praised, so touching down on the
                // body earns nothing.
                hasFlip = PRAISE_TYPE_NONE;
                airRotation = 0;
            }
        }
        else
        {
            var forward = carscript.myRigidBody.transform.TransformDirection(Vector3.forward);
            // The heading is the angle of the forward vector in the x-y plane, moved into 0..2π.
            var rot = Mathf.Atan2(forward.x, forward.y);
            if (rot < 0)
            {
                rot += Mathf.PI * 2;
            }
            // The step change is unwrapped across 0/2π. For example, going from rotRad 6.2 to rot
            // 0.1 gives dist 6.1, which becomes 6.2 - (0.1 + 2π) ≈ -0.18.
            var dist = rotRad - rot;
            if (Mathf.Abs(dist) > Mathf.PI)
            {
                if (dist < 0)
                {
                    dist = rotRad + (Mathf.PI * 2) - rot;
                }
                else
                {
                    dist = rotRad - (rot + (Mathf.PI * 2));
                }
            }
            rotRad = rot;
            if (!carscript.onGround)
            {
                airRotation += dist;
                // A summed turn of π either way arms a flip: a positive sum, with the heading
                // falling, counts as a frontflip and a negative one as a backflip.
                if (airRotation >= Mathf.PI)
                {
                    hasFlip = PRAISE_TYPE_FRONTFLIP;
                }
                else if (airRotation <= -Mathf.PI)
                {
                    hasFlip = PRAISE_TYPE_BACKFLIP;
                }
            }
            else
            {
                // The air sum is reset on the ground, so only rotation within a single jump
                // counts.
                startingRotation = rotRad;
                airRotation = 0;
            }
        }
    }
}
