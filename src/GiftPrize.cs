/*
 * Pairs a prize sprite and title with an Action callback.
 */
using System;
using UnityEngine;

public class GiftPrize
{
    public Sprite Prize;
    public string Title;
    public Action addAction;
}
