/*
 * Drives one enemy in three modes chosen by DataHandler.instance.currentGameMode. In CLASSIC it
 * moves continuously through Rigidbody2D velocity. In TILE and EG it takes one grid step in
 * FixedUpdate whenever speed is nonzero, then resets speed to zero. On Start, outside EG, it
 * creates a warning signal at the field edge the enemy enters from and parents it as a child named
 * "EnemyWarning". While that child exists, the collider is off and classic movement is skipped.
 * Slides redirect the enemy, teleporters move it in EG, leaving the Field trigger destroys it, and
 * Update destroys it once its particle system stops.
 */
using System.Collections;
using UnityEngine;

public class EnemyMovement : MonoBehaviour {
    public Vector2 move;
    public float speed;

    private Rigidbody2D rb2d;
    private ParticleSystem ps;
    private bool wasDown;
    /// <summary>
    /// The (1,1) default is replaced in Start by DataHandler's scale, which multiplies each axis of
    /// every step, velocity and warning offset.
    /// </summary>
    private Vector2 pressPos, scale = new Vector2(1f, 1f);

    public BoxCollider2D gameField;
    public GameObject warningSignal, unsafeSpot;
    /// <summary>
    /// Delay in seconds before the classic-mode warning is removed; Update reuses it when
    /// rescheduling after a pause.
    /// </summary>
    float timeUntilDestroyWarning = 1f;

    private void Start() {
        unsafeSpot.transform.parent.rotation = Quaternion.Euler(0, 0, 0);

        scale = DataHandler.instance.scale;

        rb2d = this.GetComponent<Rigidbody2D>();
        // Expects the first child to carry a ParticleSystem; Update destroys the enemy once that
        // system is no longer alive.
        ps = this.transform.GetChild(0).GetComponent<ParticleSystem>();

        // EG gets no warning and starts with speed 0. TILE gets a warning and also speed 0, so it
        // waits until something sets speed nonzero (movement_tile or a slide). CLASSIC keeps the
        // speed set on the component.
        if (DataHandler.instance.currentGameMode != (int) Entries.EG) {
            warning();
            if (DataHandler.instance.currentGameMode == (int) Entries.TILE) speed = 0;
        } else {
            speed = 0;
        }

        // Besides the per-frame calls from Update, classic movement is also applied once half a
        // second after start.
        if (DataHandler.instance.currentGameMode == (int) Entries.CLASSIC) Invoke("movement_classic", 0.5f);
    }

    private void Update() {

        /*
            COLLIDER
        */

        if (transform.Find("EnemyWarning")) {
            // The collider stays off while the warning child exists, so the enemy cannot collide
            // during the warning; it is switched back on once the child is gone.
            this.GetComponent<Collider2D>().enabled = false;
        } else {
            if (!this.GetComponent<Collider2D>().enabled) this.GetComponent<Collider2D>().enabled = true;
        }


        /*
            CLASSIC MODE
        */

        // destroys warning indicator
        if (DataHandler.instance.currentGameMode == (int) Entries.CLASSIC) {
            // Pausing with a warning present cancels the pending removal. Once unpaused and
            // started, the removal is scheduled again with timeUntilDestroyWarning, and only if
            // none is already pending.
            if (DataHandler.instance.paused && transform.Find("EnemyWarning")) {
                CancelInvoke("DestroyWarning");
            } else if (!DataHandler.instance.paused && DataHandler.instance.started && transform.Find("EnemyWarning") && !IsInvoking("DestroyWarning")) {
                Invoke("DestroyWarning", timeUntilDestroyWarning);
            } else {
                timeUntilDestroyWarning -= Time.deltaTime;
            }
        }

        // game mode choice
        if (DataHandler.instance.currentGameMode == (int) Entries.CLASSIC) {
            movement_classic();
        }

        // destroys enemy on particle end
        if (ps != null) {
            // IsAlive turns false only after emission has ended and every particle has died, so
            // the enemy lingers until its effect finishes.
            if (!ps.IsAlive()) {
                Destroy(this.gameObject);
            }
        } else if (transform.childCount > 0) {
            // If the first child had no ParticleSystem, every child is searched again each frame
            // until one is found.
            ps = transform.GetComponentInChildren<ParticleSystem>();
        }
    }

    private void FixedUpdate() {
        if (DataHandler.instance.currentGameMode == (int) Entries.TILE || DataHandler.instance.currentGameMode == (int) Entries.EG) {
            if (!DataHandler.instance.paused) {
                // In tile modes speed works as a one-shot trigger: any nonzero value produces
                // exactly one step, then it is cleared. Example: tileSize 1, scale (0.5,0.5), move
                // (1,0) gives a step of 0.5 in x.
                if (speed != 0) {
                    // One step is exactly one tile along move, scaled per axis.
                    Vector3 targetPos = transform.position + new Vector3(move.x * scale.x, move.y * scale.y) * DataHandler.instance.tileSize;
                    rb2d.MovePosition(targetPos);
                    speed = 0;
                }

                // checks if player is near
                if (DataHandler.instance.currentGameMode == (int)Entries.TILE) {
                    // Only in TILE is the unsafe marker shown, and only while nearPlayer reports
                    // the player within reach.
                    if (nearPlayer(transform.position)) {
                        unsafeSpot.SetActive(true);
                    } else {
                        unsafeSpot.SetActive(false);
                    }
                }
            }
        }
    }

    private void movement_classic() {
        // While the warning is present this returns before touching velocity, so the body keeps
        // its current velocity.
        if (transform.Find("EnemyWarning")) {
            return;
        }

        if (!DataHandler.instance.paused && DataHandler.instance.started) {
            // Velocity is move scaled per axis, times speed. Example: move (0,-1), scale (1,1),
            // speed 3 gives (0,-3). It is zeroed while paused or not started.
            rb2d.velocity = new Vector2(move.x * scale.x, move.y * scale.y) * speed;
        } else {
            rb2d.velocity = new Vector2();
        }
    }

    private void movement_tile() {
        // If a step is already armed this does nothing. Otherwise it arms one step with speed 1
        // and then removes any warning child.
        if (speed != 0) {
            return;
        } else {
            speed = 1;
        }

        if (speed != 0 && transform.Find("EnemyWarning") != null) Destroy(transform.Find("EnemyWarning").gameObject);
    }

    private void warning() {
        GameObject warning = Instantiate(warningSignal);
        warning.name = "EnemyWarning";

        // The dominant axis of move picks the edge, and ties go to the vertical branch. The
        // warning sits 0.25 (scaled) inside the opposite edge and keeps the enemy's other
        // coordinate. Children 1, 3, 0 and 2 are enabled for left, right, down and up movement.
        if (Mathf.Abs(move.x) > Mathf.Abs(move.y)) {
            if (move.x < 0) {
                warning.transform.position = new Vector2(gameField.bounds.max.x - 0.25f * scale.x, this.transform.position.y);
                warning.transform.GetChild(1).gameObject.SetActive(true);
            } else {
                warning.transform.position = new Vector2(gameField.bounds.min.x + 0.25f * scale.x, this.transform.position.y);
                warning.transform.GetChild(3).gameObject.SetActive(true);
            }
        } else {
            if (move.y < 0) {
                warning.transform.position = new Vector2(this.transform.position.x, gameField.bounds.max.y - 0.25f * scale.y);
                warning.transform.GetChild(0).gameObject.SetActive(true);
            } else {
                warning.transform.position = new Vector2(this.transform.position.x, gameField.bounds.min.y + 0.25f * scale.y);
                warning.transform.GetChild(2).gameObject.SetActive(true);
            }
        }

        // The warning is scaled by the same factors, then parented so that
        // transform.Find("EnemyWarning") locates it.
        warning.transform.localScale = new Vector3(warning.transform.localScale.x * scale.x, warning.transform.localScale.y * scale.y, warning.transform.localScale.z);
        warning.transform.parent = this.transform;

        // In CLASSIC the removal is scheduled here, and Update reschedules it after pauses.
        if (DataHandler.instance.currentGameMode == (int) Entries.CLASSIC) Invoke("DestroyWarning", timeUntilDestroyWarning);
    }

    private void OnTriggerExit2D(Collider2D collision) {
        // Leaving the Field trigger removes the enemy, so enemies that cross the field are cleaned
        // up on exit.
        if (collision.CompareTag("Field")) Destroy(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        // portal
        if (collision.CompareTag("Teleporter") && DataHandler.instance.currentGameMode == (int)Entries.EG) {
            Teleporter tele = collision.GetComponent<Teleporter>();
            if (tele != null) {
                tele.teleport(this.transform);
            } else {
                Debug.LogError(collision.gameObject.name + " doesn't contain 'Teleporter' script.");
            }
        } else if (collision.CompareTag("Field")) {
        // sends enemy to slide
        } else if (collision.CompareTag("Slide")) {
            SlideController slide = collision.GetComponent<SlideController>();
            if (slide != null) {
                // The slide receives the reversed move, the side the enemy arrived from. A zero
                // vector in return means no redirection, and move stays unchanged.
                Vector2 newDirection = slide.sendToDirection(-move);
                if (newDirection != new Vector2()) {
                    move = newDirection;

                    // Rotation follows the new direction: (1,0) gives -180, (-1,0) gives 0, (0,1)
                    // gives -90, and (0,-1) gives 90·(-2)-90 = -270 degrees.
                    if (move.x != 0)
                        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90f * move.normalized.x - 90));
                    else
                        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90f * (move.normalized.y - 1f) - 90));

                    // Setting speed to 1 arms the next tile step in tile modes; in CLASSIC it
                    // becomes the velocity factor.
                    speed = 1;
                }
            }
        }
    }

    /// <summary>
    /// Checks three things in order. A box one tile ahead holding an Enemy returns false at once. A
    /// box two tiles ahead holding the Player returns true. Failing that, two rays of two tiles are
    /// cast along the forward diagonals: move (1,0) uses (1,1) and (1,-1), and move (0,-1) uses
    /// (1,-1) and (-1,-1).
    /// </summary>
    private bool nearPlayer(Vector3 start) {
        float dirX = move.x != 0 ? Mathf.Abs(move.x) / move.x : 0;
        float dirY = move.y != 0 ? Mathf.Abs(move.y) / move.y : 0;

        float tileSize = DataHandler.instance.tileSize;
        bool foundPlayer = false;

        // falses detection if there's an enemy on path
        // presupposed that enemy can't move to the side
        RaycastHit2D[] bcasts = Physics2D.BoxCastAll((Vector2)start + move * scale.x * tileSize, scale * tileSize, 0, new Vector2());
        foreach (RaycastHit2D hit in bcasts) {
            if (hit.collider.CompareTag("Enemy")) {
                return false;
            }
        }

        RaycastHit2D[] bcasts2 = Physics2D.BoxCastAll((Vector2)start + 2 * move * scale.x * tileSize, scale * tileSize, 0, new Vector2());
        foreach (RaycastHit2D hit in bcasts2) {
            if (hit.collider.CompareTag("Player")) {
                foundPlayer = true;
            }
        }

        Vector3 dir = new Vector3(dirX == 0 ? 1 : dirX, dirY == 0 ? 1 : dirY);
        RaycastHit2D[] rcasts = Physics2D.RaycastAll(start, dir, scale.x * DataHandler.instance.tileSize * 2);
        foreach (RaycastHit2D hit in rcasts) {
            if (hit.collider.CompareTag("Player")) {
                foundPlayer = true;
            }
        }

        dir = new Vector3(dirX == 0 ? -1 : dirX, dirY == 0 ? -1 : dirY);
        RaycastHit2D[] rcasts2 = Physics2D.RaycastAll(start, dir, scale.x * DataHandler.instance.tileSize * 2);
        foreach (RaycastHit2D hit in rcasts2) {
            if (hit.collider.CompareTag("Player")) {
                foundPlayer = true;
            }
        }
        return foundPlayer;
    }

    /// <summary>
    /// Stops motion and cancels any pending delayed classic movement. The empty catch swallows the
    /// NullReferenceException that Find(...).gameObject throws when no warning child exists.
    /// </summary>
    public void FreezePhysics() {
        if (rb2d != null) {
            rb2d.velocity = new Vector2();
            CancelInvoke("movement_classic");
        }

        try {
            Destroy(transform.Find("EnemyWarning").gameObject);
        } catch { }
    }

    ///<summary>Destroys warning icon.</summary>
    public void DestroyWarning() {
        if (transform.Find("EnemyWarning")) Destroy(transform.Find("EnemyWarning").gameObject);
    }

    bool isShrinking = false;
    /// <summary>
    /// Multiplies the scale by 0.9 each frame until x falls below 10% of its starting value, then
    /// destroys the enemy. That takes 22 frames, since 0.9^21 ≈ 0.109 but 0.9^22 ≈ 0.098.
    /// </summary>
    public IEnumerator shrink() {
        isShrinking = true;
        Vector3 originalScale = transform.localScale;

        while (transform.localScale.x > 0.1 * originalScale.x) {
            transform.localScale *= 0.9f;

            yield return 0;
        }

        Destroy(this.gameObject);
        yield break;
    }
}
