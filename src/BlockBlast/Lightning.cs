/*
 * Draws an animated zigzag bolt from a source to a target using a reusable pool of sprite
 * segments. Init places the object, grows the pool to fit the distance, and starts ShowLightning.
 * After the delay, ShowLightning plays a sound, redraws random segments every frame until the
 * duration passes, then deactivates the object.
 */
using System.Collections.Generic;
using UnityEngine;
namespace BlockBlast {
public class Lightning : MonoBehaviour
{


    public GameObject lightningPartPrefab;

    public float Size = 0.3f;
    public float MaxWidth = 0.3f;
    public float PartWidth = 0.3f;
    public float PositionOffSet = 0.3f;
    public Vector3 offSet = Vector3.zero;

    private int numberOfParts;
    private List<SpriteRenderer> parts = new List<SpriteRenderer>();

    public void Init(Vector3 source,Vector3 target,float duration,float delay)
    {
        transform.position = source;
        float distance = Vector3.Distance(source, target);
        // A distance of 1.0 with Size 0.3 gives 3 parts. The pool only grows, up to numberOfParts
        // + 1 entries, and leftover parts from earlier calls are hidden first.
        numberOfParts = (int)(distance / Size);
        for(int i = 0; i < parts.Count; i++)
        {
            parts[i].gameObject.SetActive(false);
        }
        for (int i = parts.Count; i <= numberOfParts ; i++)
        {
            SpriteRenderer newPart = Instantiate(lightningPartPrefab).GetComponentInChildren<SpriteRenderer>();
            newPart.transform.SetParent(transform,false);
            newPart.transform.localPosition = Vector3.zero;
            newPart.transform.localScale = Vector3.one;
            newPart.gameObject.SetActive(false);
            parts.Add(newPart);
        }
        
        StartCoroutine(ShowLightning(source,target,duration,delay));
    }

    System.Collections.IEnumerator ShowLightning(Vector3 source, Vector3 target, float duration, float delay)
    {
        yield return new WaitForSeconds(delay);
        // When MoveDownSpeed is zero the draw loop never runs, so the bolt is hidden right after
        // its sound plays.
        if(GameHandler.instance.MoveDownSpeed == 0) {
            duration = 0;
        }
        Audio.instance.playSound("BlockBlast-Lightning");
        float startTime = Time.time;
        while(Time.time - startTime < duration && GameHandler.instance.MoveDownSpeed != 0)
        {
            transform.right = target - transform.position;
            for(int i = 0; i < parts.Count; i++)
            {
                parts[i].transform.localScale = Vector3.one;
            }
            float distance = Vector3.Distance(source, target);
            float partLength = distance / numberOfParts;
            // Scales were reset to one just before, so this is the sprite's unscaled height, used
            // as the unit for the scale values below.
            float width = parts[0].bounds.size.y;
            Vector3 lastpoint = Vector3.zero;
            // minus flips every segment, so consecutive points tend to bend to opposite sides. The
            // final point is forced to y 0 so the bolt ends on the source-to-target line.
            bool minus = (UnityEngine.Random.Range(0,2) == 0);
            for (int i = 0; i < numberOfParts; i++)
            {
                parts[i].gameObject.SetActive(true);
                var oldpoint = lastpoint;
                float randomHeight = UnityEngine.Random.Range(0, !minus ? -MaxWidth : MaxWidth);
                minus = !minus;
                var nextPoint = new Vector3(partLength * (i + 1), i == numberOfParts-1? 0 : randomHeight, 0);
                lastpoint = nextPoint;
                // Each segment is stretched by PositionOffSet of the width at both ends so
                // neighbouring segments overlap at the joints.
                var localheight = (Vector3.Distance(oldpoint, nextPoint) + (width * (PositionOffSet * 2))) / width;
                
                var localWidth = PartWidth / width;
                parts[i].transform.localScale = new Vector3(localWidth, localheight, 1);
                
                parts[i].transform.localPosition = oldpoint - (oldpoint - nextPoint) * (0.5f - PositionOffSet);
                parts[i].transform.localEulerAngles = offSet + new Vector3(0, 0,AngleBetweenVector2(parts[i].transform.localPosition, nextPoint));
                
            }
            yield return null;
        }
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Gives the signed angle of vec2 - vec1 from +x, made negative when vec2 lies below vec1.
    /// </summary>
    float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
    {
        Vector2 diference = vec2 - vec1;
        float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
        return Vector2.Angle(Vector2.right, diference) * sign;
    }
}
}
