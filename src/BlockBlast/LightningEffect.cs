/*
 * Fades in and grows a spinning central sprite, then fires one pooled Lightning bolt at each
 * affected tile, with start delays that grow with the tile's grid distance. After the longest
 * delay plus the bolt time it calls onFinish and deactivates itself. Bolts are created from
 * ReferanceHandler.instance.Lightning and reused on later calls.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace BlockBlast {

public class LightningEffect : MonoBehaviour
{
    SpriteRenderer[] sprites;
    Color mainColor;
    Color alpha;
    public float SpinnigSpeed = 30;
    Transform mainSprite;
    Vector3 normalScale;
    private List<GameObject> lightnings = new List<GameObject>();

    /// <summary>
    /// sprites[0] must exist; its colour is the fade target, and a copy with alpha 0 is the fade
    /// start.
    /// </summary>
    void Awake(){
        sprites = GetComponentsInChildren<SpriteRenderer>();
        mainColor = sprites[0].color;
        alpha = mainColor;
        alpha.a = 0;
        mainSprite = GetComponentInChildren<SpriteRenderer>().transform;
        normalScale = mainSprite.localScale;
    }
    /// <summary>
    /// Resets to transparent and zero scale, so every activation fades in from nothing.
    /// </summary>
    private void OnEnable() {
        for(int i = 0; i < sprites.Length; i++) {
            sprites[i].color = alpha;
        }
        mainSprite.localScale = Vector3.zero;

    }
    public void HitTiles(List<Tile> affectedTiles,Action onFinish) {
        StartCoroutine(ShowLightnings(affectedTiles,onFinish));

    }

    System.Collections.IEnumerator ShowLightnings(List<Tile> affectedTiles, Action onFinish) {
        float delayGap = 0.3f;
        float maxDelay = 0;
        float duration = 0.3f;
        float lightningShowTime = 0.4f;
        for(int i = lightnings.Count; i < affectedTiles.Count; i += 1) {
            lightnings.Add(Instantiate(ReferanceHandler.instance.Lightning));
        }



        for (int i = 0; i < affectedTiles.Count; i++) {
            var source = transform.position;
            var target = affectedTiles[i].transform.position;
            
            // Adds 0.1 seconds per unit of grid distance between the target tile and the tile
            // under this effect, so a tile 3 cells away gives 0.3. Each bolt gets delay + 0.3 -
            // 0.4 as its delay and 0.7 seconds as its duration.
            var delay = Vector2.Distance(new Vector2(affectedTiles[i].GetX(), affectedTiles[i].GetY()),new Vector2(TouchListener.GetTileFromTouch(transform.position).GetX(),TouchListener.GetTileFromTouch(transform.position).GetY())) * 0.1f;
            maxDelay = delay > maxDelay ? delay : maxDelay;
            var Lightning = lightnings[i].GetComponent<Lightning>();
            Lightning.gameObject.SetActive(true);
            Lightning.Init(source,target,duration + lightningShowTime,delay + delayGap - lightningShowTime);
            
        }
        float startTime = Time.time;
        float t = 0;
        // With MoveDownSpeed zero the fade-in loop is skipped.
        if (GameHandler.instance.MoveDownSpeed == 0){
            delayGap = 0;
        }
        while(t < 1 && GameHandler.instance.MoveDownSpeed != 0) {
            t = (Time.time - startTime)/ delayGap;
            t = t> 1 ? 1 : t;
            for (int i = 0; i < sprites.Length; i++) {
                sprites[i].color = Color.Lerp(alpha, mainColor,t);
            }
            mainSprite.localScale = Vector3.Lerp(Vector3.zero, normalScale, t);
            yield return null;

        }

        
        // onFinish runs before the object deactivates itself.
        yield return new WaitForSeconds(maxDelay + duration);
        onFinish();
        gameObject.SetActive(false);
    }
    void Update() {
        mainSprite.localEulerAngles += Vector3.forward * SpinnigSpeed * Time.deltaTime;
    }

}
}
