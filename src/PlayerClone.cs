using UnityEngine;

/// <summary>
/// Tile-mode copy of the player that takes one step per move, then waits for playerDone.
/// </summary>
public class PlayerClone : PlayerMovement {
    private void FixedUpdate() {
        if (DataHandler.instance.currentGameMode >= (int)Entries.TILE && DataHandler.instance.currentGameMode <= (int)Entries.EG) {

            // The step is taken first. Then the target tile is checked, and the step is undone if
            // an enemy, a wall or a closed slide is there.
            if (move != new Vector3()) {
                rb2d.MovePosition(transform.position + move);
                lastMove = move;

                bool move_state = true, wall = false;
                GameObject slide = null;

                // if can't move
                Vector3 worldPos = snapToGrid(transform.position + move);
                Collider2D[] colliders;

                // A zero-size area gives a point test at the centre of the target tile.
                colliders = Physics2D.OverlapAreaAll(worldPos, worldPos);

                // enemy
                foreach (var other in colliders) {
                    if (other.gameObject.CompareTag("Enemy")) {
                        // An enemy on the target tile blocks the step, as a wall does.
                        move_state = false;
                    } else if (other.gameObject.CompareTag("Wall")) {
                        wall = true;
                    } else if (other.gameObject.CompareTag("Slide")) {
                        slide = other.gameObject;
                    }
                }

                // wall or enemy stops movement
                if (wall || !move_state) {
                    rb2d.MovePosition(transform.position);
                    lastMove = new Vector3();
                } else if (slide != null) {
                    Vector2 newDirection = slide.GetComponent<SlideController>().sendToDirection(-move);
                    // A zero direction means the slide does not take entry from this side.
                    if (newDirection == new Vector2()) {
                        rb2d.MovePosition(transform.position);
                        lastMove = new Vector3();
                    }
                }

                // snaps to grid
                snapToGrid();

                // waits for the player before moving again
                move = new Vector3();
                // No new input is taken until playerDone sets canMove again.
                canMove = false;
            }

            snapToGrid();
        }
    }

    public void playerDone() {
        canMove = true;
    }
}
