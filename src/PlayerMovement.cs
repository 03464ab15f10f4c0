using UnityEngine;

/// <summary>
/// The player. A swipe sets move: in classic mode it runs that way inside the play field, in tile and
/// level mode each swipe is one tile, after which every enemy and every PlayerClone takes its own step.
/// </summary>
public class PlayerMovement : MonoBehaviour {
    public Vector3 move, lastMove;
    public Rigidbody2D rb2d;
    public bool canMove = true;
    public bool dead;
    // Crystals picked up in this run or level; in classic and tile mode it is also the score.
    public int collected;
    public float speed;
    public GameManager gameManager;

    private Vector2 pressPos;
    private bool stepped;

    // A new run waits for its first swipe.
    private void Start() {
        rb2d = GetComponent<Rigidbody2D>();
        DataHandler.instance.started = false;
        DataHandler.instance.collected = 0;
    }

    private void Update() {
        // The clones wait for the player's step before they take the next one.
        if (stepped) {
            stepped = false;
            foreach (PlayerClone clone in gameManager.GetComponent<LevelManager>().level.GetComponentsInChildren<PlayerClone>()) clone.playerDone();
        }

        if (!canMove || DataHandler.instance.paused || Input.touchCount == 0) return;

        // A swipe goes along its longer axis; the first one of a run starts it.
        Touch t = Input.touches[0];
        if (t.phase == TouchPhase.Began) {
            pressPos = t.position;
        } else if (t.phase == TouchPhase.Ended && Vector2.Distance(pressPos, t.position) > 10f) {
            Vector2 swipe = t.position - pressPos;
            Vector3 direction = Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y) ? new Vector3(Mathf.Sign(swipe.x), 0) : new Vector3(0, Mathf.Sign(swipe.y));
            DataHandler.instance.started = true;

            if (DataHandler.instance.currentGameMode == (int)Entries.CLASSIC) move = direction;
            else move = Vector3.Scale(direction, DataHandler.instance.scale) * DataHandler.instance.tileSize;
        }
    }

    private void FixedUpdate() {
        DataHandler data = DataHandler.instance;

        if (data.currentGameMode == (int)Entries.CLASSIC) {
            if (data.started && !data.paused) rb2d.velocity = new Vector2(move.x * data.scale.x, move.y * data.scale.y) * speed;
            else rb2d.velocity = new Vector2();
            transform.position = insideField(transform.position);
            return;
        }

        if (move == new Vector3()) return;

        // One tile, by PlayerClone's rules: a wall, or a slide that refuses this side, keeps the player
        // where it is, and so does the edge of the play field in tile mode.
        Vector3 target = snapToGrid(transform.position + move);
        if (data.currentGameMode == (int)Entries.TILE) target = snapToGrid(insideField(target));
        foreach (Collider2D c in Physics2D.OverlapAreaAll(target, target)) {
            if (c.CompareTag("Wall") || (c.CompareTag("Slide") && c.GetComponent<SlideController>().sendToDirection(-move) == new Vector2())) {
                target = transform.position;
            }
        }

        lastMove = target - transform.position;
        move = new Vector3();
        stepped = data.currentGameMode == (int)Entries.EG;
        if (lastMove == new Vector3()) return;
        rb2d.MovePosition(target);

        // Every enemy steps with the player; movement_tile is private, so only a message reaches it.
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) enemy.SendMessage("movement_tile");
        if (data.currentGameMode == (int)Entries.EG) gameManager.GetComponent<LevelManager>().playerMoved();
    }

    private Vector3 insideField(Vector3 position) {
        Bounds field = gameManager.gameField.bounds, own = GetComponent<Collider2D>().bounds;
        return new Vector3(
            Mathf.Clamp(position.x, field.min.x + own.extents.x, field.max.x - own.extents.x),
            Mathf.Clamp(position.y, field.min.y + own.extents.y, field.max.y - own.extents.y),
            position.z);
    }

    /// <summary>
    /// The nearest tile centre; tiles are tileSize times scale wide, with one centred on the origin.
    /// </summary>
    public Vector3 snapToGrid(Vector3 position) {
        Vector2 tile = DataHandler.instance.scale * DataHandler.instance.tileSize;
        return new Vector3(Mathf.Round(position.x / tile.x) * tile.x, Mathf.Round(position.y / tile.y) * tile.y, position.z);
    }

    public void snapToGrid() {
        transform.position = snapToGrid(transform.position);
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (dead) return;
        DataHandler data = DataHandler.instance;

        if (collision.CompareTag("Collectible")) {
            // Deactivated, not destroyed: GameManager places it anew, LevelManager counts the inactive ones.
            collision.gameObject.SetActive(false);
            collected++;
            if (data.currentGameMode != (int)Entries.EG) data.collected++;
        } else if (collision.CompareTag("Goal") && data.currentGameMode == (int)Entries.EG && gameManager != null) {
            canMove = false;
            gameManager.GetComponent<LevelManager>().evaluateScore();
            gameManager.showLevelCompletion();
        } else if (collision.CompareTag("Enemy")) {
            die(collision.gameObject);
        }
    }

    private void die(GameObject hitBy) {
        DataHandler data = DataHandler.instance;
        dead = true;
        enabled = false;
        data.started = false;
        rb2d.velocity = new Vector2();
        Camera.main.GetComponent<CameraShaker>().shakeCamera();

        // The enemies stop; all but the one that hit shrink away, after which GameManager opens the
        // game-over panel, as the spawner holds one child.
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
            EnemyMovement e = enemy.GetComponent<EnemyMovement>();
            e.FreezePhysics();
            if (enemy != hitBy) e.StartCoroutine(e.shrink());
        }

        if (data.currentGameMode == (int)Entries.EG) return;

        // The score is kept per difficulty, as "classic_2"; the run's crystals go to the currency.
        string mode = data.intModeToStr(data.currentGameMode);
        mode += "_" + (int)PlayerPrefs.GetFloat("difficulty_" + mode, 1);
        data.setLastScore(collected, mode);
        data.setNewHighScore(collected, mode);
        data.addCurrency(data.collected);
        data.saveData();
    }

    /// <summary>
    /// A level with restricted moves has run out of them: the player is dead and stops.
    /// </summary>
    public void outOfMoves() {
        dead = true;
        enabled = false;
        rb2d.velocity = new Vector2();
    }
}
