/*
 * Shows a four-character time on four text meshes and tints them between a slow colour and a
 * normal colour. The restart label is hidden by making it fully transparent.
 */
using UnityEngine;

public class Timer : MonoBehaviour {
    public TextMesh pos0;
    public TextMesh pos1;
    public TextMesh pos2;
    public TextMesh pos3;
    public TextMesh posMid;
    public TextMesh restart;
    public Color slowColor = Color.white;
    public Color normalColor = Color.red;
    float slowColorValue = 0;

    void Start () {
        HideRestart();
    }

    public void ShowRestart () {
        restart.color = Color.white;
    }

    public void HideRestart () {
        restart.color = Color.clear;
    }

    public void SetSlow (float val) {
        // Eases toward val at 5 per second of unscaled time, so a full 0 to 1 change takes 0.2
        // seconds and needs a call every frame; 0 gives slowColor and 1 gives normalColor.
        slowColorValue = Mathf.MoveTowards (slowColorValue, val, Time.unscaledDeltaTime * 5);
        pos0.color = Color.Lerp(slowColor, normalColor, slowColorValue);
        pos1.color = Color.Lerp(slowColor, normalColor, slowColorValue);
        pos2.color = Color.Lerp(slowColor, normalColor, slowColorValue);
        pos3.color = Color.Lerp(slowColor, normalColor, slowColorValue);
        posMid.color = Color.Lerp(slowColor, normalColor, slowColorValue);
    }

    /// <summary>
    /// Puts the first four characters one per mesh, so txt needs at least four characters or
    /// Substring throws.
    /// </summary>
    public void SetText (string txt) {
        pos0.text = txt.Substring(0, 1);
        pos1.text = txt.Substring(1, 1);
        pos2.text = txt.Substring(2, 1);
        pos3.text = txt.Substring(3, 1);
    }
}
