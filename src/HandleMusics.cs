/*
 * Drives a playback indicator: StartSound runs PlaySound, which over the given seconds fills
 * imgBgRotate from 0 toward 1 and spins imgbgPlay at 200 degrees per second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HandleMusics : MonoBehaviour
{

    public Image imgBgRotate;
    public Image imgbgPlay;
    private bool isRotate = false;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator PlaySound(float time)
    {
        // With isRotate set, a call made while another is running ends at once; for example, time
        // 2 gives a fill of 0.5 after one second.
        if (!isRotate)
        {
            isRotate = true;
            float timeCount = 0f;
            while (timeCount < time)
            {

                imgBgRotate.fillAmount = timeCount / time;
                imgbgPlay.transform.Rotate(new Vector3(0, 0, -200) * Time.deltaTime);
                timeCount += Time.deltaTime;
                yield return null;
            }
            isRotate = false;
        }
    }

    public void StartSound(float x)
    {
        StartCoroutine(PlaySound(x));
    }
}
