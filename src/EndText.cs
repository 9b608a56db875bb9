using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The closing text of the last level. The scene shows it clear; LightUp fades it in.
/// </summary>
public class EndText : MonoBehaviour
{
    public void LightUp()
    {
        GetComponent<Text>().DOFade(1, 1f);
    }
}
