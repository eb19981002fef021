/*
 * Scrolls a set of background sprites downward in a loop and gives all of them one randomly chosen
 * sprite. Start caches each background's SpriteRenderer in the same order as backgrounds and only
 * then calls RandomBackgroundSprite, which depends on that cache.
 */
using UnityEngine;

public class BackgroundFlow : MonoBehaviour
{
    public GameObject[] backgrounds;
    public Sprite[] backgroundSprites;

    private Transform tr;
    private  static Vector3 updateVec = new Vector3(0f, 0.01f, 0f);

    private SpriteRenderer[] spriteRenderers;

    void Start()
    {
        tr = transform;
        int count = backgrounds.Length;
        spriteRenderers = new SpriteRenderer[count];
        for (int i = 0; i < count; i++)
            spriteRenderers[i] = backgrounds[i].GetComponent<SpriteRenderer>();
        RandomBackgroundSprite();
    }

    void OnDestroy()
    {
        if (spriteRenderers != null)
        {
            for (int i = 0; i < spriteRenderers.Length; i++)
                spriteRenderers[i] = null;
            spriteRenderers = null;
        }
    }

    public void RandomBackgroundSprite()
    {
        int index = Random.Range(0, backgroundSprites.Length);
        // Every background gets the same sprite index, so the stack shows one picture throughout.
        for (int i = 0, l = backgrounds.Length; i < l; ++i)
            spriteRenderers[i].sprite = backgroundSprites[index];
    }

    void Update()
    {
        //roll down the background
        if (tr.position.y <= -14.19f)
        {
            tr.position = Vector3.zero;
        }
        // Moves 0.01 * 100 = 1 unit per second at speedLevel 1, e.g. 1.2 units per second at
        // speedLevel 1.2, until y reaches -14.19 and the transform jumps back to the origin.
        tr.position -= updateVec * Time.deltaTime * 100 * GameMaster.Instance.speedLevel;
    }
}
