/*
 * Holds the panel type that GameOverNextPanel opens when this button is clicked.
 */
using UnityEngine;

public class GameOverNextButton : MonoBehaviour {

    public PanelType type;
}
