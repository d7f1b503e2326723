using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the pop-up panels. Show makes the panel PanelController's CurrentlyIn and scales it in;
/// Hide clears CurrentlyIn at once and scales it out, then deactivates it.
/// </summary>
public class MenuPanel : MonoBehaviour
{
    public bool IsMoving;
    public bool IsIn;

    public void Show()
    {
        gameObject.SetActive(true);
        IsIn = true;
        PanelController.instance.CurrentlyIn = this;
        StartCoroutine(Move(Vector3.zero, Vector3.one, true));
    }

    public void Hide()
    {
        IsIn = false;
        if (PanelController.instance.CurrentlyIn == this)
        {
            PanelController.instance.CurrentlyIn = null;
        }
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Move(transform.localScale, Vector3.zero, false));
        }
    }

    public void OnClickClosePanel()
    {
        Audio.instance.playSound("Click");
        Hide();
    }

    /// <summary>
    /// Takes the price from the coins. When they are short it opens the shop instead, which shows
    /// this panel again when it closes.
    /// </summary>
    protected bool TakeCoins(int price)
    {
        int cur = PlayerPrefs.GetInt(Keys.Currency);
        if (price > cur)
        {
            if (IAPPanel.CanShow())
            {
                IAPPanel.instance.ShowAfterClose = this;
                Hide();
                IAPPanel.instance.Show();
            }
            return false;
        }
        PlayerPrefs.SetInt(Keys.Currency, cur - price);
        return true;
    }

    /// <summary>
    /// Called once the panel has finished scaling in.
    /// </summary>
    public virtual void OnFinishEnter()
    {
    }

    IEnumerator Move(Vector3 from, Vector3 to, bool entering)
    {
        IsMoving = true;
        float startTime = Time.time;
        float val = 0;
        while (val < 1)
        {
            val = Mathf.Min(1, (Time.time - startTime) / 0.25f);
            transform.localScale = Vector3.Lerp(from, to, val);
            yield return null;
        }
        IsMoving = false;
        if (entering)
        {
            OnFinishEnter();
        }
        else if (!IsIn)
        {
            gameObject.SetActive(false);
        }
    }
}
