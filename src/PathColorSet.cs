using UnityEngine;
using UnityEngine.UI;

public class PathColorSet : MonoBehaviour
{
    public bool Main = false;

    // Use this for initialization
    void Start ()
    {
        // Only do this for the first page set
		if (int.Parse(ProjectSelector.instance.PathId) > 1)
			return;

        Color curColour = MapPositioner.CurrentPathColor;

        // Non-main pieces use half of each channel, e.g. 0.8 becomes 0.4.
        if (!Main)
        {
            // dark shade of Main colour
            curColour = curColour - (curColour * 0.5f);
            // Halving also halves alpha, so it is restored here.
            curColour.a = 1f; // ensure full alpha
        }

        // page 1
        GetComponent<Image>().color = curColour;
    }
}
