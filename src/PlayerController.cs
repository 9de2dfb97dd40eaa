/*
 * Runs the player each frame. It reads one WASD or arrow direction and steps one grid cell through
 * a coroutine unless a wall or door ray blocks the way, turning the flashlight to match. Update
 * also checks whether the enemy lies inside the flashlight cone and paces footstep sounds.
 * Collisions pick up one collectible at a time, and a matching Penta trigger takes it back to
 * unlock the door or the closet, or, for the comb, to load the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.Experimental.Rendering.LWRP;


public class PlayerController : MonoBehaviour
{
    public GameManager gameManager;

    private Rigidbody2D rb;

    /// <summary>
    /// Direction for this frame, cleared at the start of each Update; SetDirection sets at most one
    /// axis, to 1 or -1.
    /// </summary>
    private Vector2 movement;

    private Animator anim;

    public List<GameObject> items = new List<GameObject>();

    // for tile movement
    public float speed = 5f;
    
    /// <summary>
    /// Distance of one step; with speed, a step lasts 1/speed seconds, so a speed of 5 gives 0.2 s.
    /// </summary>
    public float gridSize = 1f;

    private Vector2 startPosition;
    private Vector2 endPosition;
    /// <summary>
    /// Progress of the current step, from 0 at startPosition to 1 at endPosition.
    /// </summary>
    private float t;
    private bool isAlive = true;

    private int count;

    private bool movedToGrid;
    private bool movingToGrid;

    private bool isItemReturned;
    /// <summary>
    /// Together these allow only one pickup at a time, and only a successful delivery resets them.
    /// </summary>
    private bool isCarryingItem;

    private bool isDoor1Open;
    /// <summary>
    /// Set on delivery; while false, touching the matching locked object shows a message.
    /// </summary>
    private bool isDoor2Open;

    // Flashlight related fields
    public Light2D flashlight;
    public Light2D pointLight;

    public Transform flashlightUp;
    public Transform flashlightLeft;
    public Transform flashlightRight;
    public Transform flashlightDown;

    /// <summary>
    /// Cone reach and full spread copied from the flashlight at Start, so later changes to the
    /// light do not affect enemy detection.
    /// </summary>
    private float mRadius;
    private float mAngle;

    public LayerMask wallMask;
    public LayerMask doorMask;

    public LockedDoor lockedDoor;
    public LockedCloset lockedCloset;

    private float walkingTimer = 0.7f;
    private bool canPlayWalkingSound = true;

    // Event that triggers display in ui
    public Action<string, float> displayTextToUI;

    // Enemy related fields
    public Animator enemyAnim;
    public GameObject enemyObj;
    private Enemy mainEnemy;

    // Walking sound
    public AudioSource walkingAS;

    public void Start()
    { 
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();

        rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        rb.interpolation = RigidbodyInterpolation2D.Interpolate;

        movedToGrid = true;
        movingToGrid = false;

        isItemReturned = true;
        isCarryingItem = false;

        isDoor1Open = false;
        isDoor2Open = false;

        ShineFlashlightDown();

        mainEnemy = enemyObj.GetComponent<Enemy>(); 

        mRadius = flashlight.pointLightOuterRadius;
        mAngle = flashlight.pointLightOuterAngle;
    }

    // called once per frame
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        // Tile-by-tile movement logic here....
        movement = Vector2.zero;

        // Once SetStatus(false) is called, as LoseScript does, input, enemy sighting and footsteps
        // all stop.
        if (isAlive)
        {

            // Checked in the order left, right, up, down, so only one wins: holding A and W gives
            // (-1, 0) and never a diagonal.
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                SetDirection(-1, 0);
            else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                SetDirection(1, 0);
            else if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
                SetDirection(0, 1);
            else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
                SetDirection(0, -1);

            // make a raycast  
            var ray = new Ray(transform.position, movement);


            // test ray
            Debug.DrawRay(ray.origin, ray.direction);

            // Add to ray.origin (transform.position) vector2 then  

            Vector2 dif = new Vector2(0, -0.51f);

            // check status for layer of wall 
            // if hit something don't update animation
            if (!Physics2D.Raycast((Vector2)ray.origin + dif, ray.direction, 0.55f, wallMask) && 
                !Physics2D.Raycast((Vector2)ray.origin + dif, ray.direction, 0.55f, doorMask))
            {
                // Both rays start 0.51 below the position and reach 0.55 units, so a wall or door
                // just ahead blocks the step.
                UpdateAnimation();
            } else 
            {
                // When player hits the wall, we only update animation direction
                if (movement != Vector2.zero) 
                {
                    // Blocked: face and animate toward the wall and turn the flashlight, without
                    // moving.
                    anim.SetFloat("moveX", movement.x);
                    anim.SetFloat("moveY", movement.y);
                    anim.SetBool("isMoving", true);

                    if (movement.x == 1) 
                    {
                        ShineFlashlightRight();
                    } else if (movement.x == -1) 
                    {
                        ShineFlashlightLeft();
                    } else if (movement.y == 1) 
                    {
                        ShineFlashlightUp();
                    } else 
                    {
                        ShineFlashlightDown();
                    }
                }
            }


            // direction player to enemy's position

            Vector3 targetDir = enemyObj.transform.position - transform.position;

            Debug.DrawRay(transform.position, targetDir.normalized);

            // cast a ray to forward direction of flashlight
            Vector3 forwardDir = flashlight.transform.up;
            // With the rotations set by the ShineFlashlight methods, the light's local up is the
            // beam axis: 0 degrees up, 90 left, 180 down, 270 right.
            Debug.DrawRay(transform.position, forwardDir);

            float sqrDistance = targetDir.sqrMagnitude;
            // Vector3.Angle returns the full angle from the beam axis, 0 to 180, and the light's
            // outer angle is the whole spread of the cone, so it is compared with half of it.
            float Angle = Vector3.Angle(targetDir, forwardDir);

            // Squared lengths avoid a square root. Example: with radius 5 and spread 60, an enemy
            // 4 away (16 <= 25) and 25 degrees off the axis (<= 30) is seen.
            if (mRadius * mRadius >= sqrDistance && Angle <= mAngle / 2)
            {
                mainEnemy.IsSeen();
            }
            else
            {
                mainEnemy.UnSeen();
            }

            // resetting walkingtimer and play flag

            if (walkingTimer <= 0)
            {
                // The reset runs before the play check, so once 0.7 s has run out, a held key
                // restarts the sound on the same frame.
                walkingTimer = 0.7f;
                canPlayWalkingSound = true;
            }

            // play walking sound when moving
            if (canPlayWalkingSound && movement != Vector2.zero) 
            {
                canPlayWalkingSound = false;
                walkingAS.Play();
            } 

            if (!canPlayWalkingSound)
            {
                walkingTimer -= Time.deltaTime;
            }

        }

    }

    /// <summary>
    /// Called only when the way ahead is clear. It starts a step if a direction is held and no step
    /// is running; otherwise it stops the walk animation once the player is idle.
    /// </summary>
    public void UpdateAnimation()
    {
        // if player goes to direction update character animation and move it to gridded position
        if (movement != Vector2.zero && movedToGrid && !movingToGrid)
        {
            // change direction player is looking at
            if (movement.x == 1)
            {
                ShineFlashlightRight();
            }
            else if (movement.x == -1)
            {
                ShineFlashlightLeft();
            }
            else if (movement.y == 1)
            {
                ShineFlashlightUp();
            }
            else
            {
                ShineFlashlightDown();
            }

            // Set before starting the coroutine so the next frame's call cannot start a second
            // step.
            movingToGrid = true;
            StartCoroutine(Move());           
        }
        else
        {
            if (!movingToGrid)
            {
                // Left alone during a step, so the walk animation runs to the end of the cell even
                // if the key is released.
                anim.SetBool("isMoving", false);
            }
        }
    }

    /// <summary>
    /// Moves exactly one cell: from (2, 3) moving right with gridSize 1, it ends at (3, 3). The
    /// target is fixed here, so changing keys mid-step does not alter it.
    /// </summary>
    private IEnumerator Move()
    {
        startPosition = transform.position;
        // Calculate end position, with respect of gridsize, direction and movement speed
        endPosition = new Vector2(startPosition.x + movement.x * gridSize, startPosition.y + movement.y * gridSize);
        
        // Reset t
        t = 0;

        Vector2 dir = movement;

        // Update animations
        anim.SetFloat("moveX", dir.x);
        anim.SetFloat("moveY", dir.y);
        anim.SetBool("isMoving", true);

        while(t < 1)
        {
            // With speed 5 at 60 fps, t grows about 0.083 per frame and reaches 1 in 12 frames.
            // The clamp makes the last Lerp land exactly on endPosition, which the equality check
            // relies on.
            t += Time.deltaTime * speed;
            if(t >= 1)
            {
                t = 1;
            }

            transform.position = Vector2.Lerp(startPosition, endPosition, t);

            if ((Vector2) transform.position == endPosition)
            {
                // Successfully reached grid
                movedToGrid = true;
                movingToGrid = false;

                // Ends the step; this also stops any other coroutine started on this component.
                StopAllCoroutines();
            }

            yield return null;
        }
    }

    private void SetDirection(float x, float y)
    {
        movement.x = x;
        movement.y = y;
    }

    public void OnCollisionEnter2D(Collision2D other)
    {
        // Picks up only a Collectible, and only with empty hands and fewer than three deliveries;
        // the object is hidden and kept in items, not destroyed.
        if (other.gameObject.tag == "Collectible" && isItemReturned && !isCarryingItem && count < 3)
        {
            other.gameObject.SetActive(false);
            items.Add(other.gameObject);
            isCarryingItem = true;
            isItemReturned = false;

            FindObjectOfType<AudioManager>().Play("Pickup");
            gameManager.EnemyGenerator(this.transform.position + new Vector3(3f, 0, 0));
        }
    }

    // Assuming the player has overall two flasklight.
    private void ShineFlashlightDown()
    {
        // Flashlight always goes upward direction, no matter where the target is,
        flashlight.transform.position = flashlightDown.position;
        // Each ShineFlashlight method moves both lights to that side's anchor and rotates the cone
        // about z.
        flashlight.transform.rotation = Quaternion.Euler(0, 0, 180);

        pointLight.transform.position = flashlightDown.position;
    }

    private void ShineFlashlightLeft()
    {
        flashlight.transform.position = flashlightLeft.position;
        flashlight.transform.rotation = Quaternion.Euler(0, 0, 90);

        pointLight.transform.position = flashlightLeft.position;
    }

    private void ShineFlashlightRight()
    {
        flashlight.transform.position = flashlightRight.position;
        flashlight.transform.rotation = Quaternion.Euler(0, 0, 270);

        pointLight.transform.position = flashlightRight.position;
    }

    private void ShineFlashlightUp()
    {
        flashlight.transform.position = flashlightUp.position;
        flashlight.transform.rotation = Quaternion.Euler(0, 0, 0);

        pointLight.transform.position = flashlightUp.position;
    }

    public void SetStatus(bool val) 
    {
        isAlive = val;
    }

    public bool GetStatus() {
        return isAlive;
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // A delivery needs a carried item; items[0] is that item, and its name picks the branch.
        if (other.gameObject.tag == "Penta" && isCarryingItem) {
            // ToString of a Unity object includes its name, so the trigger must share the item's
            // name, e.g. a Penta trigger named Knife for the Knife.
            if (items[0].name == "Knife" && items[0].ToString() == other.gameObject.ToString())
            {
                other.gameObject.GetComponent<SpriteChanger>().ChangeSprite();   // Change the penta sprite

                items.Clear();
                isCarryingItem = false;
                isItemReturned = true;
                count += 1;
                isDoor1Open = true;

                lockedDoor.unLock();

            } else if (items[0].name == "Picture" && items[0].ToString() == other.gameObject.ToString())
            {
                other.gameObject.GetComponent<SpriteChanger>().ChangeSprite();

                items.Clear();
                isCarryingItem = false;
                isItemReturned = true;
                count += 1;
                isDoor2Open = true;

                lockedCloset.unLock();
            } else if (items[0].name == "Comb" && items[0].ToString() == other.gameObject.ToString())
            {
                other.gameObject.GetComponent<SpriteChanger>().ChangeSprite();
                items.Clear();

                isCarryingItem = false;
                isItemReturned = true;
                count += 1;

                FindObjectOfType<AudioManager>().Play("Death"); // plays suspense music at the beginning before the ending scene
                // Delivering the comb loads the next scene in build order.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex+1);
            }
        }

        // Shows a two-second message for a door or closet not yet opened by delivery; Invoke needs
        // a subscriber, which UI_manager adds in its Start.
        if (other.tag == "Locked") {
            if (other.name == "LockedDoor" && !isDoor1Open)
            {
                // We invoke event after checking status here
                displayTextToUI.Invoke("Door is locked", 2);
            } 
            else if (other.name == "LockedCloset" && !isDoor2Open)
            {
                displayTextToUI.Invoke("Closet is locked", 2);
            }
        }
    }
}
