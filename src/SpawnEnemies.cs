using UnityEngine;

/// <summary>
/// Sends the enemies of classic and tile mode in from the edges of the play field, as its children, the
/// more often the harder the stored difficulty. Level mode brings its own enemies.
/// </summary>
public class SpawnEnemies : MonoBehaviour {
    public GameObject enemyRenderer, enemyPrefab;
    public BoxCollider2D gameField;
    public float timeBetweenEnemies = 2f;

    private float timeUntilNextEnemy;

    private void Update() {
        DataHandler data = DataHandler.instance;
        if (!data.started || data.paused || data.currentGameMode == (int)Entries.EG) return;

        timeUntilNextEnemy -= Time.deltaTime;
        if (timeUntilNextEnemy > 0) return;

        // The stored difficulty is .5, 1 or 2, so hard sends enemies twice as often as medium.
        timeUntilNextEnemy = timeBetweenEnemies / PlayerPrefs.GetFloat("difficulty_" + data.intModeToStr(data.currentGameMode), 1);
        spawn(data);
    }

    private void spawn(DataHandler data) {
        Vector2[] headings = { new Vector2(0, -1), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(1, 0) };
        Vector2 move = headings[Random.Range(0, headings.Length)];

        // On the edge it comes in from; in tile mode on the edge's tiles, so that it steps from tile to tile.
        bool tile = data.currentGameMode == (int)Entries.TILE;
        Vector2 inset = tile ? data.scale * data.tileSize / 2 : new Vector2();
        Bounds field = gameField.bounds;
        Vector3 position = new Vector3(
            move.x > 0 ? field.min.x + inset.x : move.x < 0 ? field.max.x - inset.x : Random.Range(field.min.x + inset.x, field.max.x - inset.x),
            move.y > 0 ? field.min.y + inset.y : move.y < 0 ? field.max.y - inset.y : Random.Range(field.min.y + inset.y, field.max.y - inset.y));
        if (tile) position = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>().snapToGrid(position);

        // Turned to face its heading, as EnemyMovement turns an enemy on a slide.
        float angle = move.x != 0 ? -90f * move.x - 90 : 90f * (move.y - 1f) - 90;
        GameObject enemy = Instantiate(enemyPrefab, position, Quaternion.Euler(0, 0, angle), transform);
        EnemyMovement e = enemy.GetComponent<EnemyMovement>();
        e.move = move;
        e.gameField = gameField;
    }
}
