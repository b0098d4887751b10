/*
 * Sets every listed splash image to full alpha at once, waits time seconds, fades them out over
 * 0.3 s, then deactivates its own GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SplashFade : MonoBehaviour
{

    public List<Image> listSplashes;
    public float time = 2f;

    IEnumerator Start()
    {
        foreach (Image im in listSplashes)
        {
            im.CrossFadeAlpha(1.0f, 0.0f, true);
        }

        yield return new WaitForSeconds(time);

        foreach (Image im in listSplashes)
        {
            im.CrossFadeAlpha(0.0f, 0.3f, true);
        }
        yield return new WaitForSeconds(0.3f);
        gameObject.SetActive(false);
    }
}
