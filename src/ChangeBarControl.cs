/*
 * Sets an image's fill amount, which Unity clamps to 0–1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeBarControl : MonoBehaviour
{
    public Image _bar;

    public void ChangeBar(float value)
    {
        _bar.fillAmount = value;
    }
}
