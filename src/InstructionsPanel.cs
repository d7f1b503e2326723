/*
 * Menu panel exposing its bring-down and boost content groups through a static instance.
 */
using UnityEngine;

public class InstructionsPanel : MenuPanel {
    public GameObject BringDownParent;
    public GameObject BoostParent;
    public static InstructionsPanel instance;
    // Use this for initialization
    void Awake() {
        instance = this;
    }
}
